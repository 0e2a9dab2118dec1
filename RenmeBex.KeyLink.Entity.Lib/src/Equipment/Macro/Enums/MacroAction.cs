using System.ComponentModel;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums
{
    /// <summary>
    /// 宏事件
    /// </summary>
    public enum MacroAction
    {
        /// <summary>
        /// 空的宏事件
        /// </summary>
        Null = 0,

        /// <summary>
        /// 按下宏事件
        /// </summary>
        [Description("↓")]
        Down = 1,

        /// <summary>
        /// 释放宏事件
        /// </summary>
        [Description("↑")]
        Up = 2,
    }
}
