using System;
using System.ComponentModel;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums
{
    /// <summary>
    /// Button图层码
    /// </summary>
    [Flags]
    public enum ButtonLayer
    {
        /// <summary>
        /// 标准层
        /// </summary>
        [Description("标准层")]
        LayerBase = 1,

        /// <summary>
        /// Fn 层键盘
        /// </summary>
        [Description("Fn 层键盘")]
        LayerFn = 2,
    }
}
