using System.ComponentModel;
using RenmeBex.Com.Lib;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums
{
    /// <summary>
    /// 宏播放类型
    /// </summary>
    public enum MacroPlayType
    {

        /// <summary>
        /// Null is -1, so the default value 0 is MacroPlayOnce rather than Null. An unset field
        /// therefore reads as single playback, not as unknown.
        /// </summary>
        [Description("未知"), UnbindEnumExtended]
        Null = -1,

        /// <summary>
        /// 按键按下后，单次执行宏
        /// </summary>
        [Description("默认")]
        MacroPlayOnce = 0,

        /// <summary>
        /// 按键按下后，多次执行宏
        /// </summary>
        [Description("多次重复")]
        MacroPlayMultiple = 1,

        /// <summary>
        /// 按键按下后，多次执行宏，直到按键再次按下才停止
        /// </summary>
        [Description("重复到触发键按下")]
        MacroTogglePlayback = 2,

        /// <summary>
        /// 按键按下后，多次执行宏，直到按键被松开才停止
        /// </summary>
        [Description("重复到触发键放开")]
        MacroPressToPlay = 3,
    }
}
