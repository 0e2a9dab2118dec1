/*
 * Supplies a catalog of mouse button functions by overriding four methods of MouseNormalMenuMgr,
 * each building a fresh collection from literal ButtonMenu and ButtonFunc pairs. One method
 * returns the full set of supported button functions and another the set supported for gestures.
 * The other two map the left, right and scroll-click buttons to short recommended lists. The class
 * keeps no fields, so the methods share no state, can be called in any order, and return new,
 * independent objects on every call.
 */
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
namespace RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal.Menu.Mac;

/// <summary>
/// None of the overrides calls the base implementation, so every result comes only from the
/// literals written in this class.
/// </summary>
public class MacMouseNormalMenuMgr : MouseNormalMenuMgr
{
    #region 支持的功能选择

    /// <summary>
    /// 获取支持的按键功能
    /// </summary>
    /// <returns></returns>
    public override List<SupportButtonFunc> GetSupportButtonFuncs()
    {
        // Seeds the list with the five entries that the gesture list lacks: DPI under 设备 plus four
        // MAC functions.
        var list = new List<SupportButtonFunc>
        {
            new(ButtonMenu.设备, ButtonFunc.DPI),
            new(ButtonMenu.MAC, ButtonFunc.MAC_BACK),
            new(ButtonMenu.MAC, ButtonFunc.MAC_FORWARD),
            new(ButtonMenu.MAC, ButtonFunc.ShowDesktop),
            new(ButtonMenu.MAC, ButtonFunc.Launchpad),
        };
        // Builds the payload carried only by the MAC_OTHER entry; its Click list gets five items
        // converted with GetItem, and MAC_BACK appears here as well as in its own MAC entry above.
        AdvancedClick advanced = new();
        advanced.Click.Add(ButtonFunc.MAC_BROWSER.GetItem());
        advanced.Click.Add(ButtonFunc.CloseWindow.GetItem());
        advanced.Click.Add(ButtonFunc.MinimizedWindow.GetItem());
        advanced.Click.Add(ButtonFunc.MaximizeWindow.GetItem());
        advanced.Click.Add(ButtonFunc.MAC_BACK.GetItem());
        // The three modifier flags are set on this one object before it is attached, and no other
        // entry in the list carries an AdvancedClick.
        advanced.Ctrl = true;
        advanced.Shift = true;
        advanced.Alt = true;
        // Uses the three-argument constructor, unlike every other entry here, and is added right
        // after the five seeded entries, so it sits sixth in the list.
        list.Add(new(ButtonMenu.MAC, ButtonFunc.MAC_OTHER, advanced));

        // MAC_APP starts the run that Gesture_GetSupportFuncs repeats in the same order, so the
        // gesture list has 39 entries: the 45 here minus the first six. Keeping the two lists
        // matched means editing both methods.
        list.Add(new(ButtonMenu.MAC, ButtonFunc.MAC_APP));
        // Media_VolumeUp, Media_Mute and Media_VolumeDown are listed here under KeyboardFunc and
        // again under Media below, so one ButtonFunc can appear twice with different menus. Code
        // that removes duplicates by ButtonFunc alone would drop one of each pair.
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.媒体播放));
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.Media_VolumeUp));
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.Escape));
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.Media_Mute));
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.Media_VolumeDown));
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.ScrollLock));
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.PageUp));
        list.Add(new(ButtonMenu.KeyboardFunc, ButtonFunc.PageDown));
        list.Add(new(ButtonMenu.Media, ButtonFunc.SystemPrintScreen));
        list.Add(new(ButtonMenu.Media, ButtonFunc.VIDEO_PLAY));
        list.Add(new(ButtonMenu.Media, ButtonFunc.VIDEO_PAUSE));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Media_PreviousTrack));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Media_NextTrack));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Calculator));
        list.Add(new(ButtonMenu.Media, ButtonFunc.ThisPc));
        list.Add(new(ButtonMenu.Media, ButtonFunc.OPEN_EMAIL));
        list.Add(new(ButtonMenu.Media, ButtonFunc.OPEN_BROWSER));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Search));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Media_Mute));
        list.Add(new(ButtonMenu.Media, ButtonFunc.VIDEO_OPEN));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Media_VolumeUp));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Media_Stop));
        list.Add(new(ButtonMenu.Media, ButtonFunc.Media_VolumeDown));
        list.Add(new(ButtonMenu.Media, ButtonFunc.OPEN_MUSIC));
        list.Add(new(ButtonMenu.Media, ButtonFunc.OPEN_BILI));
        // The DPI menu block also holds the macro and video seek functions. The list ends after
        // DPI_INCREASE with 45 entries in total: 5 seeded, MAC_OTHER, MAC_APP, 8 keyboard, 17
        // media and 13 DPI.
        list.Add(new(ButtonMenu.DPI, ButtonFunc.MACRO_SWITCH));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.MACRO_ENABLE));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.VIDEO_FAST_FORWARD));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.VIDEO_REWIND));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_LOOP));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_Y));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_X_INC));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_X));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_Y_DEC));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_X_DEC));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_Y_INC));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_DECREASE));
        list.Add(new(ButtonMenu.DPI, ButtonFunc.DPI_INCREASE));
        // A new list is built on each call, so a caller may change it without affecting later
        // calls.
        return list;
    }

    /// <summary>
    /// Gives recommended functions per button. The first entry of each list passes true and the
    /// rest pass false to GetButtonRecommended. Left click gets five entries, while right and
    /// scroll click get six each.
    /// </summary>
    public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs()
    {
        // Only MouseLeftClick, MouseRightClick and MouseScrollClick are keys. Reading any other
        // ButtonType with the indexer throws KeyNotFoundException, while TryGetValue returns
        // false.
        var dic = new Dictionary<ButtonType, List<SupportButtonFunc>>
        {
            {
                ButtonType.MouseLeftClick,
                [
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.MAC_BACK, true),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.VIDEO_FAST_FORWARD, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.DPI, ButtonFunc.DPI_Y, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Launchpad, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.SystemPrintScreen, false)
                ]
            },
            {
                ButtonType.MouseRightClick,
                [
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.MAC_FORWARD, true),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.VIDEO_OPEN, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.KeyboardFunc, ButtonFunc.Escape, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_Stop, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Launchpad, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.SystemPrintScreen, false)
                ]
            },
            {
                ButtonType.MouseScrollClick,
                [
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.ShowDesktop, true),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_Mute, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.KeyboardFunc, ButtonFunc.Media_Mute, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_VolumeUp, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Launchpad, false),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.SystemPrintScreen, false)
                ]
            }
        };
        // The dictionary and its three lists are created per call, so edits made by a caller do
        // not carry into the next result.
        return dic;
    }

    /// <summary>
    /// 获取手势支持的功能
    /// </summary>
    public override List<SupportButtonFunc> Gesture_GetSupportFuncs() => [
        new(ButtonMenu.MAC, ButtonFunc.MAC_APP),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.媒体播放),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.Media_VolumeUp),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.Escape),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.Media_Mute),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.Media_VolumeDown),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.ScrollLock),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.PageUp),
        new(ButtonMenu.KeyboardFunc, ButtonFunc.PageDown),
        new(ButtonMenu.Media, ButtonFunc.SystemPrintScreen),
        new(ButtonMenu.Media, ButtonFunc.VIDEO_PLAY),
        new(ButtonMenu.Media, ButtonFunc.VIDEO_PAUSE),
        new(ButtonMenu.Media, ButtonFunc.Media_PreviousTrack),
        new(ButtonMenu.Media, ButtonFunc.Media_NextTrack),
        new(ButtonMenu.Media, ButtonFunc.Calculator),
        new(ButtonMenu.Media, ButtonFunc.ThisPc),
        new(ButtonMenu.Media, ButtonFunc.OPEN_EMAIL),
        new(ButtonMenu.Media, ButtonFunc.OPEN_BROWSER),
        new(ButtonMenu.Media, ButtonFunc.Search),
        new(ButtonMenu.Media, ButtonFunc.Media_Mute),
        new(ButtonMenu.Media, ButtonFunc.VIDEO_OPEN),
        new(ButtonMenu.Media, ButtonFunc.Media_VolumeUp),
        new(ButtonMenu.Media, ButtonFunc.Media_Stop),
        new(ButtonMenu.Media, ButtonFunc.Media_VolumeDown),
        new(ButtonMenu.Media, ButtonFunc.OPEN_MUSIC),
        new(ButtonMenu.Media, ButtonFunc.OPEN_BILI),
        new(ButtonMenu.DPI, ButtonFunc.MACRO_SWITCH),
        new(ButtonMenu.DPI, ButtonFunc.MACRO_ENABLE),
        new(ButtonMenu.DPI, ButtonFunc.VIDEO_FAST_FORWARD),
        new(ButtonMenu.DPI, ButtonFunc.VIDEO_REWIND),
        new(ButtonMenu.DPI, ButtonFunc.DPI_LOOP),
        new(ButtonMenu.DPI, ButtonFunc.DPI_Y),
        new(ButtonMenu.DPI, ButtonFunc.DPI_X_INC),
        new(ButtonMenu.DPI, ButtonFunc.DPI_X),
        new(ButtonMenu.DPI, ButtonFunc.DPI_Y_DEC),
        new(ButtonMenu.DPI, ButtonFunc.DPI_X_DEC),
        new(ButtonMenu.DPI, ButtonFunc.DPI_Y_INC),
        new(ButtonMenu.DPI, ButtonFunc.DPI_DECREASE),
        new(ButtonMenu.DPI, ButtonFunc.DPI_INCREASE)];

    /// <summary>
    /// Unlike the button recommendations, these calls leave out the third argument, so none of them
    /// passes true for the first entry. Each list begins with MAC_APP under ButtonMenu.Preset, and this
    /// version drops LAUNCHPAD. As a result, the left button has four gesture entries, while the
    /// right and middle buttons have five each.
    /// </summary>
    public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendGestureFuncs()
    {
        // As with GetRecommendButtonFuncs, only the three click buttons are keys, and every list
        // ends with SystemPrintScreen under Media. The dictionary and its lists are rebuilt on
        // each call.
        var dic = new Dictionary<ButtonType, List<SupportButtonFunc>>
        {
            {
                ButtonType.MouseLeftClick,
                [
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Preset, ButtonFunc.MAC_APP),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.VIDEO_FAST_FORWARD),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.DPI, ButtonFunc.DPI_Y),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.SystemPrintScreen)
                ]
            },
            {
                ButtonType.MouseRightClick,
                [
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Preset, ButtonFunc.MAC_APP),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.VIDEO_OPEN),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.KeyboardFunc, ButtonFunc.Escape),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_Stop),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.SystemPrintScreen)
                ]
            },
            {
                ButtonType.MouseScrollClick,
                [
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Preset, ButtonFunc.MAC_APP),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_Mute),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.KeyboardFunc, ButtonFunc.Media_Mute),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.Media_VolumeUp),
                    SupportButtonFunc.GetButtonRecommended(ButtonMenu.Media, ButtonFunc.SystemPrintScreen)
                ]
            }
        };
        return dic;
    }

    #endregion
}
