/*
 * Describes an operation's outcome with an error code, a message and an optional payload, built
 * mostly through the Succ, Error and Exception factories. IsSucc compares the code with SUCC, and
 * Exception also logs the exception before wrapping its text.
 */
namespace RenmeBex.Com.Lib;

/// <summary>
/// Const Lock Thread Safe
/// </summary>
public static class Const_Lock
{
     public static readonly object Monitor = new object();
}

/// <summary>
/// 返回对象Json结构
/// </summary>
[Serializable]
public class JsonResult
{
    /// <summary>
    /// 成功
    /// </summary>
    public static int SUCC = 0;
    /// <summary>
    /// 错误
    /// </summary>
    public static int ERROR = 9;
    /// <summary>
    /// 错误消息,远端报错中使用
    /// </summary>
    public string err_msg { get; set; } = string.Empty;
    public JsonResult()
    {
        err_code = JsonResult.SUCC;
    }

    public JsonResult(string msg )
    {
        err_code = JsonResult.SUCC;
        err_msg = msg;
    }
   

    public JsonResult(object tag, string msg)
    {
        err_code = JsonResult.SUCC;
        Tag = tag;
        err_msg = msg;
    }

    public JsonResult(int errCode, string msg)
    {
        err_code = errCode;
        err_msg = msg;
    }
    public int err_code { get; set; }
    public bool IsSucc => err_code == SUCC;
    /// <summary>
    /// 请求Id
    /// </summary>
    public string RequestId { get; set; }
    /// <summary>
    /// 自定义传递额外的对象给调用的方法
    /// </summary>
    public object Tag { get; set; } = null;
    /// <summary>
    /// 请求的方法
    /// </summary>
    public string FunctionName { get; set; } = null;

    
    public static JsonResult Succ(object tag = null, string msg = "")
    {
        return new JsonResult(tag, msg);
    }

    public static JsonResult Error(string msg, int errCode = 9)
    {
        // A code equal to SUCC is swapped for ERROR, so an error result does not report IsSucc as
        // true; Error("x", 0) yields code 9.
        if (errCode == SUCC)
        {
            errCode = ERROR;
        }
        return new JsonResult(errCode, msg);
    }

    public static JsonResult Exception(Exception ex, int errCode = 9)
    {
        if (errCode == SUCC)
        {
            errCode = ERROR;
        }
        Logger.Exception(ex);
        // Exception.ToString includes the type, message and stack trace, so err_msg carries the
        // full text.
        return new JsonResult(errCode, ex.ToString());

    }
}
