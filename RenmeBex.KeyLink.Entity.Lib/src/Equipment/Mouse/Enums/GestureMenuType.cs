using System.ComponentModel;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums
{
    /// <summary>
    /// 手势菜单类型
    /// </summary>
    public enum GestureMenuType
    {
        /// <summary>
        /// 媒体控制
        /// </summary>
        [Description("媒体控制")]
        MediaControl = 1,

        /// <summary>
        /// 虚拟桌面
        /// </summary>
        [Description("虚拟桌面")]
        VirtualDesktop = 2,

        /// <summary>
        /// 窗口管理
        /// </summary>
        [Description("窗口管理")]
        WindowManagement = 3,

        /// <summary>
        /// 应用程序导航
        /// </summary>
        [Description("应用程序导航")]
        ApplicationNavigation = 4,

        /// <summary>
        /// 缩放或旋转
        /// </summary>
        [Description("缩放Or旋转")]
        ZoomOrRotate = 5,

        /// <summary>
        /// 平移
        /// </summary>
        [Description("平移")]
        Pan = 6,

        /// <summary>
        /// 排列窗口
        /// </summary>
        [Description("排列窗口")]
        ArrangeWindow = 7,

        /// <summary>
        /// 自定义
        /// </summary>
        [Description("自定义")]
        Custom = 8,

        // used by RenmeBex.KeyLink.Base.Lib
        /// <summary>
        /// MouseDecelerate
        /// </summary>
        [Description("MouseDecelerate")]
        MouseDecelerate = 100,

        /// <summary>
        /// AcceleratorKeys
        /// </summary>
        [Description("AcceleratorKeys")]
        AcceleratorKeys = 101,

        /// <summary>
        /// AdvanceClick
        /// </summary>
        [Description("AdvanceClick")]
        AdvanceClick = 102,

        /// <summary>
        /// NoClick
        /// </summary>
        [Description("NoClick")]
        NoClick = 103,

        /// <summary>
        /// AdvanceKey
        /// </summary>
        [Description("AdvanceKey")]
        AdvanceKey = 104,

        // used by the RenmeBex.Equipment and RenmeBex.Framework.Core libraries
        [Description("Default")]
        Default = 200,
    }
}
