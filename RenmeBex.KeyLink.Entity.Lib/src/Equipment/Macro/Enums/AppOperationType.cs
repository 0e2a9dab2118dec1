using System.ComponentModel;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums
{
    /// <summary>
    /// 应用程序操作类型
    /// </summary>
    public enum AppOperationType
    {
        /// <summary>
        /// NULL is 0 and carries no Description, so it is also the default value of an unset field.
        /// </summary>
        NULL = 0,

        /// <summary>
        /// 打开程序
        /// </summary>
        [Description("打开应用程序")]
        Open = 1,

        /// <summary>
        /// 关闭程序
        /// </summary>
        [Description("关闭应用程序")]
        Close = 2,

        /// <summary>
        /// 置顶应用程序
        /// </summary>
        [Description("置顶")]
        TopPosition = 3,

        /// <summary>
        /// 最大化应用程序
        /// </summary>
        [Description("最大化应用程序")]
        Maximization = 4,

        /// <summary>
        /// 最小化应用程序
        /// </summary>
        [Description("最小化应用程序")]
        Minimization = 5,
    }
}
