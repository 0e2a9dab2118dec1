/*
 * Supplies default mouse-gesture mappings and per-function timing and distance thresholds.
 * GetDefault builds five menu groups, each mapping the Top, Bottom, Left and Right swipes plus a
 * Click to a button function, and caches the result in a static field so later calls get the same
 * list. GetFuncResponseTime and GetMinGestureDistance are plain lookups keyed on ButtonFunc,
 * falling back to a fixed default for any function they do not list.
 */
using System.Runtime.InteropServices;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums;

namespace RenmeBex.KeyLink.Base.Lib.Gesture;

/// <summary>
/// 手势方法
/// </summary>
public class GestureOper
{
    /// <summary>
    /// Cache shared by all callers, null until GetDefault first fills it; callers receive this very
    /// list, so any change they make to it shows up in every later call.
    /// </summary>
    private static List<GestureListInfo> gestureListInfos;
    
    /// <summary>
    /// 获取默认手势信息
    /// </summary>
    /// <returns></returns>
    public static List<GestureListInfo> GetDefault()
    {
        // Once the cache has been set, the list built by the first call is handed back instead of
        // a fresh one.
        if (gestureListInfos.IsNotNull())
        {
            return gestureListInfos;
        }

        // Groups are not tied to their own menu: AdvanceClick and NoClick entries carry
        // ButtonMenu.MouseDecelerate, and AdvanceKey entries carry ButtonMenu.MouseMagnetism. In
        // the MouseDecelerate group the Click entry reuses MouseDecelerateFuncL, the same function
        // as the Left swipe, and in AcceleratorKeys the Left swipe maps to
        // ScrollPagesHorizontallyFuncD and the Right swipe to ScrollPagesHorizontallyFuncU.
        var defaults = new List<GestureListInfo>
        {
            new (GestureMenuType.MouseDecelerate,
                [
                    new GestureInfo(GestureType.Top, ButtonMenu.MouseDecelerate, ButtonFunc.MouseDecelerateFuncU), // 鼠标减速
                    new GestureInfo(GestureType.Bottom, ButtonMenu.MouseDecelerate, ButtonFunc.MouseDecelerateFuncD), // 鼠标减速
                    new GestureInfo(GestureType.Left, ButtonMenu.MouseDecelerate, ButtonFunc.MouseDecelerateFuncL), // 鼠标减速
                    new GestureInfo(GestureType.Right, ButtonMenu.MouseDecelerate, ButtonFunc.MouseDecelerateFuncR), // 鼠标减速
                    new GestureInfo(GestureType.Click, ButtonMenu.MouseDecelerate, ButtonFunc.MouseDecelerateFuncL) // 长按
                ]
            ),
            new (GestureMenuType.AcceleratorKeys,
                [
                    new GestureInfo(GestureType.Top, ButtonMenu.AcceleratorKeys, ButtonFunc.AcceleratorKeysFuncU),
                    new GestureInfo(GestureType.Bottom, ButtonMenu.AcceleratorKeys, ButtonFunc.AcceleratorKeysFuncD),
                    new GestureInfo(GestureType.Left, ButtonMenu.AcceleratorKeys, ButtonFunc.ScrollPagesHorizontallyFuncD),
                    new GestureInfo(GestureType.Right, ButtonMenu.AcceleratorKeys, ButtonFunc.ScrollPagesHorizontallyFuncU),
                    new GestureInfo(GestureType.Click, ButtonMenu.AcceleratorKeys, ButtonFunc.AcceleratorKeysFuncL) // 长按
                ]
            ),
            new (GestureMenuType.AdvanceClick,
                [
                    new GestureInfo(GestureType.Top, ButtonMenu.MouseDecelerate, ButtonFunc.MouseMeKeyU),
                    new GestureInfo(GestureType.Bottom, ButtonMenu.MouseDecelerate, ButtonFunc.MouseMeKeyD),
                    new GestureInfo(GestureType.Left, ButtonMenu.MouseDecelerate, ButtonFunc.MouseDecelerateFuncL),
                    new GestureInfo(GestureType.Right, ButtonMenu.MouseDecelerate, ButtonFunc.MouseDecelerateFuncR),
                    new GestureInfo(GestureType.Click, ButtonMenu.MouseDecelerate, ButtonFunc.MouseMeKeyL)
                ]
            ),
            new (GestureMenuType.NoClick,
                [
                    new GestureInfo(GestureType.Top, ButtonMenu.MouseDecelerate, ButtonFunc.MouseMagnetismU),
                    new GestureInfo(GestureType.Bottom, ButtonMenu.MouseDecelerate, ButtonFunc.MouseMagnetismL),
                    new GestureInfo(GestureType.Left, ButtonMenu.MouseDecelerate, ButtonFunc.VerticalScrollUpKeyF),
                    new GestureInfo(GestureType.Right, ButtonMenu.MouseDecelerate, ButtonFunc.VerticalScrollDnKeyF),
                    new GestureInfo(GestureType.Click, ButtonMenu.MouseDecelerate, ButtonFunc.LongPressL)
                ]
            ),
            new (GestureMenuType.AdvanceKey,
                [
                    new GestureInfo(GestureType.Top, ButtonMenu.MouseMagnetism, ButtonFunc.LowSpeedFuncU),
                    new GestureInfo(GestureType.Bottom, ButtonMenu.MouseMagnetism, ButtonFunc.LowSpeedFuncD),
                    new GestureInfo(GestureType.Left, ButtonMenu.MouseMagnetism, ButtonFunc.LowSpeedFuncL),
                    new GestureInfo(GestureType.Right, ButtonMenu.MouseMagnetism, ButtonFunc.LowSpeedFuncR),
                    new GestureInfo(GestureType.Click, ButtonMenu.MouseMagnetism, ButtonFunc.LongPressL)
                ]
            )
        };

        // Storing the list here makes every later call return this instance rather than building
        // new objects.
        gestureListInfos = defaults;

        return gestureListInfos;
    }

    
    /// <summary>
    /// 获取方法的响应时间
    /// </summary>
    /// <param name="funcType"></param>
    /// <returns></returns>
    public static int GetFuncResponseTime(ButtonFunc funcType)
    {
        // For example, VerticalScrollUpKeyF gives 30, LowSpeedFuncU 50 and MouseMagnetismU 10,
        // while MouseDecelerateFuncL is not listed and falls through to 300.
        return funcType switch
        {
            ButtonFunc.ScrollPagesHorizontallyFuncD => 30,
            ButtonFunc.ScrollPagesHorizontallyFuncU => 30,
            ButtonFunc.VerticalScrollUpKeyF => 30,
            ButtonFunc.VerticalScrollDnKeyF => 30,
            ButtonFunc.LowSpeedFuncR => 50,
            ButtonFunc.LowSpeedFuncD => 50,
            ButtonFunc.LowSpeedFuncL => 50,
            ButtonFunc.LowSpeedFuncU => 50,
            ButtonFunc.MouseMagnetismL => 10,
            ButtonFunc.MouseMagnetismU => 10,
            _ => 300
        };
    }

