/*
 * GET endpoints under /RenmeBex_Button that read function menus, device profile data and gesture
 * menus, and assign functions, keystrokes, gestures, advanced clicks and macros to a button or one
 * of its gestures. Each action binds its arguments from the query string and passes them
 * unchanged, in the same order, to the same-named static Bridge method, returning its JsonResult.
 * The hub can also run these methods by name.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.Mvc;
using RenmeBex.Com.Lib;
using JsonResult = RenmeBex.Com.Lib.JsonResult;

namespace RenmeBex;

[ApiController]
[Route("[controller]")]
public class RenmeBex_ButtonController : ControllerBase
{
    #region 功能设置

    /// <summary>
    /// Query device=4 becomes Bridge.Lib.Bridge.Button_GetFuncMenu(4).
    /// </summary>
    [HttpGet("Button_GetFuncMenu")]
    public JsonResult Button_GetFuncMenu(int device)
    {
        return Bridge.Lib.Bridge.Button_GetFuncMenu(device);
    }

    [HttpGet("Profile_GetDeviceData")]
    public JsonResult Profile_GetDeviceData(int device)
    {
        return Bridge.Lib.Bridge.Profile_GetDeviceData(device);
    }

    /// <summary>
    /// The button is located by device, profileId, layer and buttonId; newMenu, newFun and the
    /// string value follow unchanged.
    /// </summary>
    [HttpGet("Button_SetFunc")]
    public JsonResult Button_SetFunc(int device, string profileId, int layer, int buttonId, int newMenu,
        int newFun, string value)
    {
        return Bridge.Lib.Bridge.Button_SetFunc(device, profileId, layer, buttonId, newMenu,
            newFun, value);
    }

    /// <summary>
    /// The four modifiers are separate bools, so a Ctrl+Shift shortcut sends ctrl=true and
    /// shift=true with alt and win false.
    /// </summary>
    [HttpGet("Button_SetKeyboard")]
    public JsonResult Button_SetKeyboard(int device, string profileId, int layer, int buttonId, int keyCode,
        bool ctrl, bool shift, bool alt, bool win)
    {
        return Bridge.Lib.Bridge.Button_SetKeyboard(device, profileId, layer, buttonId, keyCode,
            ctrl, shift, alt, win);
    }

    [HttpGet("Button_SetGestureFunc")]
    public JsonResult Button_SetGestureFunc(int device, string profileId, int layer, int buttonId, int gestureMenu)
    {
        return Bridge.Lib.Bridge.Button_SetGestureFunc(device, profileId, layer, buttonId, gestureMenu);
    }

    [HttpGet("Button_SetMacro")]
    public JsonResult Button_SetMacro(int device, string profileId, int layer, int buttonId, string macroId)
    {
        return Bridge.Lib.Bridge.Button_SetMacro(device, profileId, layer, buttonId, macroId);
    }

    /// <summary>
    /// The hub sample [4, "BV6", -1, 4096, 7136, false, false, false, false] is the same call as
    /// the query device=4, profileId=BV6, layer=-1, buttonId=4096, newFun=7136 with all four
    /// modifiers false.
    /// </summary>
    [HttpGet("Button_AdvancedClick")]
    public JsonResult Button_AdvancedClick(int device, string profileId, int layer, int buttonId, int newFun, bool ctrl,
        bool shift, bool alt, bool win)
    {
        return Bridge.Lib.Bridge.Button_AdvancedClick(device, profileId, layer, buttonId, newFun, ctrl, shift, alt, win);
    }

    /// <summary>
    /// Gesture variants take the same button coordinates plus a gesture number placed before the
    /// function arguments.
    /// </summary>
    [HttpGet("Gesture_SetFunc")]
    public JsonResult Gesture_SetFunc(int device, string profileId, int layer, int buttonId, int gesture, int newMenu,
        int newFun, string value)
    {
        return Bridge.Lib.Bridge.Gesture_SetFunc(device, profileId, layer, buttonId, gesture,newMenu,
            newFun, value);
    }

    [HttpGet("Gesture_SetKeyboard")]
    public JsonResult Gesture_SetKeyboard(int device, string profileId, int layer, int buttonId, int gesture,
        int keyCode, bool ctrl, bool shift, bool alt, bool win)
    {
        return Bridge.Lib.Bridge.Gesture_SetKeyboard(device, profileId, layer, buttonId, gesture, keyCode, ctrl, shift,
            alt, win);
    }

    [HttpGet("Gesture_AdvancedClick")]
    public JsonResult Gesture_AdvancedClick(int device, string profileId, int layer, int buttonId, int gesture,
        int newFun, bool ctrl, bool shift, bool alt, bool win)
    {
        return Bridge.Lib.Bridge.Gesture_AdvancedClick(device, profileId, layer, buttonId, gesture, newFun, ctrl, shift,
            alt, win);
    }

    /// <summary>
    /// Reads the gesture menu for one profile and layer, with no button given.
    /// </summary>
    [HttpGet("Gesture_GetMenu")]
    public JsonResult Gesture_GetMenu(int device, string profileId, int layer)
    {
        return Bridge.Lib.Bridge.Gesture_GetMenu(device, profileId, layer);
    }

    #endregion
}
