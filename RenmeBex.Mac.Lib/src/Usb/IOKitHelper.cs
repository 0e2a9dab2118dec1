/*
 * Enumerates HID devices through an IOHIDManager and drives USB devices through the IOKit USB
 * device interface. Both HID enumeration methods create a manager, match every device, copy the
 * device set and turn each device's registry properties into a HIDDevice. They retain each device
 * handle so the report methods can still use it after the set and the manager are released. The
 * USB helpers take a pointer to an interface pointer, copy its function table, wrap one slot as a
 * delegate and call it with that same pointer as the self argument.
 */
using System.Runtime.InteropServices;
using static RenmeBex.Mac.Lib.Usb.IOKitApi;

namespace RenmeBex.Mac.Lib.Usb
{
    /// <summary>
    /// UniqueKey writes vid, pid and version as four lowercase hex digits and locationId in
    /// decimal: vid 0x1234, pid 0x5678, version 0x0100 and locationId 20 give
    /// vid_1234&amp;pid_5678&amp;ver_0100&amp;locationId_20.
    /// </summary>
    public class UsbDevice
    {
        public IntPtr ppDeviceInstance;
        public ushort vid;
        public ushort pid;
        public int version;
        public uint locationId;

        public string UniqueKey => $"vid_{vid:x4}&pid_{pid:x4}&ver_{version:x4}&locationId_{locationId}";
    }

    /// <summary>
    /// Snapshot of one HID device's registry properties plus a retained device handle; the three
    /// string fields become empty strings when GetCFStringProperty returns null.
    /// </summary>
    public class HIDDevice
    {
        /// <summary>
        /// Retained for this entry during enumeration, so it stays valid after the copied device
        /// set is released.
        /// </summary>
        public IntPtr deviceSet;
        public int vid;
        public int pid;
        public int inputSize;
        public int outputSize;
        public int featureSize;
        public int usagePage;
        public int usage;
        public int interfaceNum;
        public string product;
        public string manufacturer;
        public string serial;
        public int version;
        public int locationId;

        /// <summary>
        /// Adds usagePage and usage to the USB-style key, so entries that share vid, pid, version
        /// and locationId but differ in usage page or usage still get distinct keys.
        /// </summary>
        public string UniqueKey => $"vid_{vid:x4}&pid_{pid:x4}&ver_{version:x4}&locationId_{locationId}&usagePage_{usagePage:x4}&usage_{usage:x4}";
    }
    public static class IOKitHelper
    {
        #region - Common -

        /// <summary>
        /// IOReturn value for success; the helpers below treat any other return code as failure.
        /// </summary>
        private const int kIOReturnSuccess = 0;
        #endregion

