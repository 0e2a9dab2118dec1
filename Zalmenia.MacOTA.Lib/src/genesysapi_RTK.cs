/*
 * Declares the entry points of a native dylib loaded from a relative path, plus the structs and
 * enums passed across that boundary. OpenDevice selects a device by type and location ID.
 * CloseDevice and the update, GPIO and I2C functions take no device handle, so they act on
 * whatever the library holds open. Firmware updates return a uint status and take their progress
 * callback and context as raw pointers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Zalmenia.MacOTA.Lib
{
    public static class RTKAPI
    {
        /// <summary>
        /// Values start at 1, so a zero-initialised int matches no member.
        /// </summary>
        public enum DEV_TYPE
        {
            HID = 1,
            USB2 = 2,
            USB3 = 3,
        };

        /// <summary>
        /// Resolved by the runtime's native library loading on the first call to any import; a
        /// missing file surfaces then as DllNotFoundException.
        /// </summary>
        private const string DllPath = "lib/libiUSB2I2C.dylib";

        [DllImport(DllPath)]
        public static extern bool SetLogPath(string path, byte level);

        /// <summary>
        /// Without MarshalAs, each bool return is marshalled as a four-byte native BOOL, with
        /// nonzero meaning true.
        /// </summary>
        [DllImport(DllPath)]
        public static extern bool Init();
        [DllImport(DllPath)]
        public static extern void Deinit();
        /// <summary>
        /// The arrays are nullable, so callers may pass null for lists they do not need; int and
        /// uint arrays are pinned, so native code can fill them in place.
        /// </summary>
        [DllImport(DllPath)]
        public static extern int ListAvailableDevices(int[]?deviceTypeList, uint[]?locationIDList, uint[]?pidList, uint[]?vidList);

        [DllImport(DllPath)]
        public static extern bool VendorCmdEnable(short wValue);
        [DllImport(DllPath)]
        public static extern bool OpenDevice(int DeviceType, uint dwLocationID);
        [DllImport(DllPath)]
        public static extern bool CloseDevice();
        /// <summary>
        /// A managed delegate turned into this pointer must stay referenced until the call returns,
        /// or the garbage collector may reclaim it mid-update.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint UpdateHubFw(byte[] pData, uint dwLen, IntPtr pfnProgressCB, IntPtr pContext);
        [DllImport(DllPath)]
        public static extern uint UpdatePDFw(byte[] pData, uint dwLen, byte uSlaveAddr, IntPtr pfnProgressCB, IntPtr pContext);
        [DllImport(DllPath)]
        public static extern uint UpdateBBPDFw(byte[] pData, uint dwLen, IntPtr pfnProgressCB, IntPtr pContext);
        [DllImport(DllPath)]
        public static extern uint UpdateScalarFw(byte[] pData, uint dwLen, uint dwWPAddr, uint dwPPAddr, bool bUserCode, short wStartBank, short wBankNum, IntPtr pfnProgressCB, IntPtr pContext);
        [DllImport(DllPath)]
        public static extern uint UpdateScalarFwWithTag(byte[] pData, uint dwLen, uint dwWPAddr, uint dwPPAddr, bool bUserCode, short wStartBank,short wBankNum, short wTag, IntPtr pfnProgressCB, IntPtr pContext);

        [DllImport(DllPath)]
        public static extern bool GetLocationID(ref uint locationID);
        [DllImport(DllPath)]
        public static extern bool IsBillboard();
        [DllImport(DllPath)]

        public static extern bool SetHIDGPIO(byte uGPIOnum, bool bHigh);
        [DllImport(DllPath)]
        public static extern bool HubChangeMCUClk(byte clk);

        /// <summary>
        /// [In][Out] makes the filled buffer visible to the caller; byBufLength is a byte, so one
        /// call moves at most 255 bytes.
        /// </summary>
        [DllImport(DllPath)]
        public static extern bool ReadHIDI2C(uint dwRegAddr, byte byRegAddrLen, [Out][In] byte[] pBuf, byte byBufLength, byte bySlaveAddr, byte bySpeed);

        [DllImport(DllPath)]
        public static extern bool WriteHIDI2C(uint dwRegAddr, byte byRegAddrLen, byte[] pBuf, byte byBufLength, byte bySlaveAddr, byte bySpeed);
    }



    /// <summary>
    /// Sequential layout mirrors the native struct, so the field order here must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct GlFwVersion
    {
        public GlFw fw;
        public uint uVersion;
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct GlFw
    {
        public GL_FW_TYPE eType;
        public int iIdx;
    };

    /// <summary>
    /// Members are numbered implicitly from 0, so ERROR_CODE_OK is 0, the value the scaler code
    /// compares SendControlPipe results against. ERROR_CODE_COUNT equals the number of members
    /// before it.
    /// </summary>
    public enum ERROR_CODE
    {
        ERROR_CODE_OK,
        ERROR_CODE_SDK_NOT_INIT,
        ERROR_CODE_FUNCTION_FAILED,
        ERROR_CODE_INVALID_PARAMETER,
        ERROR_CODE_FILE_NOT_EXIST,
        ERROR_CODE_INVALID_DEVICE,
        ERROR_CODE_COUNT
    };

    /// <summary>
    /// GL_FW_TYPE_END equals the count of the members before it, 8.
    /// </summary>
    public enum GL_FW_TYPE
    {
        GL_FW_TYPE_HUB = 0,
        GL_FW_TYPE_INT_PD,
        GL_FW_TYPE_EXT_PD,
        GL_FW_TYPE_HOST_BRIDGE,
        GL_FW_TYPE_RESERVED_1,
        GL_FW_TYPE_RESERVED_2,
        GL_FW_TYPE_SCALER,
        GL_FW_TYPE_MCU,
        GL_FW_TYPE_END
    };

    /// <summary>
    /// Every field falls on its natural alignment, so the struct is 18 bytes with no padding,
    /// matching the USB device descriptor layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct USBDeviceDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;
        public ushort bcdUSB;
        public byte bDeviceClass;
        public byte bDeviceSubClass;
        public byte bDeviceProtocol;
        public byte bMaxPacketSize0;
        public ushort idVendor;
        public ushort idProduct;
        public ushort bcdDevice;
        public byte iManufacturer;
        public byte iProduct;
        public byte iSerialNumber;
        public byte bNumConfigurations;
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct UsbDeviceInfo
    {
        public USBDeviceDescriptor DeviceDesc;
        /// <summary>
        /// These are native string pointers and need Marshal.PtrToStringAnsi or similar to read.
        /// </summary>
        public IntPtr szManufacturer;
        public IntPtr szProduct;
        public IntPtr szSerialNumber;
        public ulong uLocationPort;
        public UIntPtr pEntityObj;
    };

    /// <summary>
    /// Vendor Device Request
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct UsbSetupPacket
    {
        /// <summary>
        /// The USB setup packet is 8 bytes; bit 7 of bmRequest sets the direction, so 0xC0 reads
        /// from the device and 0x40 writes to it.
        /// </summary>
        public byte bmRequest;
        public byte bRequest;
        public ushort wValue;
        public ushort wIndex;
        public ushort wLength;
    };
}
