/*
 * Drives USB devices on macOS through IOKit: it lists them, keeps one device interface per device
 * in a shared static list, sends vendor control requests, and holds or drops a display-sleep
 * assertion. Every call follows the same double pointer: ppDeviceInterface points to a pointer to
 * a function table, which is marshalled as IOUSBDeviceInterface. The needed entry becomes a
 * delegate, and the interface pointer is passed as its first argument.
 * IOKit_GenerateAllDeviceInterfaces must run before the list is used. Each run releases every
 * interface from the previous run, so pointers taken from IOKit_Devices are valid only until the
 * next run.
 */
using System.Runtime.InteropServices;

namespace Zalmenia.MacOTA.Lib.Helper;

public class IOKitMonitorDeviceData
{
    /// <summary>
    /// Owned by IOKitHelper and released when the list is regenerated, so it must not be used
    /// afterwards.
    /// </summary>
    public IntPtr ppDeviceInstance;
    public ushort vid;
    public ushort pid;
    public ushort version;

    public IOKitMonitorDeviceData() { }
}

public class IOKitHelper
{
    /// <summary>
    /// Returns the live list itself; IOKit_GenerateAllDeviceInterfaces clears and refills it.
    /// </summary>
    public static List<IOKitMonitorDeviceData> IOKit_Devices => _devices;

    #region Private variables

    /// <summary>
    /// Zero means no assertion is held.
    /// </summary>
    private static uint _preventSleepAssertionID = 0;

    /// <summary>
    /// Both CFStrings are built once, when the type is first used; encoding 0 is MacRoman for
    /// CFStringCreateWithCString.
    /// </summary>
    private static readonly IntPtr kIOPMAssertionTypeNoDisplaySleep = IOKitAPI.CFStringCreateWithCString(IntPtr.Zero, "NoDisplaySleepAssertion", 0);
    private static readonly IntPtr assertionName = IOKitAPI.CFStringCreateWithCString(IntPtr.Zero, "C# Prevent Sleep", 0);

    private static List<IOKitMonitorDeviceData> _devices = new List<IOKitMonitorDeviceData>();

    #endregion

    /// <summary>
    /// Resets Device-Interfaces back to a cleared state
    /// </summary>
    private static void IOKit_ResetDeviceInterfaces()
    {
        // Release all device instances for iteration start
        if (_devices == null)
        {
            _devices = new List<IOKitMonitorDeviceData>();
        }
        else
        {
            int count = _devices.Count();

            for (int i = 0; i < count; i++)
            {
                IntPtr ppDeviceInterface = _devices[i].ppDeviceInstance;
                // Release is taken from the device's own function table and drops the reference
                // that QueryInterface handed out.
                Marshal.GetDelegateForFunctionPointer<IOKitAPI.PII_Delegate_Release>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).Release)(ppDeviceInterface);
            }

