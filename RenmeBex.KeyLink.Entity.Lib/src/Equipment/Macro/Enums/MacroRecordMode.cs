namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums
{
    /// <summary>
    /// 录制宏模式
    /// </summary>
    public enum MacroRecordMode
    {
        /// <summary>
        /// 默认模式
        /// </summary>
        Default = 0,

        /// <summary>
        /// 高级模式
        /// </summary>
        Advanced,
    }
}
