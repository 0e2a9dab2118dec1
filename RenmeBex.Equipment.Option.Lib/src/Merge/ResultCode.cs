namespace RenmeBex.Equipment.Option.Lib.Merge
{
    /// <summary>
    /// 返回码 (ParamError is the error code the keyboard driver returns for the same case)
    /// </summary>
    public enum ResultCode
    {
        ParamError = 9,
    }
}
