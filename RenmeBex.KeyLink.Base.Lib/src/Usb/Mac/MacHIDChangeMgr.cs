using System;
using System.Threading;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Notification;
using RenmeBex.Log.Lib;
using RenmeBex.Mac.Lib.Usb;
using EVT_Com = RenmeBex.KeyLink.Entity.Lib.EVT_Def.EVT_Com;

namespace RenmeBex.KeyLink.Base.Lib.Usb.Mac;

/// <summary>
/// Mac HID设备插拔监听
/// An IOHIDManager on its own run loop thread reports every HID device arrival (true) and
/// removal (false) as a DeviceChange notification.
/// </summary>
public static class MacHIDChangeMgr
{
    private static Thread _thread;

    /// <summary>
    /// Kept referenced while registered, so the thunks IOKit calls are not collected.
    /// </summary>
    private static IOKitApi.IOHIDDeviceCallback _matchingCallback;
    private static IOKitApi.IOHIDDeviceCallback _removalCallback;

    /// <summary>
    /// 开始监听
    /// </summary>
    public static void Init()
    {
        if (_thread.IsNotNull())
            return;

        _matchingCallback = (_, _, _, _) => Notice(true);
        _removalCallback = (_, _, _, _) => Notice(false);
        _thread = new Thread(Run) { IsBackground = true, Name = "MacHIDChangeMgr" };
        _thread.Start();
    }

    private static void Run()
    {
        try
        {
            var manager = IOKitApi.IOHIDManagerCreate(IntPtr.Zero, 0);
            if (manager == IntPtr.Zero)
            {
                ZLog.Error("MacHIDChangeMgr: IOHIDManagerCreate failed");
                return;
            }

            // A null matching dictionary matches every HID device.
            IOKitApi.IOHIDManagerSetDeviceMatching(manager, IntPtr.Zero);
            IOKitApi.IOHIDManagerRegisterDeviceMatchingCallback(manager, _matchingCallback, IntPtr.Zero);
            IOKitApi.IOHIDManagerRegisterDeviceRemovalCallback(manager, _removalCallback, IntPtr.Zero);
            IOKitApi.IOHIDManagerScheduleWithRunLoop(manager, IOKitApi.CFRunLoopGetCurrent(), IOKitApi.CFStringCreate("kCFRunLoopDefaultMode"));
            IOKitApi.IOHIDManagerOpen(manager, 0);

            IOKitApi.CFRunLoopRun();
        }
        catch (Exception ex)
        {
            ZLog.Error($"MacHIDChangeMgr: {ex}");
        }
    }

    private static void Notice(bool isAdded)
    {
        var argv = new JsonResult
        {
            FunctionName = Notification_Func.DeviceChange.ToString(),
            Tag = new NotificationDataBase
            {
                DeviceType = DeviceType.Unknown,
                Data = isAdded
            }
        };

        EventSystem.SendEvent(EVT_Com.Notification, argv);
    }
}
