using System.Collections.Generic;
using RenmeBex.Mac.Lib.Usb;

namespace RenmeBex.KeyLink.Base.Lib.Usb;

/// <summary>
/// USB操作
/// </summary>
public class UsbOper
{
    private static UsbOper instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static UsbOper Instance => instance ??= new UsbOper();

    /// <summary>
    /// 获取所有HID设备路径 (IOKitHelper keys: vid_xxxx&amp;pid_xxxx&amp;…)
    /// </summary>
    public List<string> GetHidDevicePaths()
    {
        return IOKitHelper.GetUsbDevicePaths();
    }
}
