namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums
{
    /// <summary>
    /// 宏卡片类型
    /// </summary>
    public enum MacroCardType
    {
        /// <summary>
        /// 空的取值
        /// </summary>
        Null = 0,

        /// <summary>
        /// 文本响应
        /// </summary>
        Text = 1,

        /// <summary>
        /// 应用程序响应
        /// </summary>
        App = 2,

        /// <summary>
        /// 键响应
        /// </summary>
        Key = 3,

        /// <summary>
        /// 系统响应
        /// </summary>
        System = 4,

        /// <summary>
        /// 延时响应
        /// </summary>
        Delay = 5,

    }
}
