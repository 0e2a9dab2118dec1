/*
 * Device categories, each carrying a Description label.
 */
using System.ComponentModel;
using RenmeBex.Com.Lib;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum EquipmentType
    {
        /// <summary>
        /// Zero, the default value, is Unknown and alone carries UnbindEnumExtended.
        /// </summary>
        [Description("未知"), UnbindEnumExtended]
        Unknown = 0,

        [Description("键盘")]
        Keyboard = 2,

        [Description("鼠标")]
        Mouse = 3,


    }
}
