/*
 * GET endpoints under /RenmeBex_Profile that reset a device's profiles, add one from the string
 * str or remove one by id, each returning the Bridge JsonResult unchanged.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.Mvc;
using RenmeBex.Com.Lib;
using JsonResult = RenmeBex.Com.Lib.JsonResult;

namespace RenmeBex;

[ApiController]
[Route("[controller]")]
public class RenmeBex_ProfileController : ControllerBase
{
    #region 配置

    [HttpGet("Profile_Reset")]
    public JsonResult Profile_Reset(int device)
    {
        return Bridge.Lib.Bridge.Profile_Reset(device);
    }

    [HttpGet("Profile_Add")]
    public JsonResult Profile_Add(int device, string str)
    {
        return Bridge.Lib.Bridge.Profile_Add(device, str);
    }

    [HttpGet("Profile_Remove")]
    public JsonResult Profile_Remove(int device, string id)
    {
        return Bridge.Lib.Bridge.Profile_Remove(device, id);
    }

    #endregion
}
