namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums
{
    /// <summary>
    /// 宏的状态
    /// </summary>
    public enum MacroState
    {
        /// <summary>
        /// 草稿
        /// </summary>
        Draft = 0,

        /// <summary>
        /// 启用
        /// </summary>
        Enable,

        /// <summary>
        /// 未启用
        /// </summary>
        NotEnable,

    }
}
