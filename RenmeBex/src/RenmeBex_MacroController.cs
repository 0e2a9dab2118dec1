/*
 * GET endpoints under /RenmeBex_Macro for listing, adding, running, copying, renaming, updating,
 * deleting, importing, exporting and enabling macros, plus hotkey state and the macro function
 * menu; each passes its query values unchanged to the same-named Bridge method.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.Mvc;
using RenmeBex.Com.Lib;
using JsonResult = RenmeBex.Com.Lib.JsonResult;

namespace RenmeBex;

[ApiController]
[Route("[controller]")]
public class RenmeBex_MacroController : ControllerBase
{
    #region 宏

    [HttpGet("Macro_GetList")]
    public JsonResult Macro_GetList()
    {
        return Bridge.Lib.Bridge.Macro_GetList();
    }

    /// <summary>
    /// The key combination arrives as keyCode plus four modifier bools, the same shape the button
    /// keyboard actions use.
    /// </summary>
    [HttpGet("GetHotKeyState")]
    public JsonResult GetHotKeyState(int keyCode, bool ctrl, bool shift, bool alt, bool win)
    {
        return Bridge.Lib.Bridge.GetHotKeyState(keyCode, ctrl, shift, alt, win);
    }

    /// <summary>
    /// macroData arrives as one query-string value, so text holding characters such as &amp;, = or
    /// spaces must be URL-encoded by the caller; the same holds for Macro_Run and Macro_Update.
    /// </summary>
    [HttpGet("Macro_Add")]
    public JsonResult Macro_Add(string macroData)
    {
        return Bridge.Lib.Bridge.Macro_Add(macroData);
    }

    [HttpGet("Macro_Run")]
    public JsonResult Macro_Run(string macroData)
    {
        return Bridge.Lib.Bridge.Macro_Run(macroData);
    }

    [HttpGet("Macro_Copy")]
    public JsonResult Macro_Copy(string macroId, string copyName)
    {
        return Bridge.Lib.Bridge.Macro_Copy(macroId, copyName);
    }

    [HttpGet("Macro_Rename")]
    public JsonResult Macro_Rename(string macroId, string newName, string desc)
    {
        return Bridge.Lib.Bridge.Macro_Rename(macroId, newName, desc);
    }

    [HttpGet("Macro_Update")]
    public JsonResult Macro_Update(string macroId, string macroData)
    {
        return Bridge.Lib.Bridge.Macro_Update(macroId, macroData);
    }

    [HttpGet("Macro_Del")]
    public JsonResult Macro_Del(string macroId)
    {
        return Bridge.Lib.Bridge.Macro_Del(macroId);
    }

    [HttpGet("Macro_Import")]
    public JsonResult Macro_Import(string filePath)
    {
        return Bridge.Lib.Bridge.Macro_Import(filePath);
    }

    [HttpGet("Macro_Export")]
    public JsonResult Macro_Export(string macroId, string exportPath)
    {
        return Bridge.Lib.Bridge.Macro_Export(macroId, exportPath);
    }

    /// <summary>
    /// enable binds from true or false in the query string.
    /// </summary>
    [HttpGet("Macro_Enable")]
    public JsonResult Macro_Enable(string macroId, bool enable)
    {
        return Bridge.Lib.Bridge.Macro_Enable(macroId, enable);
    }

    [HttpGet("Macro_GetFuncMenu")]
    public JsonResult Macro_GetFuncMenu()
    {
        return Bridge.Lib.Bridge.Macro_GetFuncMenu();
    }

    #endregion
}
