/*
 * Builds the two fixed menus a Windows standard keyboard offers: a flat list of supported button
 * functions and a table of recommended functions for each key group. Both methods override the
 * base manager and build new collections on every call, so a caller can change what it gets back
 * without affecting later calls. The two methods share no state and can be called in any order.
 * The supported list is mostly plain (category, function) pairs, plus one entry that carries a
 * modifier-key combination.
 */
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.Com.Lib;
using static RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums.ButtonFunc;
using static RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums.ButtonMenu;
using static RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums.ButtonType;

namespace RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal.Menu.Win
{
    /// <summary> Win 標準鍵盤選單管理器 </summary>
    public class WinKeyboardNormalMenuMgr : KeyboardNormalMenuMgr
    {
        /// <summary> 取得支援按鈕功能列表 </summary>
        /// <returns></returns>
        public override List<SupportButtonFunc> GetSupportButtonFuncs()
        {
            // The collection initializer seeds the list with the three lock-related entries, so
            // they lead the returned order and everything below is appended after them.
            List<SupportButtonFunc> supportButtonFuncs = new()
            {
                new (Computer, SystemLock), //* Windows
                new (Key, LockHot), //* 禁用Windows徽標鍵
                new (Key, LockFunc), //* 禁用Fn鍵：[Windows] Ctrl + Shift + Alt + Pause(Break)
            };

            //////////////////////////////////////////////////////////////////////////
            //* 組合鍵
            AdvancedClick advanced = new();
            // The keys go into Click as F3, F1, F2, F4, F5 rather than in numeric order; the
            // sequence of Add calls is the only ordering the code expresses, so keep it when
            // editing.
            advanced.Click.Add(KeyF3.GetItem());
            advanced.Click.Add(KeyF1.GetItem());
            advanced.Click.Add(KeyF2.GetItem());
            advanced.Click.Add(KeyF4.GetItem());
            advanced.Click.Add(KeyF5.GetItem());
            // All three modifiers are set together, which makes the combination Ctrl + Shift + Alt
            // held with the Click keys above.
            advanced.Ctrl = true;
            advanced.Shift = true;
            advanced.Alt = true;
            // The three-argument constructor attaches the combination object to the Key/Related19
            // entry, and it is the only entry in this list built with such extra data.
            supportButtonFuncs.Add(new(Key, Related19, advanced));

            //* ASCII
            supportButtonFuncs.Add(new(Ascii, Ok));
            // With ButtonFunc, ButtonMenu and ButtonType all imported statically, a bare name that
            // exists in more than one of them would not compile; the ButtonFunc qualifier ties
            // Delete through PageUp to that enum.
            supportButtonFuncs.Add(new(Ascii, ButtonFunc.Delete));
            supportButtonFuncs.Add(new(Ascii, ButtonFunc.End));
            supportButtonFuncs.Add(new(Ascii, ButtonFunc.Home));
            supportButtonFuncs.Add(new(Ascii, ButtonFunc.Insert));
            supportButtonFuncs.Add(new(Ascii, ButtonFunc.PageDown));
            supportButtonFuncs.Add(new(Ascii, ButtonFunc.PageUp));
            supportButtonFuncs.Add(new(Ascii, Special));

            //////////////////////////////////////////////////////////////////////////
            supportButtonFuncs.Add(new(Btn, Power1));
            supportButtonFuncs.Add(new(Btn, Power2));
            supportButtonFuncs.Add(new(Btn, Sleep));
            supportButtonFuncs.Add(new(Btn, Wake));
            supportButtonFuncs.Add(new(Btn, ShutDown));
            supportButtonFuncs.Add(new(Btn, CloseMe));
            supportButtonFuncs.Add(new(Btn, Window));
            supportButtonFuncs.Add(new(Btn, Show));
            supportButtonFuncs.Add(new(Btn, ShowDesktop));

            // The TV category holds eight control entries, from TvMute to PipPos, followed by
            // numbered source selections. HDMI, VGA and DP each get inputs 1 to 4, which adds
            // twelve entries.
            supportButtonFuncs.Add(new(TV, TvMute));
            supportButtonFuncs.Add(new(TV, TvUp));
            supportButtonFuncs.Add(new(TV, TvDown));
            supportButtonFuncs.Add(new(TV, TvPrev));
            supportButtonFuncs.Add(new(TV, TvNext));
            supportButtonFuncs.Add(new(TV, TvHome));
            supportButtonFuncs.Add(new(TV, Pip));
            supportButtonFuncs.Add(new(TV, PipPos));
            supportButtonFuncs.Add(new(TV, Hdmi1));
            supportButtonFuncs.Add(new(TV, Hdmi2));
            supportButtonFuncs.Add(new(TV, Hdmi3));
            supportButtonFuncs.Add(new(TV, Hdmi4));
            supportButtonFuncs.Add(new(TV, Vga1));
            supportButtonFuncs.Add(new(TV, Vga2));
            supportButtonFuncs.Add(new(TV, Vga3));
            supportButtonFuncs.Add(new(TV, Vga4));
            supportButtonFuncs.Add(new(TV, Dp1));
            supportButtonFuncs.Add(new(TV, Dp2));
            supportButtonFuncs.Add(new(TV, Dp3));
            supportButtonFuncs.Add(new(TV, Dp4));

            // Unlike the TV group, SpecialTV lists unnumbered Hdmi, Vga and Dp entries alongside
            // layout, save and arrow variants, seventeen entries in all.
            supportButtonFuncs.Add(new(SpecialTV, BackTV));
            supportButtonFuncs.Add(new(SpecialTV, HdmiBind));
            supportButtonFuncs.Add(new(SpecialTV, HdmiModule));
            supportButtonFuncs.Add(new(SpecialTV, TbHorizontal));
            supportButtonFuncs.Add(new(SpecialTV, TbVertical));
            supportButtonFuncs.Add(new(SpecialTV, Hdmi));
            supportButtonFuncs.Add(new(SpecialTV, Vga));
            supportButtonFuncs.Add(new(SpecialTV, Dp));
            supportButtonFuncs.Add(new(SpecialTV, Horizontal));
            supportButtonFuncs.Add(new(SpecialTV, Vertical));
            supportButtonFuncs.Add(new(SpecialTV, Save));
            supportButtonFuncs.Add(new(SpecialTV, Pre));
            supportButtonFuncs.Add(new(SpecialTV, Vol));
            supportButtonFuncs.Add(new(SpecialTV, Ch));
            supportButtonFuncs.Add(new(SpecialTV, PreArrow));
            supportButtonFuncs.Add(new(SpecialTV, VolArrow));
            supportButtonFuncs.Add(new(SpecialTV, ChArrow));

            // The returned list holds 3 lock + 1 combination + 8 ASCII + 9 Btn + 20 TV + 17
            // SpecialTV = 58 entries. Nothing removes duplicates, so adding an existing pair makes
            // it appear twice.
            return supportButtonFuncs;
        }

