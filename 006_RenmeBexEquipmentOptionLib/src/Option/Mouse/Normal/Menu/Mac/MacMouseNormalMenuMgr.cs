using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using FuncStr = RenmeBex.KeyLink.Entity.Lib.Equipment.Button.SupportButtonFunc;
namespace RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal.Menu.Mac;

/// <summary>
/// A Mac variant of MouseNormalMenuMgr. Each method builds a new list or dictionary every time it
/// is called, so callers may change what they receive without affecting later calls.
/// </summary>
public class MacMouseNormalMenuMgr : MouseNormalMenuMgr
{
    #region 支持的功能选择

    /// <summary>
    /// 获取支持的按键功能
    /// </summary>
    /// <returns></returns>
    public override List<FuncStr> GetSupportButtonFuncs()
    {
        // The five fixed entries come first, then the MAC_OTHER preset, then everything else, and
        // the list keeps that insertion order.
        var list = new List<FuncStr>
        {
            new(ButtonMenu.设备, ButtonFunc.DPI),
            new(ButtonMenu.MAC, ButtonFunc.MAC_BACK),
            new(ButtonMenu.MAC, ButtonFunc.MAC_FORWARD),
            new(ButtonMenu.MAC, ButtonFunc.DESKTOP),
            new(ButtonMenu.MAC, ButtonFunc.LAUNCHPAD),
        };
        AdvancedClick advanced = new();
        // Each GetItem() call produces one click item, so this preset has five items; the entries
        // run in the order they are added, so moving a line changes the preset.
        advanced.Click.Add(ButtonFunc.MAC_BROWSER.GetItem());
        advanced.Click.Add(ButtonFunc.MAC_CLOSE.GetItem());
        advanced.Click.Add(ButtonFunc.MAC_MINIMIZE.GetItem());
        advanced.Click.Add(ButtonFunc.MAC_MAXIMIZE.GetItem());
        advanced.Click.Add(ButtonFunc.MAC_BACK.GetItem());
        // Ctrl, Shift and Alt are all set to true, so this MAC_OTHER entry carries three modifier
        // flags along with its five click items.
        advanced.Ctrl = true;
        advanced.Shift = true;
        advanced.Alt = true;
        // Only this entry passes an AdvancedClick; every other entry in the list uses the
        // two-argument constructor.
        list.Add(new(ButtonMenu.MAC, ButtonFunc.MAC_OTHER, advanced));

        list.Add(new(ButtonMenu.MAC, ButtonFunc.MAC_APP));
        // 媒体播放 is passed here as a ButtonFunc under the 键盘 menu, and it is also used elsewhere as
        // a ButtonMenu value; the two are separate enums.
        list.Add(new(ButtonMenu.键盘, ButtonFunc.媒体播放));
        list.Add(new(ButtonMenu.键盘, ButtonFunc.音量加));
        list.Add(new(ButtonMenu.键盘, ButtonFunc.ESC));
        list.Add(new(ButtonMenu.键盘, ButtonFunc.静音));
        list.Add(new(ButtonMenu.键盘, ButtonFunc.音量减));
        list.Add(new(ButtonMenu.键盘, ButtonFunc.滚动锁));
        list.Add(new(ButtonMenu.键盘, ButtonFunc.PAGE_UP));
        list.Add(new(ButtonMenu.键盘, ButtonFunc.PAGE_DOWN));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_PLAY));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_PAUSE));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_PREVIOUS));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_NEXT));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.OPEN_CALCULATOR));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.OPEN_MY_COMPUTER));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.OPEN_EMAIL));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.OPEN_BROWSER));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.OPEN_SEARCH));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_MUTE));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_OPEN));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_VOLUME_UP));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_STOP));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_VOLUME_DOWN));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.OPEN_MUSIC));
        list.Add(new(ButtonMenu.媒体播放, ButtonFunc.OPEN_BILI));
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
        return list;
    }

    /// <summary>
    /// Every list returned here holds exactly one entry created with true, and it is always the
    /// first one; the entries after it are created with false. Keys cover only the left, right and
    /// middle buttons, so a lookup for any other ButtonType will not find an entry.
    /// </summary>
    public override Dictionary<ButtonType, List<FuncStr>> GetRecommendButtonFuncs()
    {
        var dic = new Dictionary<ButtonType, List<FuncStr>>
        {
            {
                ButtonType.左键,
                [
                    FuncStr.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.MAC_BACK, true),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_FAST_FORWARD, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.DPI, ButtonFunc.DPI_Y, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.LAUNCHPAD, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT, false)
                ]
            },
            {
                ButtonType.右键,
                [
                    FuncStr.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.MAC_FORWARD, true),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_OPEN, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.键盘, ButtonFunc.ESC, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_STOP, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.LAUNCHPAD, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT, false)
                ]
            },
            {
                ButtonType.中键,
                [
                    FuncStr.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.DESKTOP, true),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_MUTE, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.键盘, ButtonFunc.静音, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_VOLUME_UP, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.LAUNCHPAD, false),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT, false)
                ]
            }
        };
        return dic;
    }

    /// <summary>
    /// 获取手势支持的功能
    /// </summary>
    public override List<FuncStr> Gesture_GetSupportFuncs() => [
        new(ButtonMenu.MAC, ButtonFunc.MAC_APP),
        new(ButtonMenu.键盘, ButtonFunc.媒体播放),
        new(ButtonMenu.键盘, ButtonFunc.音量加),
        new(ButtonMenu.键盘, ButtonFunc.ESC),
        new(ButtonMenu.键盘, ButtonFunc.静音),
        new(ButtonMenu.键盘, ButtonFunc.音量减),
        new(ButtonMenu.键盘, ButtonFunc.滚动锁),
        new(ButtonMenu.键盘, ButtonFunc.PAGE_UP),
        new(ButtonMenu.键盘, ButtonFunc.PAGE_DOWN),
        new(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_PLAY),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_PAUSE),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_PREVIOUS),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_NEXT),
        new(ButtonMenu.媒体播放, ButtonFunc.OPEN_CALCULATOR),
        new(ButtonMenu.媒体播放, ButtonFunc.OPEN_MY_COMPUTER),
        new(ButtonMenu.媒体播放, ButtonFunc.OPEN_EMAIL),
        new(ButtonMenu.媒体播放, ButtonFunc.OPEN_BROWSER),
        new(ButtonMenu.媒体播放, ButtonFunc.OPEN_SEARCH),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_MUTE),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_OPEN),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_VOLUME_UP),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_STOP),
        new(ButtonMenu.媒体播放, ButtonFunc.VIDEO_VOLUME_DOWN),
        new(ButtonMenu.媒体播放, ButtonFunc.OPEN_MUSIC),
        new(ButtonMenu.媒体播放, ButtonFunc.OPEN_BILI),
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
    /// passes true for the first entry. Each list begins with MAC_APP under ButtonMenu.无, and this
    /// version drops LAUNCHPAD. As a result, the left button has four gesture entries, while the
    /// right and middle buttons have five each.
    /// </summary>
    public override Dictionary<ButtonType, List<FuncStr>> GetRecommendGestureFuncs()
    {
        var dic = new Dictionary<ButtonType, List<FuncStr>>
        {
            {
                ButtonType.左键,
                [
                    FuncStr.GetButtonRecommended(ButtonMenu.无, ButtonFunc.MAC_APP),
                    FuncStr.GetButtonRecommended(ButtonMenu.MAC, ButtonFunc.VIDEO_FAST_FORWARD),
                    FuncStr.GetButtonRecommended(ButtonMenu.DPI, ButtonFunc.DPI_Y),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT)
                ]
            },
            {
                ButtonType.右键,
                [
                    FuncStr.GetButtonRecommended(ButtonMenu.无, ButtonFunc.MAC_APP),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_OPEN),
                    FuncStr.GetButtonRecommended(ButtonMenu.键盘, ButtonFunc.ESC),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_STOP),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT)
                ]
            },
            {
                ButtonType.中键,
                [
                    FuncStr.GetButtonRecommended(ButtonMenu.无, ButtonFunc.MAC_APP),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_MUTE),
                    FuncStr.GetButtonRecommended(ButtonMenu.键盘, ButtonFunc.静音),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.VIDEO_VOLUME_UP),
                    FuncStr.GetButtonRecommended(ButtonMenu.媒体播放, ButtonFunc.TAKE_SCREENSHOT)
                ]
            }
        };
        return dic;
    }

    #endregion
}
