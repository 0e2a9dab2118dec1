/*
 * Names a key's two press states, each with a display Description.
 */
using System.ComponentModel;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

/// <summary>
/// 按键的动作
/// </summary>
public enum ButtonAction
{
    #region 点击模式
    [Description("按下")]
    Down,
    [Description("抬起")]
    Up
    #endregion
}
