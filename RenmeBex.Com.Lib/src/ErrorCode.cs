namespace RenmeBex.Com.Lib;

/// <summary>
/// 错误码 (err_code of JsonResult.Error; beside JsonResult.ERROR = 9 and 10001, the profile-exists code)
/// </summary>
public static class ErrorCode
{
    /// <summary>
    /// 超出数量上限
    /// </summary>
    public const int Hardware = 10002;
    /// <summary>
    /// 数据无效
    /// </summary>
    public const int Data = 10003;
    /// <summary>
    /// 文件读写失败
    /// </summary>
    public const int File = 10004;
    /// <summary>
    /// 宏内容校验失败 (hash of the content differs)
    /// </summary>
    public const int MacroDataIsFile = 10005;
}
