/*
 * Binds macOS IOKit and CoreFoundation through P/Invoke and adds small helpers for USB and HID
 * access. For raw USB devices, a matching dictionary from IOServiceMatching drives
 * IOServiceGetMatchingServices and IOIteratorNext. Each service then yields a plug-in interface
 * through IOCreatePlugInInterfaceForService and the UUID constants. The native function tables are
 * laid out as structs whose entries are called through the Cdecl delegates, with request types
 * built from the USB bit constants. For HID, a manager is created, given matching and callbacks,
 * and scheduled on a run loop, and device properties are read through helpers that create a
 * CFString key, query and release it.
 */
using System;
using System.Runtime.InteropServices;

namespace RenmeBex.Mac.Lib.Usb;

public static class IOKitApi
{
    private const string IOKitPath = "/System/Library/Frameworks/IOKit.framework/IOKit";
    private const string CoreFoundationPath = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

    /// <summary>
    /// The three identifiers are kept as raw 16-byte values: they are turned into CFUUID references
    /// with CFUUIDGetConstantUUIDWithBytes for IOCreatePlugInInterfaceForService, or passed by
    /// value to QueryInterface.
    /// </summary>
    public static readonly CFUUIDBytes IoCfPluginInterfaceId = new(0xC2, 0x44, 0xE8, 0x58, 0x10, 0x9C, 0x11, 0xD4, 0x91, 0xD4, 0x00, 0x50, 0xE4, 0xC6, 0x42, 0x6F);
    public static readonly CFUUIDBytes IoUsbDeviceUserClientTypeId = new(0x9D, 0xC7, 0xB7, 0x80, 0x9E, 0xC0, 0x11, 0xD4, 0xA5, 0x4F, 0x00, 0x0A, 0x27, 0x05, 0x28, 0x61);
    public static readonly CFUUIDBytes IOUSBDeviceInterfaceID = new(0x5C, 0x81, 0x87, 0xD0, 0x9E, 0xF3, 0x11, 0xD4, 0x8B, 0x45, 0x00, 0x0A, 0x27, 0x05, 0x28, 0x61);

    /// <summary>
    /// The returned UUID is a constant instance owned by CoreFoundation, so it is never passed to
    /// CFRelease.
    /// </summary>
    [DllImport(CoreFoundationPath)]
    public static extern IntPtr CFUUIDGetConstantUUIDWithBytes(
        IntPtr alloc,
        byte byte0, byte byte1,
        byte byte2, byte byte3,
        byte byte4, byte byte5,
        byte byte6, byte byte7, byte byte8,
        byte byte9, byte byte10, byte byte11,
        byte byte12, byte byte13, byte byte14, byte byte15
    );

    [DllImport(CoreFoundationPath)]
    public static extern CFUUIDBytes CFUUIDGetUUIDBytes(IntPtr uuid);

    /// <summary>
    /// The returned dictionary is the matching argument for IOServiceGetMatchingServices, which
    /// consumes one reference to it, so it is not released again afterwards.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern IntPtr IOServiceMatching(string name);

    /// <summary>
    /// Returns a kern_return_t where 0 is success; existing is an iterator that must be freed with
    /// IOObjectRelease when the walk ends.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern int IOServiceGetMatchingServices(IntPtr masterPort, IntPtr matching, out IntPtr existing);

    /// <summary>
    /// Yields the next service, or zero once the iterator is exhausted; each non-zero service needs
    /// its own IOObjectRelease.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern IntPtr IOIteratorNext(IntPtr iterator);

