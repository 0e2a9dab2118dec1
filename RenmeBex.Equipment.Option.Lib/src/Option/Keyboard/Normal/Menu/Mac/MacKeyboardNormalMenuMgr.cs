/*
 * Supplies the Mac-specific option tables for the normal keyboard menu by overriding two methods
 * of KeyboardNormalMenuMgr. One method returns a flat list of menu-and-function pairs, grouped by
 * ButtonMenu category. The other maps twelve ButtonType values to a recommended pair of entries
 * each. Both methods build new collections on every call and share no state, so callers may change
 * what they get back without affecting later calls, and the methods can be called in any order.
 */
using System.Collections.Generic;
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal.Menu.Mac
{
    /// <summary>
    /// Holds no fields; all its behaviour comes from the two overrides below, each of which
    /// replaces the base class's table with a Mac-specific one.
    /// </summary>
    public class MacKeyboardNormalMenuMgr : KeyboardNormalMenuMgr
    {
        /// <summary>
        /// Builds the list in category blocks: Modifier (1), L1 (3), KeyboardFunc (7), GYRO (9), RS
        /// (19) and LS (19), for 58 entries in total. No menu-and-function pair appears twice. List
        /// keeps insertion order, so callers see entries in exactly this order.
        /// </summary>
        public override List<SupportButtonFunc> GetSupportButtonFuncs()
        {
            // Only the MacL3 entry passes a third argument. Its "Click = { ... }" is a nested
            // collection initializer, so it calls Add on the Click collection the AdvancedClick
            // already holds rather than assigning a new one; Click must therefore be non-null
            // after construction, or this line throws a NullReferenceException. Five items from
            // GetItem are added, and Ctrl, Shift and Alt are all set true. In the KeyboardFunc
            // block, Delete, End, Home, PageDown and PageUp are the only functions here without
            // the Mac prefix.
            List<SupportButtonFunc> result = new List<SupportButtonFunc>()
            {
                new SupportButtonFunc(ButtonMenu.Modifier, ButtonFunc.MacCtrl),

                new SupportButtonFunc(ButtonMenu.L1, ButtonFunc.MacL1),
                new SupportButtonFunc(ButtonMenu.L1, ButtonFunc.MacL1R2),

                new SupportButtonFunc(ButtonMenu.L1, ButtonFunc.MacL3, new AdvancedClick()
                {
                    Click=
                    {
                        ButtonFunc.Mac3.GetItem(),
                        ButtonFunc.MacW.GetItem(),
                        ButtonFunc.MacQ.GetItem(),
                        ButtonFunc.Mac4.GetItem(),
                        ButtonFunc.Mac5.GetItem()
                    },
                    Ctrl=true,
                    Shift=true,
                    Alt=true
                }),

                new SupportButtonFunc(ButtonMenu.KeyboardFunc, ButtonFunc.MacAppLight),
                new SupportButtonFunc(ButtonMenu.KeyboardFunc, ButtonFunc.Delete),
                new SupportButtonFunc(ButtonMenu.KeyboardFunc, ButtonFunc.End),
                new SupportButtonFunc(ButtonMenu.KeyboardFunc, ButtonFunc.Home),
                new SupportButtonFunc(ButtonMenu.KeyboardFunc, ButtonFunc.PageDown),
                new SupportButtonFunc(ButtonMenu.KeyboardFunc, ButtonFunc.PageUp),
                new SupportButtonFunc(ButtonMenu.KeyboardFunc, ButtonFunc.MacCmd),

                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroTotal),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroX),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroY),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroZ),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroXN),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroYN),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroZN),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroReset),
                new SupportButtonFunc(ButtonMenu.GYRO, ButtonFunc.MacGyroHold),

                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSLeft),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSDown),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSRight),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSUp),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSLeftDownInclined),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSRightDownInclined),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSRightUpInclined),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSLeftUpInclined),

                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSTouch),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSTouchLeft),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSTouchDown),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSTouchRight),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacRSTouchUp),

                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacTouchSlideX),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacTouchSlideY),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacTouchSlideXPlus),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacTouchSlideXMinus),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacTouchSlideYPlus),
                new SupportButtonFunc(ButtonMenu.RS, ButtonFunc.MacTouchSlideYMinus),

                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSInCircle),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSInCircleRollCCW),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSInCircleRollCW),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSInCircleRollCCW45),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSInCircleRollCW45),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSLeft),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSDown),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSRight),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSUp),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSLeftDownInclined),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSRightDownInclined),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSRightUpInclined),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSLeftUpInclined),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSPress),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSTouch),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSTouchLeft),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSTouchDown),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSTouchRight),
                new SupportButtonFunc(ButtonMenu.LS, ButtonFunc.MacLSTouchUp),
            };
            // A new list is built and returned on each call, so repeated calls never return the
            // same instance.
            return result;
        }

        /// <summary>
        /// Fills twelve keys, each with a two-entry list. The first entry is always under menu A
        /// with flag true, and its F-key number follows insertion order from F1 to F12. The second
        /// is always RS with MacRSLeft and flag false. For example, MouseForwardDouble is the sixth
        /// key added, so it gets F6 followed by MacRSLeft. A ButtonType that is not added here is
        /// simply absent, and reading it with the indexer throws KeyNotFoundException.
        /// </summary>
        public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs()
        {
            // Dictionary.Add throws an ArgumentException on a repeated key, so each ButtonType may
            // be added only once; a new type needs its own Add line with a key that is not already
            // used.
            Dictionary<ButtonType, List<SupportButtonFunc>> result = new Dictionary<ButtonType, List<SupportButtonFunc>>();
            // The bracketed collection expression takes its type from Add's value parameter, so it
            // builds a new List<SupportButtonFunc> for every key, and no list is shared between
            // keys.
            result.Add(ButtonType.FootswitchSingle, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F1, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            result.Add(ButtonType.FootswitchDouble, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F2, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            // FootswitchDouble4Key sits between the double and triple footswitch entries, which is
            // why it gets F3 and FootswitchTriple gets F4.
            result.Add(ButtonType.FootswitchDouble4Key, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F3, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            result.Add(ButtonType.FootswitchTriple, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F4, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            // The three mouse-forward keys take F5 to F7 in single, double, triple order.
            result.Add(ButtonType.MouseForwardSingle, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F5, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            result.Add(ButtonType.MouseForwardDouble, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F6, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            result.Add(ButtonType.MouseForwardTriple, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F7, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            // The three mouse-back keys continue the sequence with F8 to F10 in the same single,
            // double, triple order.
            result.Add(ButtonType.MouseBackSingle, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F8, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            result.Add(ButtonType.MouseBackDouble, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F9, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            result.Add(ButtonType.MouseBackTriple, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F10, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            // The two Fsc right keys take F11 and F12, which ends the sequence; no triple variant
            // is added for them.
            result.Add(ButtonType.FscRightSingle, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F11, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            result.Add(ButtonType.FscRightDouble, [SupportButtonFunc.GetButtonRecommended(ButtonMenu.A, ButtonFunc.F12, true),
                                        SupportButtonFunc.GetButtonRecommended(ButtonMenu.RS, ButtonFunc.MacRSLeft, false)]);
            // Returns a new dictionary on each call; it holds exactly the twelve keys added above.
            return result;
        }

    }
}
