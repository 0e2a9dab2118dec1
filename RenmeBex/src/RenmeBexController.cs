/*
 * GET endpoints under /RenmeBex, named by the [controller] token, that call Bridge's argument-less
 * start, device rescan, device-change and connection-list methods and return their JsonResult
 * unchanged; JsonResult here is the RenmeBex.Com.Lib type, aliased over MVC's own.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.Mvc;
using RenmeBex.Com.Lib;
using JsonResult = RenmeBex.Com.Lib.JsonResult;

namespace RenmeBex;

[ApiController]
[Route("[controller]")]
public class RenmeBexController : ControllerBase
{
    [HttpGet("Start")]
    public JsonResult Start()
    {
        return Bridge.Lib.Bridge.Start();
    }
    
    [HttpGet("Device_Rescan")]
    public JsonResult Device_Rescan()
    {
        return Bridge.Lib.Bridge.Device_Rescan();
    }

    [HttpGet("UsbDeviceChange")]
    public JsonResult UsbDeviceChange()
    {
        return Bridge.Lib.Bridge.UsbDeviceChange();
    }

    [HttpGet("OtherDeviceChange")]
    public JsonResult OtherDeviceChange()
    {
        return Bridge.Lib.Bridge.OtherDeviceChange();
    }

    [HttpGet("Device_GetConnectList")]
    public JsonResult Device_GetConnectList()
    {
        return Bridge.Lib.Bridge.Device_GetConnectList();
    }
}
