/*
 * Serves the public static methods of T to named-pipe clients as a line-based JSON protocol. Start
 * runs a listen loop that creates one pipe instance per connection and hands it to a PipeClient,
 * which reads newline-terminated envelopes, handles each request on its own task, and invokes the
 * method by name through a reflection cache built in the constructor. Responses and notifications
 * pushed by NotifyAll are serialized and placed on the client's unbounded channel, drained by one
 * send loop that writes each as a line. The server's cancellation source is linked into each
 * client's source, so Dispose cancels every loop, waits briefly, and disposes the remaining
 * clients.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace RenmeBex.Com.Lib.PipeRpc
{
    /// <summary>
    /// 管道服务：支持响应请求 + 主动通知（仅接收 PipeRpcData 格式数据）
    /// </summary>
    public class PipeRpcServer<T> : IDisposable
    {
        /// <summary>
        /// 默认请求超时时间
        /// </summary>
        public TimeSpan DefaultTimeout { get; set; } = TimeSpan.FromSeconds(30);

        // 管道名称
        private readonly string _pipeName;

        // 静态方法映射：方法名 → MethodInfo（缓存反射结果）
        private readonly Dictionary<string, MethodInfo> _staticMethods = new();

        // 客户端管理
        private readonly ConcurrentDictionary<int, PipeClient> _clients = new();
        /// <summary>
        /// Incremented with Interlocked, so the first client gets Id 1; Ids key the _clients
        /// dictionary and appear in log lines.
        /// </summary>
        private int _clientIdCounter = 0;

        // 取消令牌（用于停止服务）
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        // 监听任务
        private Task? _listenTask;

        // 资源释放标记
        private bool _disposed = false;

        // 反射方法缓存锁
        private readonly object _methodCacheLock = new object();

        /// <summary>
        /// 构造函数：指定管道名称，自动缓存方法
        /// </summary>
        /// <param name="pipeName">管道名称（客户端/服务端需一致）</param>
        public PipeRpcServer(string pipeName)
        {
            // Only null is rejected; the method cache is filled here, before Start can accept any
            // request.
            _pipeName = pipeName ?? throw new ArgumentNullException(nameof(pipeName), "管道名称不能为空");
            // 初始化时自动缓存方法
            CacheStaticMethods();
        }

        /// <summary>
        /// 缓存目标类型T的所有public static方法（线程安全）
        /// </summary>
        private void CacheStaticMethods()
        {
            // 加锁确保多线程环境下只初始化一次
            lock (_methodCacheLock)
            {
                // 已缓存 → 直接返回
                if (_staticMethods.Count > 0)
                    return;

                // Guarded by the Count check, so the cache is filled once per instance and later
                // calls return early.
                var type = typeof(T);
                // 获取public + static的所有方法
                var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Static);

                // 遍历方法并缓存（处理重载：取第一个同名方法）
                foreach (var method in methods)
                {
                    var methodName = method.Name;
                    // For overloaded names only the first MethodInfo that GetMethods returns is
                    // kept; reflection gives no fixed order, so a request reaches one overload per
                    // name.
                    if (!_staticMethods.ContainsKey(methodName))
                    {
                        _staticMethods.Add(methodName, method);
                    }
                }
            }
        }

        /// <summary>
        /// 异步调用静态方法（支持超时和取消）
        /// </summary>
        private async Task<object?> InvokeStaticAsync(string methodName, object[] parameters, CancellationToken token)
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName), "方法名不能为空");

            // An unknown name throws here; HandleRequestAsync turns its message into an error
            // response for that request Id.
            if (!_staticMethods.TryGetValue(methodName, out MethodInfo method))
                throw new MissingMethodException(typeof(T).FullName, methodName);

            var paramInfos = method.GetParameters();
            // Sized by the method's parameter count, not by the number of values sent, so missing
            // trailing values are filled below.
            var convertedParams = new object[paramInfos.Length];

            // 处理可选参数
            if (parameters == null)
                parameters = Array.Empty<object>();
            // Sending more values than parameters is an error, while sending fewer is allowed.
            if (parameters.Length > paramInfos.Length)
                throw new ArgumentException($"参数数量不匹配：期望 {paramInfos.Length} 个，实际 {parameters.Length} 个");

            try
            {
                // 类型转换
                for (int i = 0; i < paramInfos.Length; i++)
                {
                    // Missing trailing values use the declared default, else null, which
                    // ConvertParameter turns into the type default; for Foo(int a, string b = "x")
                    // called with [5], a is 5 and b is "x", while Bar(int a, int b) called with
                    // [5] gets b = 0.
                    var paramValue = i < parameters.Length ? parameters[i] : (paramInfos[i].HasDefaultValue ? paramInfos[i].DefaultValue : null);
                    convertedParams[i] = ConvertParameter(paramInfos[i].ParameterType, paramValue);
                }

                Logger.Info($"PipeRpcServer 调用方法: {methodName} 参数: {JsonConvert.SerializeObject(convertedParams)}");
                // 调用静态方法
                var invokeResult = method.Invoke(null, convertedParams);

                // WaitAsync stops waiting when the request timeout fires, but does not stop the
                // invoked method itself, which keeps running.
                if (invokeResult is Task task)//方法是异步
                {
                    // 等待任务完成（支持超时/取消）
                    await task.WaitAsync(token).ConfigureAwait(false);

                    // 获取任务结果（处理泛型Task<T>的情况）
                    var taskType = task.GetType();
                    // Task<TResult> exposes its value through the Result property, read here by
                    // reflection; a plain Task yields null.
                    return taskType.IsGenericType ? taskType.GetProperty("Result")!.GetValue(task) : null;
                }

                // Synchronous methods return their value directly, and void methods return null.
                return invokeResult;
            }
            catch (TargetInvocationException ex)
            {
                // 解包反射异常
                throw ex.InnerException ?? ex;
            }
        }

        /// <summary>
        /// 参数类型转换（增强对Newtonsoft.Json.Linq.JToken的特殊处理）
        /// </summary>
        private static object? ConvertParameter(Type targetType, object? value)
        {
            // A null value becomes the type default for non-nullable value types (int gives 0,
            // bool gives false) and null for everything else.
            if (targetType == null)
                throw new ArgumentNullException(nameof(targetType));

            // 1. 基础情况：null值处理
            if (value == null)
            {
                // 值类型不能赋值null，返回默认值（如int→0，bool→false）
                return targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null
                    ? Activator.CreateInstance(targetType)
                    : null;
            }

            // Values already assignable pass through unchanged, e.g. any value for an object
            // parameter or a string for a string parameter.
            if (targetType.IsInstanceOfType(value))
                return value;

            // Newtonsoft reads untyped JSON numbers as long and objects or arrays as JToken, so an
            // int parameter sent as 5 arrives as 5L and reaches the final ChangeType, giving 5,
            // while a class argument takes the JToken branch; enum names match without regard to
            // case.
            try
            {
                // 2. Newtonsoft.Json.Linq.JToken（优先转换）
                if (value is JToken jValue)
                    return jValue.ToObject(targetType);

                // 3. 枚举类型
                if (targetType.IsEnum)
                    return value is string enumStr
                        ? Enum.Parse(targetType, enumStr, ignoreCase: true)
                        : Enum.ToObject(targetType, value);

                // 4. 可空值类型（如int?→int）
                var underlyingType = Nullable.GetUnderlyingType(targetType);
                // A Nullable<T> target converts to its underlying type; e.g. 5L for an int?
                // parameter becomes a boxed int 5, which is assignable to int?.
                if (underlyingType != null)
                    return Convert.ChangeType(value, underlyingType);

                // 5. 字符串类型（需JSON反序列化）
                if (value is string jsonStr && (targetType.IsClass || targetType.IsGenericType))
                    return JsonConvert.DeserializeObject(jsonStr, targetType);

                // 6. 基础类型强制转换
                return Convert.ChangeType(value, targetType);
            }
            catch (Exception ex)
            {
                // Any conversion failure is rethrown as InvalidCastException carrying source type,
                // target type and value, with the original kept as the inner exception.
                throw new InvalidCastException(
                    $"无法将 {value.GetType().Name} 转换为 {targetType.Name} (值: {value})",
                    ex
                );
            }
        }

        /// <summary>
        /// 启动服务（后台监听客户端连接）
        /// </summary>
        public void Start()
        {
            // After Dispose the server cannot be started again.
            if (_disposed)
                throw new ObjectDisposedException(nameof(PipeRpcServer<T>));

            // A second call while the listen loop is still running only logs a warning.
            if (_listenTask != null && !_listenTask.IsCompleted)
            {
                Logger.Warn("PipeRpcServer 已启动，无需重复调用 Start()");
                return;
            }

            Logger.Info($"PipeRpcServer 启动，管道名称: {_pipeName}");
            // The loop runs on the thread pool, and Start returns immediately without waiting for
            // a connection.
            _listenTask = Task.Run(ListenLoopAsync, _cts.Token);
        }

        /// <summary>
        /// 监听客户端连接的核心循环
        /// </summary>
        private async Task ListenLoopAsync()
        {
            // Each pass creates one pipe instance and waits for one client, so clients are
            // accepted one at a time while earlier ones keep running.
            while (!_cts.Token.IsCancellationRequested && !_disposed)
            {
                // Declared outside the try so the general catch can dispose an instance that
                // failed before a client object took it over.
                NamedPipeServerStream? serverChannel = null;

                try
                {
                    // 创建新的管道服务端实例（每个客户端一个）
                    serverChannel = new NamedPipeServerStream(
                        _pipeName,
                        PipeDirection.InOut,
                        NamedPipeServerStream.MaxAllowedServerInstances,
                        PipeTransmissionMode.Byte,
                        PipeOptions.WriteThrough | PipeOptions.Asynchronous
                    );

                    // 等待客户端连接（异步）
                    await serverChannel.WaitForConnectionAsync(_cts.Token);

                    // A stream that reports no connection is dropped, and the loop waits again
                    // with a new instance.
                    if (!serverChannel.IsConnected)
                    {
                        serverChannel.Dispose();
                        continue;
                    }

                    // 分配客户端ID，创建客户端对象
                    int clientId = Interlocked.Increment(ref _clientIdCounter);
                    // The client constructor already starts its send loop, so it can queue output
                    // as soon as it is registered.
                    var client = new PipeClient(clientId, serverChannel, this, _cts.Token);

                    // 加入客户端管理列表
                    _clients.TryAdd(clientId, client);

                    // 启动客户端处理任务（后台异步）
                    _ = ProcessClientAsync(client);
                }
                catch (OperationCanceledException)
                {
                    // 服务停止，正常退出
                    Logger.Info("PipeRpcServer 监听已取消");
                    // Cancellation of the server token during WaitForConnectionAsync ends the
                    // loop.
                    break;
                }
                catch (Exception ex)
                {
                    // Other errors are logged, the instance is freed, and listening resumes after
                    // one second; if the server is cancelled during that delay, Task.Delay throws
                    // and the loop task ends.
                    Logger.Error("监听客户端连接时发生异常", ex);
                    serverChannel?.Dispose();
                    // 短暂延迟后重试监听
                    await Task.Delay(1000, _cts.Token);
                }
            }
        }

        /// <summary>
        /// 处理单个客户端的生命周期（接收请求+发送响应/通知）
        /// </summary>
        private async Task ProcessClientAsync(PipeClient client)
        {
            try
            {
                // Completes when the client closes the pipe, a read fails, or cancellation is
                // requested.
                await client.ProcessAsync();
            }
            catch (Exception ex)
            {
                Logger.Error($"客户端 {client.Id} 处理异常", ex);
            }
            finally
            {
                // 从客户端列表移除并释放资源
                if (_clients.TryRemove(client.Id, out _))
                {
                    // TryRemove succeeds only once per Id, so only one of this path, NotifyAll and
                    // server Dispose acts on a given client; ProcessAsync has already disposed the
                    // client in its own finally, so this call returns at the _disposed check.
                    client.Dispose();
                    Logger.Info("ProcessClientAsync Dispose");
                    Logger.Info($"客户端 {client.Id} 已断开，当前在线客户端数: {_clients.Count}");
                }
            }
        }

        /// <summary>
        /// 主动推送通知给所有在线客户端（异步）
        /// </summary>
        public void NotifyAll(string type, object data)
        {
            // Both a disposed server and an empty type are refused before any client is touched.
            if (_disposed)
                throw new ObjectDisposedException(nameof(PipeRpcServer<T>));
            if (string.IsNullOrEmpty(type))
                throw new ArgumentNullException(nameof(type));

            // 遍历所有客户端发送通知（跳过断开的客户端）
            foreach (var client in _clients.Values.ToList()) // ToList避免遍历时修改集合
            {
                try
                {
                    // A client that drops between this check and the enqueue throws
                    // InvalidOperationException, which the catch below logs without stopping
                    // delivery to the others.
                    if (client.IsConnected)
                    {
                        client.EnqueueNotification(type, data);
                    }
                    else
                    {
                        // 清理断开的客户端
                        if (_clients.TryRemove(client.Id, out _)){
                            // Disconnected clients found here are removed and disposed, so their
                            // Ids disappear from _clients.
                            Logger.Info("NotifyAll Dispose");
                            client.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error($"向客户端 {client.Id} 发送通知失败", ex);
                }
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Full cleanup; the finalizer only calls the false branch.
            Dispose(true);
            // Cleanup has already run, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false only the flag is set and a line logged, because managed objects may
        /// already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // 停止监听任务
                _cts.Cancel();
                if (_listenTask != null)
                {
                    try
                    {
                        // Waits at most one second for the listen loop; errors from a cancelled or
                        // faulted task are ignored.
                        _listenTask.Wait(timeout: TimeSpan.FromMilliseconds(1000));
                    }
                    catch { /* 忽略取消异常 */ }
                }

                // 释放所有客户端资源
                foreach (var client in _clients.Values)
                {
                    Logger.Info("Dispose Dispose");
                    // Each client's Dispose cancels its own source, completes its queue and closes
                    // its pipe.
                    client.Dispose();
                }
                // Clients whose ProcessClientAsync finally runs later then find nothing to remove
                // and skip their dispose.
                _clients.Clear();

                // 释放取消令牌源
                _cts.Dispose();
            }

            // Set even when disposing is false, so a finalizer call and a later Dispose do not
            // both clean up.
            _disposed = true;
            Logger.Info("PipeRpcServer 已释放资源");
        }

        /// <summary>
        /// 析构函数（兜底释放）
        /// </summary>
        ~PipeRpcServer()
        {
            // Runs only when Dispose was never called.
            Dispose(disposing: false);
        }

        /// <summary>
        /// 单个客户端的处理类（负责请求接收、响应/通知发送）
        /// </summary>
        private class PipeClient : IDisposable
        {
            // 客户端唯一ID
            public int Id { get; }
            // 客户端连接状态
            public bool IsConnected
            {
                get
                {
                    try
                    {
                        // False after Dispose, and any exception from a disposed pipe also reads
                        // as disconnected, so callers can poll this at any time.
                        return !_disposed && _pipe?.IsConnected == true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            // 私有字段
            private readonly NamedPipeServerStream _pipe;
            /// <summary>
            /// Used for DefaultTimeout and for reflective invocation of T's methods.
            /// </summary>
            private readonly PipeRpcServer<T> _server;
            private readonly StreamReader _reader;
            private readonly StreamWriter _writer;
            /// <summary>
            /// Holds fully serialized JSON lines; many request handlers and notifications write,
            /// and only the send loop reads.
            /// </summary>
            private readonly Channel<string> _sendQueue;
            /// <summary>
            /// Linked to the server token, so stopping the server also stops this client; Dispose
            /// cancels it on its own as well.
            /// </summary>
            private readonly CancellationTokenSource _clientCts;
            private readonly CancellationToken _parentToken;
            /// <summary>
            /// Awaited with a short timeout during Dispose so pending writes can finish.
            /// </summary>
            private Task? _sendLoopTask;
            /// <summary>
            /// Set only in Dispose's finally block.
            /// </summary>
            private bool _disposed;

            /// <summary>
            /// 构造函数：初始化客户端资源
            /// </summary>
            public PipeClient(int id, NamedPipeServerStream pipe, PipeRpcServer<T> server, CancellationToken parentToken)
            {
                // Id and token come from the listen loop, which also registers this client.
                Id = id;
                // The client owns the pipe from here on and disposes it in Dispose.
                _pipe = pipe ?? throw new ArgumentNullException(nameof(pipe));
                _server = server ?? throw new ArgumentNullException(nameof(server));
                _parentToken = parentToken;

                // 客户端专属取消令牌（父令牌取消时自动取消）
                _clientCts = CancellationTokenSource.CreateLinkedTokenSource(parentToken);

                // 管道读写流（UTF8编码，避免中文乱码）
                _reader = new StreamReader(_pipe, Encoding.UTF8, detectEncodingFromByteOrderMarks: false, bufferSize: 4096, leaveOpen: false);
                // Both reader and writer close the pipe when disposed; AutoFlush pushes every
                // written line to the pipe at once, with no explicit flush.
                _writer = new StreamWriter(_pipe, Encoding.UTF8, 4096, leaveOpen: false) { AutoFlush = true };

                // 发送队列（无界通道，避免阻塞）
                _sendQueue = Channel.CreateUnbounded<string>(new UnboundedChannelOptions
                {
                    SingleReader = true, // 单消费者（发送任务）
                    SingleWriter = false // 多生产者（响应/通知生成）
                });

                // 启动发送循环（后台异步）
                _sendLoopTask = Task.Run(SendLoopAsync, _clientCts.Token);
            }

            /// <summary>
            /// 客户端处理主流程：接收并处理请求
            /// </summary>
            public async Task ProcessAsync()
            {
                try
                {
                    // Reads one line per message; each line must hold a complete envelope, so JSON
                    // cannot span lines.
                    while (IsConnected && !_clientCts.Token.IsCancellationRequested)
                    {
                        // 读取完整请求行（以换行符 \n 作为请求分隔符）
                        string? requestLine = await _reader.ReadLineAsync();
                        // 客户端已关闭管道（流结束）
                        if (requestLine == null)
                            break;
                        // Blank lines are skipped; every other line starts HandleRequestAsync
                        // without waiting for it, so responses can go out in a different order
                        // than requests and are matched by their Id.
                        if (string.IsNullOrWhiteSpace(requestLine))
                            continue;

                        // 异步处理请求（不阻塞接收下一个请求）
                        _ = HandleRequestAsync(requestLine);
                    }
                }
                catch (OperationCanceledException)
                {
                    // 服务/客户端的正常取消，退出
                    Logger.Info($"客户端 {Id} 处理已取消");
                }
                catch (Exception ex)
                {
                    // Read errors end the loop like a normal close.
                    Logger.Error($"客户端 {Id} 读取数据异常", ex);
                }
                finally
                {
                    Logger.Info("ProcessAsync Dispose");
                    // Leaving the read loop always disposes the client, which also stops its send
                    // loop.
                    Dispose(); // 客户端退出时释放资源
                }
            }

            /// <summary>
            /// 处理单个客户端请求（调用静态方法+返回响应）
            /// </summary>
            private async Task HandleRequestAsync(string jsonStr)
            {
                // Stays -1 until a request is parsed, so errors such as malformed JSON are
                // answered with Id -1.
                int requestId = -1;
                try
                {
                    // The line is first read as the outer envelope; null bodies return without a
                    // response.
                    PipeRpcData? rpcData = JsonConvert.DeserializeObject<PipeRpcData?>(jsonStr);
                    if (rpcData == null)
                        return;

                    // 1. 只处理请求
                    if (rpcData.ProtocolType != Protocol.PipeRpcProtocolType.Request)
                        return;

                    // 2. 解析请求（RpcRequest）
                    RpcRequest? request = JsonConvert.DeserializeObject<RpcRequest?>(rpcData.Data.ToString() ?? string.Empty);
                    // The envelope's Data is turned back into text and parsed as RpcRequest;
                    // envelopes of other types were dropped above without a reply.
                    if (request == null) return;
                    requestId = request.Id;

                    // 3. 超时令牌（请求级超时）
                    using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(_clientCts.Token);
                    // Each request gets its own deadline, 30 seconds by default, that also fires
                    // if the client's token is cancelled.
                    timeoutCts.CancelAfter(_server.DefaultTimeout);

                    // 调用管道服务端的静态方法
                    var result = await _server.InvokeStaticAsync(request.Method, request.Params ?? Array.Empty<object?>(), timeoutCts.Token);

                    // 构造成功响应并发送
                    var response = RpcResponse.GetSuccess(requestId, result);
                    // The result is wrapped in a Response envelope and serialized before it is
                    // queued, so the send loop writes finished text only.
                    PipeRpcData responseData = PipeRpcData.Get(Protocol.PipeRpcProtocolType.Response, response);
                    // Queued, not written, so only the send loop touches the writer.
                    await _sendQueue.Writer.WriteAsync(JsonConvert.SerializeObject(responseData), _clientCts.Token);
                }
                catch (OperationCanceledException)
                {
                    // 请求超时
                    var errorResp = RpcResponse.GetError(requestId, $"请求超时（{_server.DefaultTimeout.TotalSeconds}秒）");
                    // Any cancellation reaches this branch, including client shutdown, and is
                    // answered as a timeout naming DefaultTimeout in seconds.
                    PipeRpcData responseData = PipeRpcData.Get(Protocol.PipeRpcProtocolType.Response, errorResp);
                    await _sendQueue.Writer.WriteAsync(JsonConvert.SerializeObject(responseData), _clientCts.Token);
                }
                catch (Exception ex)
                {
                    // 解包真正的业务异常
                    var actualErrorMsg = ex.InnerException != null
                        ? ex.InnerException.Message
                        : ex.Message;

                    // 其他异常（如调用失败）
                    var errorResp = RpcResponse.GetError(requestId, actualErrorMsg);
                    // The inner message is preferred, so a failed conversion reports the
                    // underlying error rather than the InvalidCastException wrapper text.
                    PipeRpcData responseData = PipeRpcData.Get(Protocol.PipeRpcProtocolType.Response, errorResp);
                    await _sendQueue.Writer.WriteAsync(JsonConvert.SerializeObject(responseData), _clientCts.Token);
                    // The error is queued for the client before it is logged.
                    Logger.Error($"客户端 {Id} 处理请求 ID: {requestId} 失败", ex);
                }
            }

            /// <summary>
            /// 发送队列循环（统一消费响应/通知消息）
            /// </summary>
            private async Task SendLoopAsync()
            {
                try
                {
                    // Ends when Dispose completes the channel or cancels the client token.
                    await foreach (var message in _sendQueue.Reader.ReadAllAsync(_clientCts.Token))
                    {
                        // Messages for a pipe that is no longer connected are dropped without
                        // error.
                        if (IsConnected && !string.IsNullOrEmpty(message))
                        {
                            await _writer.WriteLineAsync(message);
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // 正常取消
                    Logger.Info($"客户端 {Id} 发送循环已取消");
                    // Cancellation is logged both as an info line and as an error entry.
                    Logger.Error(ex);
                }
                catch (Exception ex)
                {
                    Logger.Error($"客户端 {Id} 发送数据异常", ex);
                    Logger.Error(ex);
                }
                finally
                {
                    Logger.Info("SendLoopAsync Dispose");
                    // A write failure ends the send loop and disposes the whole client, so the
                    // read loop also stops.
                    Dispose();
                }
            }

            /// <summary>
            /// 入队通知消息（供服务端Notify方法调用）
            /// </summary>
            public void EnqueueNotification(string type, object? data)
            {
                // Refused for clients that are disposed or disconnected, so NotifyAll catches this
                // and moves on.
                if (_disposed || !IsConnected)
                    throw new InvalidOperationException($"客户端 {Id} 已断开连接");

                try
                {
                    RpcNotification notification = RpcNotification.Get(type, data);
                    string json = JsonConvert.SerializeObject(PipeRpcData.Get(Protocol.PipeRpcProtocolType.Notification, notification));
                    // On an unbounded channel TryWrite fails only once the writer is completed;
                    // its result is not checked.
                    _sendQueue.Writer.TryWrite(json);
                }
                catch (Exception ex)
                {
                    Logger.Error($"客户端 {Id} 入队通知失败", ex);
                    throw;
                }
            }

            /// <summary>
            /// 释放客户端资源
            /// </summary>
            public void Dispose()
            {
                // Repeated calls return early once the flag is set, since several paths call this
                // method.
                if (_disposed)
                    return;

                // The order matters: cancel first so both loops stop, complete the queue, close
                // the streams and pipe, then give the send loop 500 ms before freeing the token
                // source it uses.
                try
                {
                    // 取消客户端令牌
                    _clientCts.Cancel();

                    // 关闭发送队列
                    _sendQueue.Writer.TryComplete();

                    // 关闭读写流
                    _writer?.Dispose();
                    _reader?.Dispose();

                    // 断开管道连接
                    if (_pipe.IsConnected)
                    {
                        // Disconnect can throw if the client has already gone; that error is
                        // ignored.
                        try { _pipe.Disconnect(); }
                        catch { /* 忽略已断开异常 */ }
                    }
                    // Frees the pipe, which the disposed reader and writer may already have
                    // closed.
                    _pipe?.Dispose();

                    // 等待发送任务结束（短超时）
                    if (_sendLoopTask != null)
                    {
                        // Waits up to 500 ms for the send loop to end; errors are swallowed.
                        try { _sendLoopTask.Wait(timeout: TimeSpan.FromMilliseconds(500)); }
                        catch { /* 忽略取消异常 */ }
                    }

                    // 释放取消令牌源
                    _clientCts.Dispose();
                }
                catch (Exception ex)
                {
                    // Any failure during cleanup is logged and not rethrown.
                    Logger.Error($"客户端 {Id} 释放资源异常", ex);
                }
                finally
                {
                    // Set in finally, so the client counts as disposed even if cleanup threw.
                    _disposed = true;
                    Logger.Info($"客户端 {Id} 已释放资源");
                }
            }
        }
    }
}
