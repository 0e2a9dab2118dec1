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

    }
}