        #region - HID -  
        /// <summary>
        /// Returns an empty list when the manager or the device set cannot be obtained. It reads
        /// neither VersionNumber nor LocationID, so those fields stay 0 and every key contains
        /// ver_0000&amp;locationId_0, and the list keeps enumeration order.
        /// </summary>
        public static List<HIDDevice> GetHIDDevices()
        {
            // Create rule: the manager is owned here and released in the outer finally, on every
            // path after this check.
            var manager = IOKitApi.IOHIDManagerCreate(IntPtr.Zero, 0);
            if (manager == IntPtr.Zero)
                return new List<HIDDevice>();
            try
            {
                // A null matching dictionary matches all HID devices, so nothing is filtered out
                // here.
                IOKitApi.IOHIDManagerSetDeviceMatching(manager, IntPtr.Zero);

                // Copy rule: the returned set is owned here and released in the inner finally.
                var deviceSet = IOKitApi.IOHIDManagerCopyDevices(manager);
                if (deviceSet == IntPtr.Zero)
                    return new List<HIDDevice>();

                try
                {
                    var list = new List<HIDDevice>();

                    IOKitApi.Enumerate(deviceSet, device =>
                    {
                        // A throwing property read drops only this device, because the exception
                        // is logged and enumeration goes on with the next device.
                        try
                        {
                            var info = new HIDDevice
                            {
                                deviceSet = IOKitApi.CFRetain(device),
                                vid = IOKitApi.GetIntProperty(device, "VendorID"),
                                pid = IOKitApi.GetIntProperty(device, "ProductID"),
                                inputSize = IOKitApi.GetIntProperty(device, "MaxInputReportSize"),
                                outputSize = IOKitApi.GetIntProperty(device, "MaxOutputReportSize"),
                                featureSize = IOKitApi.GetIntProperty(device, "MaxFeatureReportSize"),
                                usagePage = IOKitApi.GetIntProperty(device, "PrimaryUsagePage"),
                                usage = IOKitApi.GetIntProperty(device, "PrimaryUsage"),
                                interfaceNum = IOKitApi.GetIntProperty(device, "HIDInterfaceID"),
                                product = IOKitApi.GetCFStringProperty(device, "Product") ?? "",
                                manufacturer = IOKitApi.GetCFStringProperty(device, "Manufacturer") ?? "",
                                serial = IOKitApi.GetCFStringProperty(device, "SerialNumber") ?? ""
                            };

                            list.Add(info);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    });

                    return list;
                }
                finally
                {
                    // Released before returning; each deviceSet field in the list holds its own
                    // retain on its device.
                    IOKitApi.CFRelease(deviceSet);
                }
            }
            finally
            {
                // Released last, after the device set that was copied from it.
                IOKitApi.CFRelease(manager);
            }
        }
        #endregion

        #region - USB -  

        /// <summary>
        /// 获取所有 USB 设备路径
        /// </summary>
        public static List<string> GetUsbDevicePaths()
        {
            var list = new List<string>();

            // The keys come from HID enumeration. Each key starts with vid_xxxx&pid_xxxx, so
            // sorting groups the entries by vendor and then by product.
            var hids = GetHIDDevices();
            var keys = hids.Select(x => x.UniqueKey).ToList();
            keys.Sort();
            return keys;
        }
        /// <summary>
        /// 重置设备
        /// </summary>
        public static void IOKit_ResetDevice(IntPtr ppDeviceInterface)
        {
            // ppDeviceInterface points to a pointer to the function table. The table is copied
            // into a managed struct, its ResetDevice slot is wrapped as a delegate, and the
            // original pointer goes back in as self; the return code is discarded.
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            DI_Delegate_Operate resetDevice = Marshal.GetDelegateForFunctionPointer<DI_Delegate_Operate>(diInterface.ResetDevice);
            resetDevice(ppDeviceInterface);
        }
        /// <summary>
        /// 打开设备
        /// </summary>
        public static bool IOKit_OpenDevice(IntPtr ppDeviceInterface)
        {
            // Same dispatch as IOKit_ResetDevice through the USBDeviceOpen slot; a nonzero
            // IOReturn is logged in hex and reported as false.
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            DI_Delegate_Operate operate = Marshal.GetDelegateForFunctionPointer<DI_Delegate_Operate>(diInterface.USBDeviceOpen);
            int ret = operate(ppDeviceInterface);
            if (ret != kIOReturnSuccess)
            {
                Logger.Debug($"[IOKit] USBDeviceOpen Error=0x{ret:X}");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 关闭设备
        /// </summary>
        public static bool IOKit_CloseDevice(IntPtr ppDeviceInterface)
        {
            // Mirrors IOKit_OpenDevice, using the USBDeviceClose slot.
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            DI_Delegate_Operate operate = Marshal.GetDelegateForFunctionPointer<DI_Delegate_Operate>(diInterface.USBDeviceClose);
            int ret = operate(ppDeviceInterface);
            if (ret != kIOReturnSuccess)
            {
                Logger.Debug($"[IOKit] USBDeviceClose Error=0x{ret:X}");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取 VID
        /// </summary>
        public static ushort IOKit_GetVID(IntPtr ppDeviceInterface)
        {
            ushort data;
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            // The vendor ID comes back through the out parameter, and the getter's own return
            // value is discarded.
            DI_Delegate_GetShortValue function = Marshal.GetDelegateForFunctionPointer<DI_Delegate_GetShortValue>(diInterface.GetDeviceVendor);
            function(ppDeviceInterface, out data);
            return data;
        }
        /// <summary>
        /// 获取 PID
        /// </summary>
        public static ushort IOKit_GetPID(IntPtr ppDeviceInterface)
        {
            ushort data;
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            DI_Delegate_GetShortValue function = Marshal.GetDelegateForFunctionPointer<DI_Delegate_GetShortValue>(diInterface.GetDeviceProduct);
            function(ppDeviceInterface, out data);
            return data;
        }

        /// <summary>
        /// 获取 LocationId
        /// </summary>
        public static uint IOKit_GetLocationId(IntPtr ppDeviceInterface)
        {
            uint data;
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            // The location ID is 32 bits wide, so this uses the uint getter delegate instead of
            // the ushort one that VID and PID use.
            DI_Delegate_GetUIntValue function = Marshal.GetDelegateForFunctionPointer<DI_Delegate_GetUIntValue>(diInterface.GetLocationID);
            function(ppDeviceInterface, out data);
            return data;
        }

        /// <summary>
        /// 获取设备版本号
        /// </summary>
        public static ushort IOKit_GetVersion(IntPtr ppDeviceInterface)
        {
            ushort data;
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            // The release number is the device descriptor's BCD version, so 0x0100 reads as 1.00.
            DI_Delegate_GetShortValue function = Marshal.GetDelegateForFunctionPointer<DI_Delegate_GetShortValue>(diInterface.GetDeviceReleaseNumber);
            function(ppDeviceInterface, out data);
            return data;
        }
        /// <summary>
        /// 获取设备类
        /// </summary>
        public static USBDeviceClass IOKit_GetDeviceClass(IntPtr ppDeviceInterface)
        {
            byte data;
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            DI_Delegate_GetByteValue function = Marshal.GetDelegateForFunctionPointer<DI_Delegate_GetByteValue>(diInterface.GetDeviceClass);
            function(ppDeviceInterface, out data);
            // Enum.ToObject accepts any byte, so a class code with no matching USBDeviceClass
            // member comes back as an unnamed enum value instead of throwing.
            return (USBDeviceClass)Enum.ToObject(typeof(USBDeviceClass), data);
        }
        /// <summary>
        /// 写入
        /// </summary>
        public static int IOKit_I2CWrite(IntPtr ppDeviceInterface, byte bRequest, uint addr, ushort usLength, byte[] pData)
        {
            // The 32-bit addr is split across two 16-bit setup fields: addr 0x00120034 gives
            // wValue 0x0012 (upper half) and wIndex 0x0034 (lower half).
            IOUSBDevRequest devRequest = new IOUSBDevRequest
            {
                bmRequestType = (int)USBCMD.VendorWrite,
                bRequest = bRequest,
                wValue = (ushort)(addr >> 16), //高16位 
                wIndex = (ushort)(addr & 0xFFFF),//低16位
                wLength = usLength,
                pData = Marshal.AllocHGlobal(usLength),
                noDataTimeout = 1000,
                completionTimeout = 1000,
            };
            // pData must hold at least usLength bytes, or Marshal.Copy throws.
            Marshal.Copy(pData, 0, devRequest.pData, usLength);
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            DI_Delegate_Request request = Marshal.GetDelegateForFunctionPointer<DI_Delegate_Request>(diInterface.DeviceRequest);
            // The raw IOReturn goes back to the caller unchanged, and 0 means success.
            int ret = request(ppDeviceInterface, ref devRequest);
            // The buffer is freed only after the request call has returned and finished using it.
            Marshal.FreeHGlobal(devRequest.pData);
            return ret;
        }

        /// <summary>
        /// 读取
        /// </summary>
        public static int IOKit_I2CRead(IntPtr ppDeviceInterface, byte bRequest, uint addr, ushort usLength, ref byte[] pData)
        {
            // Same address split as IOKit_I2CWrite, but the request direction is VendorRead.
            IOUSBDevRequest devRequest = new IOUSBDevRequest
            {
                bmRequestType = (int)USBCMD.VendorRead,
                bRequest = bRequest,
                wValue = (ushort)(addr >> 16), //高16位 
                wIndex = (ushort)(addr & 0xFFFF),//低16位
                wLength = usLength,
                pData = Marshal.AllocHGlobal(usLength)
            };
            IOUSBDeviceInterface diInterface = Marshal.PtrToStructure<IOUSBDeviceInterface>(Marshal.ReadIntPtr(ppDeviceInterface));
            DI_Delegate_Request request = Marshal.GetDelegateForFunctionPointer<DI_Delegate_Request>(diInterface.DeviceRequest);
            int ret = request(ppDeviceInterface, ref devRequest);
            // The buffer is copied back whatever ret holds, and AllocHGlobal memory is not zeroed,
            // so callers should check ret before trusting pData. pData must also hold at least
            // usLength bytes.
            Marshal.Copy(devRequest.pData, pData, 0, usLength);
            Marshal.FreeHGlobal(devRequest.pData);
            return ret;
        }
        #endregion

        #region - 自定义方法 -  

        /// <summary>
        /// 获取 UUID 引用（CFUUID）
        /// </summary>
        public static IntPtr GetUuidRef(IOKitApi.CFUUIDBytes uuid)
        {
            // Get rule: a constant UUID from CFUUIDGetConstantUUIDWithBytes is not owned by the
            // caller and is not passed to CFRelease; the sixteen bytes go in order, Byte0 to
            // Byte15.
            return IOKitApi.CFUUIDGetConstantUUIDWithBytes(
                IntPtr.Zero,
                uuid.Byte0, uuid.Byte1, uuid.Byte2, uuid.Byte3, uuid.Byte4, uuid.Byte5, uuid.Byte6, uuid.Byte7,
                uuid.Byte8, uuid.Byte9, uuid.Byte10, uuid.Byte11, uuid.Byte12, uuid.Byte13, uuid.Byte14, uuid.Byte15
            );
        }
        #endregion


        #region - 鼠标按键与其他特殊操作 -  
        public static bool IOHIDDeviceSetReport(HIDDevice hIDDevice, HIDReportType type, byte reportID, byte[] report)
        {
            // Sends report.Length bytes through the handle retained in deviceSet, passing type and
            // reportID straight through.
            var retCode = IOKitApi.IOHIDDeviceSetReport(hIDDevice.deviceSet, type, reportID, report, report.Length);
            return retCode == kIOReturnSuccess;
        }

        public static bool IOHIDDeviceGetReport(HIDDevice hIDDevice, HIDReportType type, byte reportID, byte[] report, ref int reportLength)
        {
            // reportLength goes in as the buffer's capacity and comes back as the number of bytes
            // actually received.
            var retCode = IOKitApi.IOHIDDeviceGetReport(hIDDevice.deviceSet, type, reportID, report, ref reportLength);
            return retCode == kIOReturnSuccess;
        }

        /// <summary>
        /// Unlike GetHIDDevices, this also reads VersionNumber and LocationID and sorts the list.
        /// Its UniqueKey values therefore tell identical devices apart by USB location.
        /// </summary>
        public static List<HIDDevice> GetHidDevices()
        {
            var list = new List<HIDDevice>();

            // Create rule: the manager is owned here and released in the outer finally; a null
            // manager gives an empty list.
            var manager = IOKitApi.IOHIDManagerCreate(IntPtr.Zero, 0);
            if (manager == IntPtr.Zero)
                return list;

            try
            {
                IOKitApi.IOHIDManagerSetDeviceMatching(manager, IntPtr.Zero);

                // Copy rule: the set is owned here and released in the inner finally after
                // sorting.
                var deviceSet = IOKitApi.IOHIDManagerCopyDevices(manager);
                if (deviceSet == IntPtr.Zero)
                    return list;

                try
                {
                    IOKitApi.Enumerate(deviceSet, device =>
                    {
                        // Any exception while reading one device's properties is logged and skips
                        // only that device.
                        try
                        {
                            var info = new HIDDevice
                            {
                                deviceSet = IOKitApi.CFRetain(device),
                                vid = IOKitApi.GetIntProperty(device, "VendorID"),
                                pid = IOKitApi.GetIntProperty(device, "ProductID"),
                                inputSize = IOKitApi.GetIntProperty(device, "MaxInputReportSize"),
                                outputSize = IOKitApi.GetIntProperty(device, "MaxOutputReportSize"),
                                featureSize = IOKitApi.GetIntProperty(device, "MaxFeatureReportSize"),
                                usagePage = IOKitApi.GetIntProperty(device, "PrimaryUsagePage"),
                                usage = IOKitApi.GetIntProperty(device, "PrimaryUsage"),
                                interfaceNum = IOKitApi.GetIntProperty(device, "HIDInterfaceID"),
                                version = IOKitApi.GetIntProperty(device, "VersionNumber"),
                                locationId = IOKitApi.GetIntProperty(device, "LocationID"),

                                product = IOKitApi.GetCFStringProperty(device, "Product") ?? "",
                                manufacturer = IOKitApi.GetCFStringProperty(device, "Manufacturer") ?? "",
                                serial = IOKitApi.GetCFStringProperty(device, "SerialNumber") ?? ""
                            };

                            list.Add(info);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    });

                    // 按 UniqueKey（VID,PID 开头）排序
                    list.Sort((a, b) =>
                        a.UniqueKey.CompareTo(b.UniqueKey));

                    // Device handles in the returned list are retained per entry, so they outlive
                    // deviceSet, which the finally block below releases.
                    return list;
                }
                finally
                {
                    IOKitApi.CFRelease(deviceSet);
                }
            }
            finally
            {
                // The manager is released after the device set, and also on the early return when
                // no device set was copied.
                IOKitApi.CFRelease(manager);
            }
        }
        #endregion
    }
}
