/*
 * GET endpoints under /RenmeBex_CrossGlide that read this device's info, start discovery, request,
 * refuse or cancel connections and toggle a control limit, each forwarding its query values to the
 * same-named Bridge method.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.Mvc;
using RenmeBex.Com.Lib;
using JsonResult = RenmeBex.Com.Lib.JsonResult;

namespace RenmeBex;

[ApiController]
[Route("[controller]")]
public class RenmeBex_CrossGlideController : ControllerBase
{
    #region CrossGlide

    [HttpGet("CrossGlide_GetSelfDeviceInfo")]
    public JsonResult CrossGlide_GetSelfDeviceInfo()
    {
        return Bridge.Lib.Bridge.CrossGlide_GetSelfDeviceInfo();
    }

    [HttpGet("CrossGlide_StartFindDevice")]
    public JsonResult CrossGlide_StartFindDevice()
    {
        return Bridge.Lib.Bridge.CrossGlide_StartFindDevice();
    }

    [HttpGet("CrossGlide_RequestConnection")]
    public JsonResult CrossGlide_RequestConnection(string id)
    {
        return Bridge.Lib.Bridge.CrossGlide_RequestConnection(id);
    }

    /// <summary>
    /// Unlike the request and cancel actions, which take an id, refusing is keyed by an ip string
    /// passed through as it is.
    /// </summary>
    [HttpGet("CrossGlide_RefuseConnect")]
    public JsonResult CrossGlide_RefuseConnect(string ip)
    {
        return Bridge.Lib.Bridge.CrossGlide_RefuseConnect(ip);
    }

    [HttpGet("CrossGlide_CancelCreateRequest")]
    public JsonResult CrossGlide_CancelCreateRequest(string id)
    {
        return Bridge.Lib.Bridge.CrossGlide_CancelCreateRequest(id);
    }

    /// <summary>
    /// isOn binds from true or false in the query string.
    /// </summary>
    [HttpGet("CrossGlide_EnableCtrlLimit")]
    public JsonResult CrossGlide_EnableCtrlLimit(bool isOn)
    {
        return Bridge.Lib.Bridge.CrossGlide_EnableCtrlLimit(isOn);
    }

    #endregion
}