    /// <summary>
    /// 获取方法的最小响应滑动距离
    /// </summary>
    /// <param name="funcType"></param>
    /// <returns></returns>
    public static int GetMinGestureDistance(ButtonFunc funcType)
    {
        // For example, LowSpeedFuncU gives 30 and AcceleratorKeysFuncU 800, while MouseMeKeyU is
        // not listed and falls through to 350. The NoClick group's Top and Bottom swipes use
        // MouseMagnetismU and MouseMagnetismL, so both need a distance of 30 here and get a
        // response time of 10 from GetFuncResponseTime.
        return funcType switch
        {
            ButtonFunc.ScrollPagesHorizontallyFuncD => 30,
            ButtonFunc.ScrollPagesHorizontallyFuncU => 30,
            ButtonFunc.VerticalScrollUpKeyF => 30,
            ButtonFunc.VerticalScrollDnKeyF => 30,
            ButtonFunc.LowSpeedFuncR => 30,
            ButtonFunc.LowSpeedFuncD => 30,
            ButtonFunc.LowSpeedFuncL => 30,
            ButtonFunc.LowSpeedFuncU => 30,
            ButtonFunc.AcceleratorKeysFuncU => 800,
            ButtonFunc.AcceleratorKeysFuncD => 800,
            ButtonFunc.SwitchLeftScreenF => 800,
            ButtonFunc.SwitchRightScreenF => 800,
            ButtonFunc.MouseMagnetismL => 30,
            ButtonFunc.MouseMagnetismU => 30,
            _ => 350
        };
    }
}
