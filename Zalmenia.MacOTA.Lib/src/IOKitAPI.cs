/*
 * Declares the native entry points, struct layouts and delegate types that let managed code reach
 * USB devices through macOS IOKit and CoreFoundation. The pieces follow IOKit's plug-in pattern: a
 * class-name matching dictionary from IOServiceMatching goes to IOServiceGetMatchingServices,
 * IOIteratorNext yields each service, and IOCreatePlugInInterfaceForService returns a pointer to a
 * pointer to a function table read as IOCFPlugInInterface. Its QueryInterface entry, called
 * through a delegate with kIOUSBDeviceInterfaceID, yields a device interface whose table is read
 * as IOUSBDeviceInterface. The table slots are raw function pointers that must be turned into the
 * delegate types before calling.
 */
using System;
using System.Runtime.InteropServices;

namespace Zalmenia.MacOTA.Lib
{
    /// <summary>
    /// IOKit P/Invoke bindings and struct definitions for macOS USB device access.
    /// </summary>
    public static class IOKitAPI
    {
        private const string IOKitLib = "/System/Library/Frameworks/IOKit.framework/IOKit";
        private const string CoreFoundationLib = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

        #region Constants

        /// <summary>
        /// The type values sit in bits 5 and 6 of bmRequestType and are ORed with a recipient and a
        /// direction; for example a vendor request to the device that reads data is 0x40 | 0 | 0x80
        /// = 0xC0.
        /// </summary>
        public const ushort USB_TYPE_STANDARD = 0;
        public const ushort USB_TYPE_CLASS = 0x20;
        public const ushort USB_TYPE_VENDOR = 0x40;
        public const ushort USB_TYPE_RESERVED = 0x60;
        public const ushort USB_RECIP_DEVICE = 0;
        public const ushort USB_RECIP_INTERFACE = 1;
        public const ushort USB_RECIP_ENDPOINT = 2;
        public const ushort USB_RECIP_OTHER = 3;
        /// <summary>
        /// Bit 7 of bmRequestType sets the data direction: set means device to host, clear means
        /// host to device.
        /// </summary>
        public const ushort USB_ENDPOINT_IN = 0x80;
        public const ushort USB_ENDPOINT_OUT = 0x00;
        /// <summary>
        /// Level value meant for the level argument of IOPMAssertionCreateWithName.
        /// </summary>
        public const ushort kIOPMAssertionLevelOn = 255;
        /// <summary>
        /// Class name for IOServiceMatching when looking up USB device services.
        /// </summary>
        public const string kIOUSBDeviceClassName = "IOUSBDevice";

        #endregion

        #region CFUUIDBytes

        /// <summary>
        /// Sixteen separate byte fields give a 16-byte value struct, so it can be passed by value
        /// where native code takes a UUID in byte form, such as the QueryInterface delegate below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CFUUIDBytes
        {
            public byte byte0, byte1, byte2, byte3;
            public byte byte4, byte5, byte6, byte7;
            public byte byte8, byte9, byte10, byte11;
            public byte byte12, byte13, byte14, byte15;
        }

        #endregion

        #region CoreFoundation P/Invoke

        /// <summary>
        /// Returns a CoreFoundation UUID reference; the static UUID fields below call this while
        /// the type is initialised, so the first use of IOKitAPI loads CoreFoundation.
        /// </summary>
        [DllImport(CoreFoundationLib)]
        public static extern IntPtr CFUUIDGetConstantUUIDWithBytes(
            IntPtr allocator,
            byte byte0, byte byte1, byte byte2, byte byte3,
            byte byte4, byte byte5, byte byte6, byte byte7,
            byte byte8, byte byte9, byte byte10, byte byte11,
            byte byte12, byte byte13, byte byte14, byte byte15);

        [DllImport(CoreFoundationLib)]
        public static extern CFUUIDBytes CFUUIDGetUUIDBytes(IntPtr uuid);

        #endregion

        #region IOKit P/Invoke

        [DllImport(IOKitLib)]
        public static extern IntPtr IOServiceMatching(string name);

        [DllImport(IOKitLib)]
        public static extern int IOServiceGetMatchingServices(
            IntPtr masterPort, IntPtr matching, out IntPtr existing);

        /// <summary>
        /// Returns zero once the iterator is exhausted; each non-zero object it hands back is an
        /// IOKit reference for IOObjectRelease.
        /// </summary>
        [DllImport(IOKitLib)]
        public static extern IntPtr IOIteratorNext(IntPtr iterator);

