using System.ComponentModel;
using RenmeBex.Com.Lib;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums
{
    /// <summary>
    /// Button功能目录码
    /// </summary>
    public enum ButtonMenu
    {
        /// <summary>
        /// NULL
        /// </summary>
        [Description("NULL")]
        [UnbindEnumExtended]
        NULL = -1,

        /// <summary>
        /// 预设
        /// </summary>
        [Description("预设")]
        Preset = 0,

        /// <summary>
        /// 高效动作
        /// </summary>
        [Description("高效动作")]
        EfficientAction = 1,

        /// <summary>
        /// 多媒体
        /// </summary>
        [Description("多媒体")]
        Media = 2,

        /// <summary>
        /// 滑鼠功能
        /// </summary>
        [Description("滑鼠功能")]
        MouseFunc = 3,

        /// <summary>
        /// 键盘功能
        /// </summary>
        [Description("键盘功能")]
        KeyboardFunc = 4,

        /// <summary>
        /// Application
        /// </summary>
        [Description("Application")]
        Application = 5,

        /// <summary>
        /// System
        /// </summary>
        [Description("System")]
        System = 6,

        /// <summary>
        /// Recommend
        /// </summary>
        [Description("Recommend")]
        Recommend = 7,

        // used by RenmeBex.KeyLink.Base.Lib
        /// <summary>
        /// AcceleratorKeys
        /// </summary>
        [Description("AcceleratorKeys")]
        AcceleratorKeys = 100,

        /// <summary>
        /// MouseDecelerate
        /// </summary>
        [Description("MouseDecelerate")]
        MouseDecelerate = 101,

        /// <summary>
        /// MouseMagnetism
        /// </summary>
        [Description("MouseMagnetism")]
        MouseMagnetism = 102,

        /// <summary>
        /// ButtonMenu_KKKey
        /// </summary>
        [Description("ButtonMenu_KKKey")]
        ButtonMenu_KKKey = 103,

        /// <summary>
        /// ButtonMenu_Mai2Key
        /// </summary>
        [Description("ButtonMenu_Mai2Key")]
        ButtonMenu_Mai2Key = 104,

        /// <summary>
        /// Magic
        /// </summary>
        [Description("Magic")]
        Magic = 105,

        /// <summary>
        /// Macro
        /// </summary>
        [Description("Macro")]
        Macro = 106,

        /// <summary>
        /// MODE
        /// </summary>
        [Description("MODE")]
        MODE = 107,

        // used by the RenmeBex.Equipment and RenmeBex.Framework.Core libraries
        [Description("FN2")]
        FN2 = 200,

        [Description("LS")]
        LS = 201,

        [Description("A")]
        A = 202,

        [Description("RS")]
        RS = 203,

        [Description("Modifier")]
        Modifier = 204,

        [Description("L1")]
        L1 = 205,

        [Description("GYRO")]
        GYRO = 206,

        [Description("MAC")]
        MAC = 207,

        [Description("DPI")]
        DPI = 208,

        [Description("设备")]
        设备 = 209,

        [Description("电影院遥控菜单")]
        电影院遥控菜单 = 210,

        [Description("普通菜单")]
        普通菜单 = 211,

        [Description("电视遥控菜单")]
        电视遥控菜单 = 212,

        [Description("输入菜单")]
        输入菜单 = 213,

        [Description("Computer")]
        Computer = 214,

        [Description("Key")]
        Key = 215,

        [Description("Ascii")]
        Ascii = 216,

        [Description("Btn")]
        Btn = 217,

        [Description("TV")]
        TV = 218,

        [Description("SpecialTV")]
        SpecialTV = 219,

        [Description("Board")]
        Board = 220,
        [Description("button_lt_virtual_key")]
        button_lt_virtual_key = 221,
    }
}