        #region [GetRecommendButtonFuncs]
        /// <summary> 取得建議清單 </summary>
        public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each ButtonType group
            // may be added only once. Every group gets a new two-item list of its own.
            Dictionary<ButtonType, List<SupportButtonFunc>> recommendButtonFuncs = new();

            // Each group's list holds a Board function key passed the true flag, followed by TV
            // TvMute. The keys are assigned in insertion order: Function gets F1,
            // FunctionWithShift F2, and so on through FlowRateControl with F12, for twelve groups.
            // For example, Letter is the fifth group added and so gets F5. The bracket collection
            // expression used here and the new() initializers used below both build a List, so the
            // styles can be mixed.
            recommendButtonFuncs.Add(Function,
            [
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F1, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            ]);

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(FunctionWithShift, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F2, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(DigitAndSymbol, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F3, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(DigitAndSymbolWithShift, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F4, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(Letter, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F5, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(LetterWithShift, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F6, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(NumPad, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F7, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(IpSpecial, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F8, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(ProtectMode, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F9, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(Symbol, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F10, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(SymbolWithShift, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F11, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////
            recommendButtonFuncs.Add(FlowRateControl, new()
            {
                SupportButtonFunc.GetButtonRecommended(Board, ButtonFunc.F12, true),
                SupportButtonFunc.GetButtonRecommended(TV, TvMute),
            });

            //////////////////////////////////////////////////////////////////////////

            return recommendButtonFuncs;
        }
        #endregion
    }
}
