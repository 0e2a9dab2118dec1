using System.ComponentModel;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums
{
    /// <summary>
    /// 鼠标手势类型 - 交叉划动
    /// </summary>
    public enum GestureType
    {
        /// <summary>
        /// 左
        /// </summary>
        [Description("左移")]
        Left = 0,

        /// <summary>
        /// 右
        /// </summary>
        [Description("右移")]
        Right,

        /// <summary>
        /// 上
        /// </summary>
        [Description("上移")]
        Top,

        /// <summary>
        /// 下
        /// </summary>
        [Description("下移")]
        Bottom,

        /// <summary>
        /// 点击
        /// </summary>
        [Description("点击")]
        Click,
    }
}
