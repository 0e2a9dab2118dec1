/*
 * Runs a public static method of Bridge.Lib.Bridge named in a JSON request and returns the outcome
 * as a JSON string. The public GetTaskResult parses the request into InputParams and picks the log
 * and serialization mode. The private overload finds the method with GetMethodInfo, converts each
 * argument with TryConvertToken and invokes it. Only JSON strings, integers and booleans are
 * accepted as arguments, and failures come back as err_code 9 replies instead of exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bridge.Lib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenmeBex.Com.Lib;
using RenmeBex.Log.Lib;

namespace RenmeBex;

internal class BridgeReflection : Singleton<BridgeReflection>
{
    /// <summary>
    /// Bridge's public static methods, filled on the first GetMethodInfo call and reused
    /// afterwards; used only to build the error text that lists the overloads of a name.
    /// </summary>
    private List<MethodInfo> bridgeMethods;

    /// <summary>
    /// 使用反射调用 Bridge 中的方法，入参是Json格式,方法名参考 Bridge.cs
    /// 示例入参：
    ///           {
    ///               "functionName": "Button_AdvancedClick",
    ///               "parms": [
    ///               4,
    ///               "BV6",
    ///               -1,
    ///               4096,
    ///               7136,
    ///               false,
    ///               false,
    ///               false,
    ///               false
    ///               ]
    ///           }
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public string GetTaskResult(string param)
    {
        var bDisableLog = false;
        JsonResult val;
        try
        {
            // Whether the extension returns null or throws on text that is not JSON, both paths
            // end in an error reply, and a payload without functionName is treated the same way.
            var input = param.JsonDeserialize<InputParams>();
            if (input == null || string.IsNullOrWhiteSpace(input.functionName))
            {
                val = JsonResult.Error($"GetTaskResult input param is not json: {param}");
                ZLog.Debug("GetTaskAsync param = " + param);
            }
            else
            {
                var functionName = input.functionName;
                if (!_ignoreLogMethodNames.Contains(functionName)) ZLog.Debug("GetTaskAsync param = " + param);
                bDisableLog = _ignoreUIMethodNames.Contains(functionName);
                val = GetTaskResult(functionName, input.requestId ?? "", input.parms);
            }
        }
        catch (Exception ex)
        {
            ZLog.Debug("GetTaskAsync exception param = " + param);
            val = JsonResult.Exception(ex);
        }

        if (bDisableLog) return val.JsonSerialize(JsonIgnoreExType.IgnoreTaskGetKeys, false);

        return val.JsonSerialize();
    }

    /// <summary>
    /// Returns err_code 9 for an empty name, an unknown name or signature, a bad argument or any
    /// exception; otherwise returns the Bridge method's own JsonResult, stamped with requestId and
    /// functionName so the caller can match the reply.
    /// </summary>
    private JsonResult GetTaskResult(string functionName, string requestId, List<JToken> parms)
    {
        var val = new JsonResult
        {
            RequestId = requestId,
            FunctionName = functionName
        };
        if (string.IsNullOrWhiteSpace(functionName))
        {
            val.err_code = 9;
            val.err_msg = "functionName is null";
            return val;
        }

        try
        {
            // Lookup runs before conversion, so GetMethodInfo already rejects an argument of an
            // unsupported type, and the loop below fails only when a conversion throws.
            var method = GetMethodInfo(functionName, parms, out var errMsg);
            if (null == method)
            {
                val.err_code = 9;
                val.err_msg = errMsg;
                return val;
            }

            var list = new List<object>();
            if (parms != null && parms.Count > 0)
            {
                // Example: parms [4, "BV6", -1, false] becomes the objects 4, "BV6", -1 and false;
                // an integer beyond the int range, such as 3000000000, throws in Convert.ToInt32
                // and is reported as an unsupported Integer.
                foreach (var jToken in parms)
                    if (TryConvertToken(jToken, out var parameterValue))
                    {
                        list.Add(parameterValue);
                    }
                    else
                    {
                        val.err_code = 9;
                        val.err_msg = $"Unsupported parameter type: {jToken.Type}";
                        return val;
                    }
            }

            // An empty list passes null, which reflection accepts for a parameterless method; the
            // this target is ignored when the method is static.
            var obj = method.Invoke(this, list.Count == 0 ? null : list.ToArray());
            JsonResult result;
            // A null return becomes an error; a non-null value that is not a JsonResult makes the
            // cast throw, and the catch turns that into err_code 9.
            if (obj == null)
                result = JsonResult.Error("functionName: " + functionName + "  return null obj");
            else
                result = (JsonResult)obj;

            result.RequestId = requestId;
            result.FunctionName = functionName;
            return result;
        }
        catch (Exception ex)
        {
            // Reflection wraps exceptions thrown by the invoked method in
            // TargetInvocationException, so err_msg then holds the wrapper's message, not the
            // inner one.
            ZLog.Exception(ex);
            val.err_code = 9;
            val.err_msg = ex.Message;
            return val;
        }
    }

    /// <summary>
    /// Derives one CLR type per JSON token and asks Type.GetMethod for a public overload that fits
    /// them, e.g. [4, "BV6"] looks for (int, string).
    /// </summary>
    private MethodInfo GetMethodInfo(string functionName, List<JToken> parms, out string errMsg)
    {
        errMsg = "";
        if (bridgeMethods == null) bridgeMethods = _bridgeType.GetMethods(BindingFlags.Static | BindingFlags.Public).ToList();

        var list = new List<Type>();
        if (parms != null && parms.Count > 0)
            foreach (var jToken in parms)
                if (TryGetParameterType(jToken, out var paramType))
                {
                    list.Add(paramType);
                }
                else
                {
                    errMsg = $"Unsupported parameter type: {jToken.Type}";
                    return null;
                }

        var method = _bridgeType.GetMethod(functionName, list.ToArray());
        if (null == method)
        {
            // When nothing fits, a name with overloads gets every overload's signature joined by "
            // | ", and a name Bridge lacks gets the undefined message.
            var findAll = bridgeMethods.FindAll(x => x.Name == functionName);
            errMsg = findAll.Count > 0
                ? "params error: " + string.Join(" | ", findAll.Select(x => x.ToString()))
                : "functionName: " + functionName + " undefined";
        }

        return method;
    }

    /// <summary>
    /// Maps string, integer and boolean tokens to string, int and bool; any other token, such as
    /// 4.0 or null, or a failed conversion, is logged and returns false with a null value.
    /// </summary>
    private bool TryConvertToken(JToken token, out object parameterValue)
    {
        parameterValue = null;
        try
        {
            switch (token.Type)
            {
                case JTokenType.String:
                    parameterValue = Convert.ToString(token);
                    return true;
                case JTokenType.Integer:
                    parameterValue = Convert.ToInt32(token);
                    return true;
                case JTokenType.Boolean:
                    parameterValue = Convert.ToBoolean(token);
                    return true;
            }
            ZLog.Error($"Unsupported parameter type: {token.Type}");
            return false;
        }
        catch (Exception ex)
        {
            ZLog.Error("TryConvertToken failed converting parameter");
            ZLog.Exception(ex);
            return false;
        }
    }

    /// <summary>
    /// Mirrors the type table in TryConvertToken; a type added to one switch must be added to the
    /// other, or lookup and conversion will disagree.
    /// </summary>
    private bool TryGetParameterType(JToken token, out Type parameterType)
    {
        parameterType = typeof(object);
        switch (token.Type)
        {
            case JTokenType.String:
                parameterType = typeof(string);
                break;
            case JTokenType.Integer:
                parameterType = typeof(int);
                break;
            case JTokenType.Boolean:
                parameterType = typeof(bool);
                break;
            default:
                ZLog.Error($"TryGetParameterType unsupported parameter type: {token.Type}");
                return false;
        }

        return true;
    }

    //方法只允许的返回Json格式
    private readonly HashSet<string> _ignoreLogMethodNames = new()
    {
        //忽略打印名单
        "CheckTopApp"
    };

    private readonly HashSet<string> _ignoreUIMethodNames = new HashSet<string>
    {
        //临时屏蔽方法日志接口
    };

    private readonly Type _bridgeType = typeof(Bridge.Lib.Bridge);
}

/// <summary>
/// JSON request shape: keys match these property names, and parms stays as raw JTokens so each
/// argument's JSON type can pick its CLR type.
/// </summary>
public class InputParams
{
    public string functionName { get; set; }
    public string requestId { get; set; }
    public List<JToken> parms { get; set; }
}
