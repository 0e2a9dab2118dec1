using System.ComponentModel;
using RenmeBex.Com.Lib;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums
{
    /// <summary>
    /// 设备型号
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Models fall in numeric bands: SPK7858 starts at 300000 and the following models count up
        /// from there (SPK7808 is 300001 through SPK7547 at 300006), while SPK6748 opens a second
        /// band at 400000. A new model added in the first band must not reach 400000.
        /// </summary>
        [Description("未知"), UnbindEnumExtended]
        Unknown = 0,

        /// <summary>
        /// SPK7858
        /// </summary>
        [Description("SPK7858")]
        SPK7858 = 300000,

        /// <summary>
        /// SPK7808
        /// </summary>
        [Description("SPK7808"), UnbindEnumExtended]
        SPK7808,

        /// <summary>
        /// SPK7818
        /// </summary>
        [Description("SPK7818"), UnbindEnumExtended]
        SPK7818,

        /// <summary>
        /// SPK7607
        /// </summary>
        [Description("SPK7607"), UnbindEnumExtended]
        SPK7607,

        /// <summary>
        /// SPK7528
        /// </summary>
        [Description("SPK7528"), UnbindEnumExtended]
        SPK7528,

        /// <summary>
        /// SPK7538
        /// </summary>
        [Description("SPK7538"), UnbindEnumExtended]
        SPK7538,

        /// <summary>
        /// SPK7547
        /// </summary>
        [Description("SPK7547"), UnbindEnumExtended]
        SPK7547,

        // used by the RenmeBex.Equipment and RenmeBex.Framework.Core libraries
        /// <summary>
        /// Mouse_Hor09_Pro
        /// </summary>
        [Description("Mouse_Hor09_Pro"), UnbindEnumExtended]
        Mouse_Hor09_Pro = 300007,

        /// <summary>
        /// Mouse_Hor09_Dual
        /// </summary>
        [Description("Mouse_Hor09_Dual"), UnbindEnumExtended]
        Mouse_Hor09_Dual = 300008,

        /// <summary>
        /// SPK6748
        /// </summary>
        [Description("SPK6748")]
        SPK6748 = 400000,


    }
}