        /// <summary>
        /// theInterface receives a pointer to a pointer to the plug-in function table, so reaching
        /// a function pointer takes two reads.
        /// </summary>
        [DllImport(IOKitLib)]
        public static extern int IOCreatePlugInInterfaceForService(
            IntPtr service, IntPtr plugInType, IntPtr interfaceType,
            out IntPtr theInterface, out IntPtr theScore);

        [DllImport(IOKitLib)]
        public static extern void IOObjectRelease(IntPtr ptr);

        /// <summary>
        /// name is a CFString reference, which is why CFStringCreateWithCString is bound here; the
        /// id written out is what IOPMAssertionRelease takes.
        /// </summary>
        [DllImport(IOKitLib)]
        public static extern uint IOPMAssertionCreateWithName(
            IntPtr type, uint level, IntPtr name, out uint id);

        [DllImport(IOKitLib)]
        public static extern void IOPMAssertionRelease(uint assertionID);

        [DllImport(IOKitLib)]
        public static extern IntPtr CFStringCreateWithCString(IntPtr alloc, string str, int encoding);

        #endregion

        #region IOUSBDeviceInterface Function Pointers (Delegates)

        /// <summary>
        /// Each delegate takes the interface pointer itself as its first argument, matching how the
        /// native table functions receive their object.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PII_Delegate_QueryInterface(IntPtr plugInInterface, CFUUIDBytes iid, out IntPtr deviceInterface);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PII_Delegate_Release(IntPtr plugInInterface);

        /// <summary>
        /// Shape for table functions that take only the interface pointer and return a status code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DI_Delegate_Operate(IntPtr ppDeviceInterface);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DI_Delegate_Request(IntPtr ppDeviceInterface, ref IOUSBDevRequest pRequest);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DI_Delegate_GetByteValue(IntPtr ppDeviceInterface, out byte value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DI_Delegate_GetShortValue(IntPtr ppDeviceInterface, out ushort value);

        #endregion

        #region Struct Definitions

        /// <summary>
        /// Sequential layout mirrors the native request block; pData must point to a buffer of at
        /// least wLength bytes that stays fixed in memory for the call, and wLenDone is filled with
        /// the count actually moved.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IOUSBDevRequest
        {
            public byte bmRequestType;
            public byte bRequest;
            public ushort wValue;
            public ushort wIndex;
            public ushort wLength;
            public IntPtr pData;
            public uint wLenDone;
        }

        [StructLayout(LayoutKind.Sequential)]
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

        /// <summary>
        /// Field order must match the native function table slot for slot; inserting, removing or
        /// reordering a field makes every later field read the wrong function pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IOUSBDeviceInterface
        {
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

        #endregion

        #region UUID Constants

        /// <summary>
        /// These fields are set by static initialisers, so the UUIDs are created once, on first use
        /// of the class.
        /// </summary>
        public static IntPtr kIOUSBDeviceUserClientTypeID =
            CFUUIDGetConstantUUIDWithBytes(IntPtr.Zero,
                0x9D, 0xC7, 0xB7, 0x80, 0x9E, 0xC0, 0x11, 0xD4,
                0xA5, 0x4F, 0x00, 0x0A, 0x27, 0x05, 0x28, 0x61);

        public static IntPtr kIOCFPlugInInterfaceID =
            CFUUIDGetConstantUUIDWithBytes(IntPtr.Zero,
                0xC2, 0x44, 0xE8, 0x58, 0x10, 0x9C, 0x11, 0xD4,
                0x91, 0xD4, 0x00, 0x50, 0xE4, 0xC6, 0x42, 0x6F);

        public static CFUUIDBytes kIOUSBDeviceInterfaceID =
            CFUUIDGetUUIDBytes(
                CFUUIDGetConstantUUIDWithBytes(IntPtr.Zero,
                    0x5C, 0x81, 0x87, 0xD0, 0x9E, 0xF3, 0x11, 0xD4,
                    0x8B, 0x45, 0x00, 0x0A, 0x27, 0x05, 0x28, 0x61));

        #endregion

        #region Enums

        /// <summary>
        /// Values follow the USB class codes for the device class byte, so a byte read through
        /// DI_Delegate_GetByteValue can be cast straight to this enum.
        /// </summary>
        public enum USBDeviceClass : byte
        {
            Composite = 0,
            Audio = 1,
            Communication = 2,
            HID = 3,
            Physical = 5,
            Image = 6,
            Printer = 7,
            MassStorage = 8,
            Hub = 9,
            CDC_Data = 10,
            SmartCard = 11,
            ContentSecurity = 13,
            Video = 14,
            PersonalHealthcare = 15,
            Diagnostic = 0xDC,
            WirelessController = 0xE0,
            MisCellaneous = 0xEF,
            ApplicationSpecific = 0xFE,
            VendorSpecific = 0xFF
        }

        #endregion
    }
}
