/*
 * GET endpoints under /RenmeBex_System for wheel scrolling, pointer speed, button swap, global
 * settings and the application list, each forwarding its query values to the same-named Bridge
 * method.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.Mvc;
using RenmeBex.Com.Lib;
using JsonResult = RenmeBex.Com.Lib.JsonResult;

namespace RenmeBex;

[ApiController]
[Route("[controller]")]
public class RenmeBex_SystemController : ControllerBase
{
    #region 滚轮

    [HttpGet("System_SetMouseWheelScrollLine")]
    public JsonResult System_SetMouseWheelScrollLine(bool bOnePage, int speed)
    {
        return Bridge.Lib.Bridge.System_SetMouseWheelScrollLine(bOnePage, speed);
    }

    [HttpGet("System_SetMouseMoveSpeed")]
    public JsonResult System_SetMouseMoveSpeed(int speed)
    {
        return Bridge.Lib.Bridge.System_SetMouseMoveSpeed(speed);
    }

    /// <summary>
    /// swap=true or swap=false in the query string selects the value passed on.
    /// </summary>
    [HttpGet("System_SetSwapMouseButton")]
    public JsonResult System_SetSwapMouseButton(bool swap)
    {
        return Bridge.Lib.Bridge.System_SetSwapMouseButton(swap);
    }

    [HttpGet("GetGlobalSetting")]
    public JsonResult GetGlobalSetting()
    {
        return Bridge.Lib.Bridge.GetGlobalSetting();
    }

    /// <summary>
    /// path is forwarded as given to add an application; GetApplicationInfoList reads the list
    /// back.
    /// </summary>
    [HttpGet("AddApplicationInfo")]
    public JsonResult AddApplicationInfo(string path)
    {
        return Bridge.Lib.Bridge.AddApplicationInfo(path);
    }

    [HttpGet("GetApplicationInfoList")]
    public JsonResult GetApplicationInfoList()
    {
        return Bridge.Lib.Bridge.GetApplicationInfoList();
    }

    #endregion
}