    /// <summary>
    /// plugInType and interfaceType are CFUUID references, not byte structs; theInterface receives
    /// a pointer to a pointer to an IOCFPlugInInterface table.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern int IOCreatePlugInInterfaceForService(
        IntPtr service,
        IntPtr plugInType,
        IntPtr interfaceType,
        out IntPtr theInterface,
        out IntPtr theScore
    );

    [DllImport(IOKitPath)]
    public static extern void IOObjectRelease(IntPtr ptr);

    // Power management
    public const ushort kIOPMAssertionLevelOn = 255;

    /// <summary>
    /// type and name are CFString references, for example from CFStringCreate; the id written here
    /// is the handle later given to IOPMAssertionRelease, and the return value is an IOReturn where
    /// 0 means success.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern uint IOPMAssertionCreateWithName(IntPtr type, uint level, IntPtr name, out uint id);

    [DllImport(IOKitPath)]
    public static extern void IOPMAssertionRelease(uint assertionID);

    [DllImport(IOKitPath)]
    public static extern IntPtr CFStringCreateWithCString(IntPtr alloc, string str, int encoding);

    /// <summary>
    /// The enum value is cast to uint and passed as the encoding argument by the string helpers
    /// below.
    /// </summary>
    public enum CFStringEncoding : uint
    {
        kCFStringEncodingUTF8 = 0x08000100u,
    }

    [DllImport(IOKitPath)]
    public static extern IntPtr IOHIDManagerCreate(IntPtr allocator, int options);

    [DllImport(IOKitPath)]
    public static extern int IOHIDManagerOpen(IntPtr manager, int options);

    [DllImport(IOKitPath)]
    public static extern void IOHIDManagerSetDeviceMatching(IntPtr manager, IntPtr matchingDict);

    /// <summary>
    /// Follows the Copy rule: the caller owns the returned set, can walk it with Enumerate and must
    /// CFRelease it.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern IntPtr IOHIDManagerCopyDevices(IntPtr manager);

    /// <summary>
    /// Device matching and removal callback. The delegate must stay referenced from managed code
    /// while registered.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void IOHIDDeviceCallback(IntPtr context, int result, IntPtr sender, IntPtr device);

    [DllImport(IOKitPath)]
    public static extern void IOHIDManagerRegisterDeviceMatchingCallback(IntPtr manager, IOHIDDeviceCallback callback, IntPtr context);

    [DllImport(IOKitPath)]
    public static extern void IOHIDManagerRegisterDeviceRemovalCallback(IntPtr manager, IOHIDDeviceCallback callback, IntPtr context);

    /// <summary>
    /// Input value callback: sender is the device, value is borrowed for the call. The delegate must
    /// stay referenced from managed code while registered.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void IOHIDValueCallback(IntPtr context, int result, IntPtr sender, IntPtr value);

    /// <summary>
    /// value is only valid during the callback, so element, usage and integer value must be read
    /// inside it.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern void IOHIDManagerRegisterInputValueCallback(IntPtr manager, IOHIDValueCallback callback, IntPtr context);

    [DllImport(IOKitPath)]
    public static extern IntPtr IOHIDValueGetElement(IntPtr value);

    [DllImport(IOKitPath)]
    public static extern nint IOHIDValueGetIntegerValue(IntPtr value);

    [DllImport(IOKitPath)]
    public static extern uint IOHIDElementGetUsagePage(IntPtr element);

    [DllImport(IOKitPath)]
    public static extern uint IOHIDElementGetUsage(IntPtr element);

    [DllImport(IOKitPath)]
    public static extern IntPtr IOHIDElementGetDevice(IntPtr element);

    /// <summary>
    /// Callbacks registered on the manager fire only on this run loop and only while it runs,
    /// through CFRunLoopRun or CFRunLoopRunInMode.
    /// </summary>
    [DllImport(IOKitPath)]
    public static extern void IOHIDManagerScheduleWithRunLoop(IntPtr manager, IntPtr runLoop, IntPtr runLoopMode);

    /// <summary>
    /// Passed as the int options of IOHIDDeviceOpen and IOHIDDeviceClose; SeizeDevice asks for
    /// exclusive access.
    /// </summary>
    [Flags]
    public enum HIDDeviceOptions
    {
        None = 0,
        SeizeDevice = 1,
    }

    [DllImport(IOKitPath)]
    public static extern int IOHIDDeviceOpen(IntPtr device, int options);

    [DllImport(IOKitPath)]
    public static extern int IOHIDDeviceClose(IntPtr device, int options);

    /// <summary>
    /// The implicit values 0, 1 and 2 are what cross into native code, so the members must not be
    /// reordered.
    /// </summary>
    public enum HIDReportType
    {
        Input,
        Output,
        Feature,
    }

    [DllImport(IOKitPath)]
    public static extern int IOHIDDeviceSetReport(IntPtr device, HIDReportType reportType, byte reportID, byte[] report, int reportLength);

    /// <summary>
    /// Adapts the native length, a pointer-sized in/out count, to int: the caller passes the buffer
    /// capacity and gets back the number of bytes written. Example: reportLength 64 goes in as nint
    /// 64; if the device returns 8 bytes, reportLength becomes 8.
    /// </summary>
    public static int IOHIDDeviceGetReport(IntPtr device, HIDReportType reportType, byte reportID, byte[] report, ref int reportLength)
    {
        nint length = reportLength;
        var result = IOHIDDeviceGetReportNative(device, reportType, reportID, report, ref length);
        reportLength = (int)length;
        return result;
    }

    [DllImport(IOKitPath, EntryPoint = "IOHIDDeviceGetReport")]
    private static extern int IOHIDDeviceGetReportNative(IntPtr device, HIDReportType reportType, byte reportID, byte[] report, ref nint reportLength);

    [DllImport(CoreFoundationPath)]
    public static extern bool CFNumberGetValue(IntPtr number, int type, out int value);

    [DllImport(CoreFoundationPath)]
    public static extern int CFSetGetCount(IntPtr set);

    [DllImport(CoreFoundationPath)]
    public static extern void CFSetGetValues(IntPtr theSet, IntPtr[] values);

    /// <summary>
    /// Copies the set into an array sized by CFSetGetCount and invokes action once per element; an
    /// empty set gives an empty array and no calls. The pointers are not retained, so they stay
    /// valid only while the set lives.
    /// </summary>
    public static void Enumerate(IntPtr cfSet, Action<IntPtr> action)
    {
        var values = new IntPtr[CFSetGetCount(cfSet)];
        CFSetGetValues(cfSet, values);

        foreach (var value in values)
        {
            action.Invoke(value);
        }
    }

    [DllImport(CoreFoundationPath)]
    public static extern IntPtr CFStringCreateWithCString(IntPtr alloc, string cStr, uint encoding);

    [DllImport(CoreFoundationPath)]
    public static extern void CFRelease(IntPtr cf);

    [DllImport(CoreFoundationPath)]
    public static extern IntPtr CFRetain(IntPtr cf);

    [DllImport(CoreFoundationPath)]
    public static extern void CFRunLoopRun();

    /// <summary>
    /// Returns -1 when the number pointer is zero or when CFNumberGetValue reports failure for type
    /// code 9 read into a 32-bit int, so -1 covers every failure case.
    /// </summary>
    public static int GetCFNumberInt(IntPtr cfNumber)
    {
        if (cfNumber == IntPtr.Zero)
        {
            return -1;
        }

        return CFNumberGetValue(
            cfNumber,
            9,
            out int value
        ) == false
            ? -1
            : value;
    }

    [DllImport(IOKitPath)]
    public static extern IntPtr IOHIDDeviceGetProperty(IntPtr device, IntPtr key);

    [DllImport(CoreFoundationPath)]
    public static extern bool CFStringGetCString(IntPtr theString, byte[] buffer, int bufferSize, uint encoding);

    /// <summary>
    /// The key is created, used for one lookup and released; the property itself follows the Get
    /// rule and is not released. -1 stands for a failed key, a missing property or a failed
    /// conversion.
    /// </summary>
    public static int GetIntProperty(IntPtr device, string key)
    {
        var cfKey = CFStringCreateWithCString(IntPtr.Zero, key, (uint)CFStringEncoding.kCFStringEncodingUTF8);

        if (cfKey == IntPtr.Zero)
        {
            return -1;
        }

        // The number is read before the key is released; the property value belongs to the device,
        // so it stays usable after CFRelease(cfKey).
        var cfNumber = IOHIDDeviceGetProperty(device, cfKey);
        var result = GetCFNumberInt(cfNumber);
        CFRelease(cfKey);

        return result;
    }

    /// <summary>
    /// Returns null if the key can't be made, the property is absent, or it isn't a string.
    /// </summary>
    public static string GetCFStringProperty(IntPtr device, string key)
    {
        var cfKey = CFStringCreate(key);

        if (cfKey == IntPtr.Zero)
        {
            return null;
        }

        var cfString = IOHIDDeviceGetProperty(device, cfKey);
        // Releasing the key here is enough, since cfString is owned by the device, not by the key.
        CFRelease(cfKey);

        // The type check keeps a numeric or other non-string property from being read as a
        // CFString.
        if (cfString == IntPtr.Zero || CFGetTypeID(cfString) != CFStringGetTypeID())
        {
            return null;
        }

        // CFStringGetCString returns false when the text plus its NUL terminator does not fit in
        // 1024 bytes, which yields null. On success, IndexOf finds that terminator: a value of
        // "Keyboard" puts the NUL at index 8, so 8 bytes are decoded.
        var buffer = new byte[1024];
        return CFStringGetCString(cfString, buffer, buffer.Length, (uint)CFStringEncoding.kCFStringEncodingUTF8)
            ? global::System.Text.Encoding.UTF8.GetString(buffer, 0, Array.IndexOf(buffer, (byte)0))
            : null;
    }

    /// <summary>
    /// Follows the Create rule: the caller owns the returned string and must release it with
    /// CFRelease.
    /// </summary>
    public static nint CFStringCreate(string s) => CFStringCreateWithCString(IntPtr.Zero, s, (uint)CFStringEncoding.kCFStringEncodingUTF8);

    [DllImport(CoreFoundationPath)]
    public static extern uint CFGetTypeID(IntPtr cfType);

    [DllImport(CoreFoundationPath)]
    public static extern uint CFStringGetTypeID();

    /// <summary>
    /// Registered through IOHIDDeviceRegisterInputReportCallback; report points into the buffer
    /// given at registration and reportLength is the byte count received, carried as a
    /// pointer-sized value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void InputReportCallback(
        IntPtr context,
        IntPtr result,
        IntPtr sender,
        int type,
        uint reportID,
        IntPtr report,
        IntPtr reportLength
    );

    [DllImport(IOKitPath)]
    public static extern void IOHIDDeviceRegisterInputReportCallback(IntPtr device, byte[] report, IntPtr reportLength, InputReportCallback callback, IntPtr context);

    [DllImport(IOKitPath)]
    public static extern void IOHIDDeviceScheduleWithRunLoop(IntPtr device, IntPtr runLoop, IntPtr mode);

    [DllImport(IOKitPath)]
    public static extern IntPtr CFRunLoopGetCurrent();

    /// <summary>
    /// Runs the current thread's run loop for at most seconds; with returnAfterSourceHandled true
    /// it returns after one source, such as a HID callback, is handled.
    /// </summary>
    [DllImport(CoreFoundationPath)]
    public static extern int CFRunLoopRunInMode(IntPtr mode, double seconds, bool returnAfterSourceHandled);

    /// <summary>
    /// Sixteen bytes in sequential layout, matching the C CFUUIDBytes struct, so it can be returned
    /// by CFUUIDGetUUIDBytes and passed by value to QueryInterface.
    /// </summary>
    public readonly struct CFUUIDBytes
    {
        public readonly byte Byte0;
        public readonly byte Byte1;
        public readonly byte Byte2;
        public readonly byte Byte3;
        public readonly byte Byte4;
        public readonly byte Byte5;
        public readonly byte Byte6;
        public readonly byte Byte7;
        public readonly byte Byte8;
        public readonly byte Byte9;
        public readonly byte Byte10;
        public readonly byte Byte11;
        public readonly byte Byte12;
        public readonly byte Byte13;
        public readonly byte Byte14;
        public readonly byte Byte15;

        public CFUUIDBytes(
            byte byte0, byte byte1,
            byte byte2, byte byte3,
            byte byte4, byte byte5,
            byte byte6, byte byte7, byte byte8,
            byte byte9, byte byte10, byte byte11,
            byte byte12, byte byte13, byte byte14, byte byte15
        )
        {
            Byte0 = byte0;
            Byte1 = byte1;
            Byte2 = byte2;
            Byte3 = byte3;
            Byte4 = byte4;
            Byte5 = byte5;
            Byte6 = byte6;
            Byte7 = byte7;
            Byte8 = byte8;
            Byte9 = byte9;
            Byte10 = byte10;
            Byte11 = byte11;
            Byte12 = byte12;
            Byte13 = byte13;
            Byte14 = byte14;
            Byte15 = byte15;
        }
    }

    /// <summary>
    /// Each IntPtr is a function pointer at a fixed offset of the native table, so fields must keep
    /// this exact order; inserting or removing one shifts every later entry and calls the wrong
    /// function.
    /// </summary>
    public struct IOCFPlugInInterface
    {
        public IntPtr Reserved;

        public IntPtr QueryInterface;
        public IntPtr AddRef;
        public IntPtr Release;

        public ushort Version;
        public ushort Revision;

        public IntPtr Probe;
        public IntPtr Start;
        public IntPtr Stop;
    }

    /// The IOUSBDeviceInterface structure (matching IOUSBLib.h), used for interaction with complex devices
    public struct IOUSBDeviceInterface
    {
        /// <summary>
        /// Entries are read as function pointers and called through the DI delegates; their order
        /// must match the native table for the same reason as IOCFPlugInInterface.
        /// </summary>
        public IntPtr Reserved;
        public IntPtr QueryInterface;
        public IntPtr AddRef;
        public IntPtr Release;

        public IntPtr CreateDeviceAsyncEventSource;
        public IntPtr GetDeviceAsyncEventSource;
        public IntPtr CreateDeviceAsyncPort;
        public IntPtr GetDeviceAsyncPort;
        public IntPtr USBDeviceOpen;
        public IntPtr USBDeviceClose;
        public IntPtr GetDeviceClass;
        public IntPtr GetDeviceSubClass;
        public IntPtr GetDeviceProtocol;
        public IntPtr GetDeviceVendor;
        public IntPtr GetDeviceProduct;
        public IntPtr GetDeviceReleaseNumber;
        public IntPtr GetDeviceAddress;
        public IntPtr GetDeviceBusPowerAvailable;
        public IntPtr GetDeviceSpeed;
        public IntPtr GetNumberOfConfigurations;
        public IntPtr GetLocationID;
        public IntPtr GetConfigurationDescriptorPtr;
        public IntPtr GetConfiguration;
        public IntPtr SetConfiguration;
        public IntPtr GetBusFrameNumber;
        public IntPtr ResetDevice;
        public IntPtr DeviceRequest;
        public IntPtr DeviceRequestAsync;
        public IntPtr CreateInterfaceIterator;

        /// <summary>
        /// Later groups of entries extend the table; reading an entry beyond what the returned
        /// interface version provides reads past its table.
        /// </summary>
        public IntPtr USBDeviceOpenSeize;
        public IntPtr DeviceRequestTO;
        public IntPtr DeviceRequestAsyncTO;
        public IntPtr USBDeviceSuspend;
        public IntPtr USBDeviceAbortPipeZero;
        public IntPtr USBGetManufacturerStringIndex;
        public IntPtr USBGetProductStringIndex;
        public IntPtr USBGetSerialNumberStringIndex;
        public IntPtr USBDeviceReEnumerate;

        public IntPtr GetBusMicroFrameNumber;
        public IntPtr GetIOUSBLibVersion;
        public IntPtr GetBusFrameNumberWithTime;

        public IntPtr GetUSBDeviceInformation;
        public IntPtr RequestExtraPower;
        public IntPtr ReturnExtraPower;
        public IntPtr GetExtraPowerAllocated;
    }

    /// <summary>
    /// Field order and widths mirror the native request struct; pData points to a buffer of at
    /// least wLength bytes owned by the caller.
    /// </summary>
    public struct IOUSBDevRequest
    {
        public byte bmRequestType;
        public byte bRequest;
        public ushort wValue;
        public ushort wIndex;
        public ushort wLength;
        public IntPtr pData;
        /// <summary>
        /// Set by the call to the number of bytes actually transferred.
        /// </summary>
        public uint wLenDone;
        /// <summary>
        /// The two timeout fields are used only by the timeout variants of the request call.
        /// </summary>
        public uint noDataTimeout;
        public uint completionTimeout;
    }

    /// <summary>
    /// The first argument is the interface pointer itself, acting as the this pointer of the table;
    /// deviceInterface receives a pointer to the requested table, which needs its own Release.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int PII_Delegate_QueryInterface(IntPtr plugInInterface, CFUUIDBytes iid, out IntPtr deviceInterface);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int PII_Delegate_Release(IntPtr plugInInterface);

    public enum USBDeviceClass : byte
    {
        Composite = 0x00,
        Audio = 0x01,
        Communication = 0x02,
        HID = 0x03,
        Physical = 0x05,
        Image = 0x06,
        Printer = 0x07,
        MassStorage = 0x08,
        Hub = 0x09,
        CDC_Data = 0x0a,
        SmartCard = 0x0b,
        ContentSecurity = 0x0d,
        Video = 0x0e,
        PersonalHealthcare = 0x0f,
        Diagnostic = 0xdc,
        WirelessController = 0xe0,
        MisCellaneous = 0xef,
        ApplicationSpecific = 0xfe,
        VendorSpecific = 0xff
    }

    #region Delegates to functions in the DI

    /// <summary>
    /// Each DI delegate takes the device interface pointer first and returns an IOReturn where 0 is
    /// success; out values are valid only then.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int DI_Delegate_Operate(IntPtr ppDeviceInterface);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int DI_Delegate_GetShortValue(IntPtr ppDeviceInterface, out ushort value);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int DI_Delegate_GetByteValue(IntPtr ppDeviceInterface, out byte value);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int DI_Delegate_GetUIntValue(IntPtr device, out uint locationId);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int DI_Delegate_Request(IntPtr ppDeviceInterface, ref IOUSBDevRequest pRequest);

    #endregion

    /// <summary>
    /// bmRequestType bits: bit 7 is direction, bits 5 to 6 the request type, bits 0 to 4 the
    /// recipient, so the three groups are combined with OR.
    /// </summary>
    public const ushort USB_TYPE_STANDARD = 0x00;
    public const ushort USB_TYPE_CLASS = 0x01 << 5;
    public const ushort USB_TYPE_VENDOR = 0x02 << 5;
    public const ushort USB_TYPE_RESERVED = 0x03 << 5;

    public const ushort USB_RECIP_DEVICE = 0x00;
    public const ushort USB_RECIP_INTERFACE = 0x01;
    public const ushort USB_RECIP_ENDPOINT = 0x02;
    public const ushort USB_RECIP_OTHER = 0x03;

    /// <summary>
    /// Direction bit of bmRequestType: IN means device to host.
    /// </summary>
    public const ushort USB_ENDPOINT_IN = 0x80;
    public const ushort USB_ENDPOINT_OUT = 0x00;

    /// <summary>
    /// bmRequestType of the vendor requests sent to the device.
    /// </summary>
    public enum USBCMD : byte
    {
        /// <summary>
        /// Worked: VendorWrite is 0x00 | 0x40 | 0x00 = 0x40, and VendorRead is 0x80 | 0x40 | 0x00 =
        /// 0xC0.
        /// </summary>
        VendorWrite = USB_ENDPOINT_OUT | USB_TYPE_VENDOR | USB_RECIP_DEVICE,
        VendorRead = USB_ENDPOINT_IN | USB_TYPE_VENDOR | USB_RECIP_DEVICE,
    }

    /// <summary>
    /// Class name for IOServiceMatching when enumerating USB devices.
    /// </summary>
    public const string kIOUSBDeviceClassName = "IOUSBDevice";
}
