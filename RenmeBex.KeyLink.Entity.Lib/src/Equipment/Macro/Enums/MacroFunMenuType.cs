using System.ComponentModel;
using RenmeBex.Com.Lib;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums
{
    /// <summary>
    /// 功能菜单类型
    /// </summary>
    public enum MacroFunMenuType
    {
        /// <summary>
        /// NULL is -1 and is marked UnbindEnumExtended, unlike every real menu category. The
        /// categories start at 1, so 0 has no name and is not NULL.
        /// </summary>
        [Description("NULL"), UnbindEnumExtended]
        NULL = -1,

        /// <summary>
        /// 媒体
        /// </summary>
        [Description("多媒体")]
        Media = 1,

        /// <summary>
        /// 窗口管理
        /// </summary>
        [Description("窗口管理")]
        WindowManagement = 2,

        /// <summary>
        /// 浏览器
        /// </summary>
        [Description("浏览器")]
        Browser = 3,

        /// <summary>
        /// 文件与程序
        /// </summary>
        [Description("文件与程序")]
        FileAndProgram = 4,

        /// <summary>
        /// 编辑
        /// </summary>
        [Description("编辑")]
        Editor = 5,

        /// <summary>
        /// 系统
        /// </summary>
        [Description("系统")]
        System = 6,

        /// <summary>
        /// 桌面与显示
        /// </summary>
        [Description("桌面与显示")]
        DesktopAndDisplay = 7,

        /// <summary>
        /// 状态
        /// </summary>
        [Description("状态")]
        Status = 8,

        /// <summary>
        /// 辅助
        /// </summary>
        [Description("辅助")]
        Helper = 9,


        // used by RenmeBex.KeyLink.Base.Lib
        /// <summary>
        /// HighLightType_StandardKey
        /// </summary>
        [Description("HighLightType_StandardKey")]
        HighLightType_StandardKey = 100,

        /// <summary>
        /// HighLightType_Mouse
        /// </summary>
        [Description("HighLightType_Mouse")]
        HighLightType_Mouse = 101,

        /// <summary>
        /// HighLightType_Mai2Key
        /// </summary>
        [Description("HighLightType_Mai2Key")]
        HighLightType_Mai2Key = 102,

        /// <summary>
        /// HighLightType_Keypad
        /// </summary>
        [Description("HighLightType_Keypad")]
        HighLightType_Keypad = 103,

        /// <summary>
        /// HighLightType_Gamepad
        /// </summary>
        [Description("HighLightType_Gamepad")]
        HighLightType_Gamepad = 104,

        /// <summary>
        /// HighLightType_Functional
        /// </summary>
        [Description("HighLightType_Functional")]
        HighLightType_Functional = 105,

        /// <summary>
        /// 屏幕取色菜单
        /// </summary>
        [Description("屏幕取色菜单")]
        ScreenColorPickerMenu = 106,

        /// <summary>
        /// 图像识别菜单
        /// </summary>
        [Description("图像识别菜单")]
        ImageRecognitionMenu = 107,

        /// <summary>
        /// 图像识别程序识别中菜单
        /// </summary>
        [Description("图像识别程序识别中菜单")]
        ImageFindingMenu = 108,

        /// <summary>
        /// 选择应用菜单
        /// </summary>
        [Description("选择应用菜单")]
        SelectApplyMenu = 109,

        /// <summary>
        /// 自动录制菜单
        /// </summary>
        [Description("自动录制菜单")]
        AutoRecordMenu = 110,

        /// <summary>
        /// 脚本菜单
        /// </summary>
        [Description("脚本菜单")]
        ScriptMenu = 111,

        /// <summary>
        /// 宏菜单
        /// </summary>
        [Description("宏菜单")]
        MacroMenu = 112,

        /// <summary>
        /// 模式菜单
        /// </summary>
        [Description("模式菜单")]
        ModeMenu = 113,

        /// <summary>
        /// 视角菜单
        /// </summary>
        [Description("视角菜单")]
        ViewMenu = 114,

    }
}