            _devices.Clear();
        }
    }

    /// <summary>
    /// Lists every IOUSBDevice service and keeps one device interface per service, with its
    /// VID, PID and release number
    /// </summary>
    public static void IOKit_GenerateAllDeviceInterfaces()
    {
        // Releasing first means a failure below leaves the list empty rather than full of stale
        // pointers.
        IOKit_ResetDeviceInterfaces();

        IntPtr matching = IOKitAPI.IOServiceMatching(IOKitAPI.kIOUSBDeviceClassName);
        // A non-zero status means no iterator exists, so the method stops with the list empty.
        if (IOKitAPI.IOServiceGetMatchingServices(IntPtr.Zero, matching, out IntPtr iterator) != 0)
        {
            Logger.Debug("[IOKit] IOServiceGetMatchingServices Failed");
            return;
        }

        IntPtr service;
        while ((service = IOKitAPI.IOIteratorNext(iterator)) != IntPtr.Zero)
        {
            int err = IOKitAPI.IOCreatePlugInInterfaceForService(service, IOKitAPI.kIOUSBDeviceUserClientTypeID, IOKitAPI.kIOCFPlugInInterfaceID, out IntPtr ppPlugInInterface, out _);
            // The service object is released once the plug-in exists; the plug-in, and later the
            // device interface, hold their own references.
            IOKitAPI.IOObjectRelease(service);
            if (err != 0 || ppPlugInInterface == IntPtr.Zero)
            {
                Logger.Debug($"[IOKit] IOCreatePlugInInterfaceForService Error=0x{err:X}");
                continue;
            }

            // The plug-in only serves to reach the device interface, so it is released right after
            // QueryInterface, whether or not the query succeeded.
            var plugIn = Marshal.PtrToStructure<IOKitAPI.IOCFPlugInInterface>(Marshal.ReadIntPtr(ppPlugInInterface));
            var queryInterface = Marshal.GetDelegateForFunctionPointer<IOKitAPI.PII_Delegate_QueryInterface>(plugIn.QueryInterface);
            err = queryInterface(ppPlugInInterface, IOKitAPI.kIOUSBDeviceInterfaceID, out IntPtr ppDeviceInterface);
            Marshal.GetDelegateForFunctionPointer<IOKitAPI.PII_Delegate_Release>(plugIn.Release)(ppPlugInInterface);
            if (err != 0 || ppDeviceInterface == IntPtr.Zero)
            {
                Logger.Debug($"[IOKit] QueryInterface Error=0x{err:X}");
                continue;
            }

            // VID, PID and release number are read once here and are not refreshed until the list
            // is regenerated.
            _devices.Add(new IOKitMonitorDeviceData
            {
                ppDeviceInstance = ppDeviceInterface,
                vid = IOKit_GetVID(ppDeviceInterface),
                pid = IOKit_GetPID(ppDeviceInterface),
                version = IOKit_GetVersion(ppDeviceInterface)
            });
        }

        IOKitAPI.IOObjectRelease(iterator);
    }

    /// <summary>
    /// The status from ResetDevice is not returned to the caller.
    /// </summary>
    public static void IOKit_ResetDevice(IntPtr ppDeviceInterface)
    {
        IOKitAPI.DI_Delegate_Operate? operation;

        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_Operate>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).ResetDevice);

        operation(ppDeviceInterface);
    }

    /// <summary>
    /// Pair each successful open with IOKit_CloseDevice on the same pointer.
    /// </summary>
    public static bool IOKit_OpenDevice(IntPtr ppDeviceInterface)
    {
        /* Open the device interface */
        IOKitAPI.DI_Delegate_Operate? operation;
        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_Operate>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).USBDeviceOpen);
        int err = operation(ppDeviceInterface);
        if (err != 0)
        {
            Logger.Debug($"[IOKit] USBDeviceOpen Error=0x{err:X}");

            return false;
        }

        return true;
    }

    public static bool IOKit_CloseDevice(IntPtr ppDeviceInterface)
    {
        /* Close the device interface */
        IOKitAPI.DI_Delegate_Operate? operation;
        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_Operate>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).USBDeviceClose);
        int err = operation(ppDeviceInterface);
        if (err != 0)
        {
            Logger.Debug($"[IOKit] USBDeviceClose Error=0x{err:X}");

            return false;
        }

        return true;
    }

    /// <summary>
    /// Each of the three getters returns the out value without checking the call's status.
    /// </summary>
    private static ushort IOKit_GetVID(IntPtr ppDeviceInterface)
    {
        IOKitAPI.DI_Delegate_GetShortValue? operation;
        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_GetShortValue>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).GetDeviceVendor);
        operation(ppDeviceInterface, out ushort vid);

        return vid;
    }

    private static ushort IOKit_GetPID(IntPtr ppDeviceInterface)
    {
        IOKitAPI.DI_Delegate_GetShortValue? operation;
        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_GetShortValue>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).GetDeviceProduct);
        operation(ppDeviceInterface, out ushort pid);

        return pid;
    }

    private static ushort IOKit_GetVersion(IntPtr ppDeviceInterface)
    {
        IOKitAPI.DI_Delegate_GetShortValue? operation;
        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_GetShortValue>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).GetDeviceReleaseNumber);
        operation(ppDeviceInterface, out ushort version);

        return version;
    }

    /// <summary>
    /// Returns bDeviceProtocol only when the device class equals USBDeviceClass.Hub. Any other
    /// class gives 0, which a caller cannot tell apart from a hub reporting protocol 0.
    /// </summary>
    public static byte IOKit_GetHubProtocol(IntPtr ppDeviceInterface)
    {
        var deviceInterface = Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));

        IOKitAPI.DI_Delegate_GetByteValue? operation;
        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_GetByteValue>(deviceInterface.GetDeviceClass);
        operation(ppDeviceInterface, out byte deviceClass);

        if ((IOKitAPI.USBDeviceClass)Enum.ToObject(typeof(IOKitAPI.USBDeviceClass), deviceClass) == IOKitAPI.USBDeviceClass.Hub)
        {
            operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_GetByteValue>(deviceInterface.GetDeviceProtocol);
            operation(ppDeviceInterface, out byte protocol);

            return protocol;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 发送DDCCI数据
    /// </summary>
    /// <param name="bRequest">I2C写地址</param>
    /// <param name="usLength">数据长度</param>
    /// <param name="pData">数据</param>
    /// <returns>操作结果(= 0操作成功,!= 0发送失败)</returns>
    public static int IOKit_I2CWrite(IntPtr ppDeviceInterface, byte bRequest, ushort usLength, byte[] pData)
    {
        IOKitAPI.IOUSBDevRequest myRequest = new IOKitAPI.IOUSBDevRequest();
        IOKitAPI.DI_Delegate_Request? operation;

        // 0x40 is a host-to-device vendor request to the device. wValue and wIndex stay zero, so
        // only bRequest and the data vary.
        myRequest.bmRequestType = 0x40; //发送
        myRequest.bRequest = bRequest;
        myRequest.wValue = 0x00;
        myRequest.wIndex = 0x00;
        myRequest.wLength = usLength;
        // pData must hold at least usLength bytes, or Marshal.Copy throws before the request is
        // sent.
        myRequest.pData = Marshal.AllocHGlobal(usLength);
        Marshal.Copy(pData, 0, myRequest.pData, usLength);

        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_Request>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).DeviceRequest);
        int result = operation(ppDeviceInterface, ref myRequest);

        // The request is synchronous, so the buffer can be freed as soon as it returns, whatever
        // the result.
        Marshal.FreeHGlobal(myRequest.pData);

        return result;
    }

    /// <summary>
    /// 接收DDCCI数据
    /// </summary>
    /// <param name="bRequest">I2C写地址</param>
    /// <param name="SlaveAdr">I2C读地址</param>
    /// <param name="usLength">数据长度</param>
    /// <param name="pData">读取的数据</param>
    /// <returns>操作结果(= 0操作成功,!= 0发送失败)</returns>
    public static int IOKit_I2CRead(IntPtr ppDeviceInterface, byte bRequest, byte SlaveAdr, ushort usLength, ref byte[] pData)
    {
        IOKitAPI.IOUSBDevRequest myRequest = new IOKitAPI.IOUSBDevRequest();
        IOKitAPI.DI_Delegate_Request? operation;

        // 0xC0 is a device-to-host vendor request; unlike the write, wIndex carries SlaveAdr.
        myRequest.bmRequestType = 0xc0; //读取
        myRequest.bRequest = bRequest;
        myRequest.wValue = 0x00;
        myRequest.wIndex = SlaveAdr;
        myRequest.wLength = usLength;
        myRequest.pData = Marshal.AllocHGlobal(usLength);

        operation = Marshal.GetDelegateForFunctionPointer<IOKitAPI.DI_Delegate_Request>(Marshal.PtrToStructure<IOKitAPI.IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface)).DeviceRequest);
        int value = operation(ppDeviceInterface, ref myRequest);
        // usLength bytes are copied back whatever the status, and AllocHGlobal memory is not
        // cleared, so pData means something only when the return value is 0. pData must already
        // hold usLength bytes.
        Marshal.Copy(myRequest.pData, pData, 0, usLength);

        Marshal.FreeHGlobal(myRequest.pData);

        return value;
    }
    
    /// <summary>
    /// Prevents or allow system to sleep
    /// </summary>
    /// <param name="prevent">true to prevent sleep, false to allow sleep</param>
    public static void IOKit_PreventSleep(bool prevent)
    {
        // Creating while an assertion is held, or releasing when none is, does nothing, so calls
        // need not be balanced. A failed create resets the ID to 0 so that a later call can try
        // again.
        if (prevent)
        {
            if (_preventSleepAssertionID == 0)
            {
                uint result = IOKitAPI.IOPMAssertionCreateWithName(
                    kIOPMAssertionTypeNoDisplaySleep,
                    IOKitAPI.kIOPMAssertionLevelOn,
                    assertionName,
                    out _preventSleepAssertionID);

                if (result != 0)
                {
                    _preventSleepAssertionID = 0;
                    Logger.Debug($"Assertion Create Failed: {result}");
                }
            }
        }
        else
        {
            if (_preventSleepAssertionID != 0)
            {
                IOKitAPI.IOPMAssertionRelease(_preventSleepAssertionID);
                _preventSleepAssertionID = 0;
            }
        }
    }
}
