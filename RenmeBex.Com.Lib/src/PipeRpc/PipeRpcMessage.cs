/*
 * Defines the three message bodies of the pipe protocol: a request from the client, a response
 * that echoes the request Id with either a Result or an Error, and a server-pushed notification.
 * The server wraps each body in a PipeRpcData envelope tagged with a PipeRpcProtocolType, and
 * reads request bodies back from that envelope's Data. Each factory method rejects a null or empty
 * key field with ArgumentNullException. Default values of empty string and empty array mean a body
 * built with an initializer or deserialized without those fields still has non-null Method, Params
 * and Error.
 */
using Newtonsoft.Json;
using System;

namespace RenmeBex.Com.Lib.PipeRpc
{
    /// <summary>
    /// 请求消息（客户端→服务端）
    /// </summary>
    public class RpcRequest
    {
        /// <summary>
        /// 请求唯一ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 要调用的方法名（初始化空字符串，后续必须赋值）
        /// </summary>
        public string Method { get; set; } = string.Empty;

        /// <summary>
        /// 方法参数（默认空数组）
        /// </summary>
        public object[] Params { get; set; } = Array.Empty<object>();

        /// <summary>
        /// 静态快捷创建方法（增加参数校验）
        /// </summary>
        public static RpcRequest Get(int id, string method, object[] objs)
        {
            // 基础参数校验（保证对象有效性）
            if (string.IsNullOrEmpty(method))
                throw new ArgumentNullException(nameof(method));

            // A null params array becomes an empty array, so the server's invoke path always sees
            // a non-null array.
            return new RpcRequest
            {
                Id = id,
                Method = method,
                Params = objs ?? Array.Empty<object>() // 兼容传入null的情况
            };
        }
    }

    /// <summary>
    /// 响应消息（服务端→客户端）
    /// </summary>
    public class RpcResponse
    {
        /// <summary>
        /// 对应请求的唯一ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 调用结果（保留object?，适配无返回值的方法）
        /// </summary>
        public object? Result { get; set; }

        /// <summary>
        /// 错误信息（默认空字符串）
        /// </summary>
        public string Error { get; set; } = string.Empty;

        /// <summary>
        /// 成功响应
        /// </summary>
        public static RpcResponse GetSuccess(int id, object result)
        {
            // Result may be null for void methods or non-generic Task methods, so success cannot
            // be judged from Result alone.
            return new RpcResponse
            {
                Id = id,
                Result = result
                // Error 保持默认空字符串，无需显式赋值
            };
        }

        /// <summary>
        /// 失败响应（参数化错误文案，前端可解析）
        /// </summary>
        public static RpcResponse GetError(int id, string error)
        {
            // A non-empty Error marks a failed call, so an empty message is refused here; the
            // server therefore always passes a non-empty text.
            if (string.IsNullOrEmpty(error))
                throw new ArgumentNullException(nameof(error));

            // Result stays null, so a response with both fields empty only comes from GetSuccess
            // with a null result.
            return new RpcResponse
            {
                Id = id,
                Error = error
                // Result 保持null，前端需判空（符合可空类型设计）
            };
        }
    }

    /// <summary>
    /// 主动通知消息（服务端→客户端）
    /// </summary>
    public class RpcNotification
    {
        /// <summary>
        /// 通知类型（初始化空字符串，后续必须赋值）
        /// </summary>
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// 通知携带的数据（保留object?，适配无附加数据的通知）
        /// </summary>
        public object? Data { get; set; }

        /// <summary>
        /// 静态快捷创建方法（与RpcRequest.Get风格统一，增加参数校验）
        /// </summary>
        public static RpcNotification Get(string type, object? data)
        {
            // Type is the key a receiver uses to tell notifications apart, so it must be
            // non-empty; Data may be null.
            if (string.IsNullOrEmpty(type))
                throw new ArgumentNullException(nameof(type));

            // NotifyAll passes its type and data through to this method for every connected
            // client.
            return new RpcNotification
            {
                Type = type,
                Data = data
            };
        }
    }
}
