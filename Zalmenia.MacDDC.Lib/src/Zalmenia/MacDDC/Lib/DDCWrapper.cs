/*
 * Declares the P/Invoke entry points of a native DDC wrapper library and the CoreGraphics display
 * reconfiguration calls, plus the structs marshaled across them. DDCRead wraps the raw native
 * read: it checks the reply's length byte and shifts the payload to the start of the buffer, the
 * layout DDCOper's decoders rely on. Field order and types in these structs must match the native
 * side, because DDCOper steps through a native DisplayService array by managed struct size.
 */
using System.Runtime.InteropServices;


namespace Zalmenia.MacDDC.Lib;

public class DDCWrapper
{
    internal enum   LogType
    {
        LOG_INFO,
        LOG_ERROR,
        LOG_DEBUG
    }

    internal delegate void DisplayReconfigurationCallback(UInt32 display, UInt32 flags, nint userInfo);
    
    /// <summary>
    /// The native library calls this for log output, so the delegate must stay referenced for as
    /// long as it is registered.
    /// </summary>
    internal delegate void LogCallback(LogType type, string message);


    /// <summary>
    /// Sets the reply ceiling: DDCRead rejects any payload longer than 29 bytes, since 29 + 3 = 32.
    /// </summary>
    public const int WriteDataLength = 32;

    //Specify the processing method for macos
    private const string LibPath = @"lib/ddc/libDDCWrapper.dylib";

    [DllImport(LibPath, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void Init();
    [DllImport(LibPath, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint GetDisplayList(ref int count);
    [DllImport(LibPath, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint GetDisplayName(ref DisplayService service);
    [DllImport(LibPath, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int GetEDID(ref DisplayService service, byte[] bytes, int len);
    [DllImport(LibPath, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int DDCCommunicationWrite(ref DisplayService service, byte[] packet, int sendLength);
    [DllImport(LibPath, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int DDCCommunicationRead(ref DisplayService service, byte[] packet, int sendLength, byte[] reply, int replyLength);
    [DllImport(LibPath, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void RegisterLogCallback(LogCallback callback);



    [DllImport("/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics")]
    internal static extern nint CGDisplayRegisterReconfigurationCallback(DisplayReconfigurationCallback callback, nint userInfo);

    [DllImport("/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics")]
    internal static extern void CGDisplayRemoveReconfigurationCallback(DisplayReconfigurationCallback callback, nint userInfo);



    /// <summary>
    /// Returns false unless the native read returns 1 and the length byte minus 0x80 is at least 1
    /// and no more than both replyLength - 3 and 29. For example, reply[1] = 0x88 with replyLength
    /// 11 gives 8, so reply[2..9] moves to reply[0..7].
    /// </summary>
    internal static bool DDCRead(ref DisplayService service, byte[] packet, int sendLength, byte[] reply, int replyLength, out int dataLength)
    {
        dataLength = 0;
        if (DDCCommunicationRead(ref service, packet, sendLength, reply, replyLength) != 1)
        {
            return false;
        }
        else
        {
            dataLength = (reply[1] - 0x80);
            if (dataLength <= 0 || dataLength > (replyLength - 3))
            {
                return false;
            }

            if ((dataLength+3) > WriteDataLength)
            {
                return false;
            }
            // Array.Copy handles the overlap within one array correctly; bytes past dataLength
            // keep their old contents.
            Array.Copy(reply, 2, reply, 0, dataLength);

            return true;
        }
    }

    public struct Arm64Service
    {
        public UInt32 displayID;
        public nint service;
        public int serviceLocation;
        public byte discouraged;
        public byte dummy;
        public int matchScore;
        public UInt16 address;
    }
    /// <summary>
    /// Mirrors a native struct with the default sequential layout, with Arm64Service stored inline.
    /// </summary>
    public struct DisplayService
    {
        public UInt32 interService;
        public UInt32 displayID;
        public Arm64Service armService;
    }
    /// <summary>
    /// Each string is a fixed inline character buffer of its SizeConst, so text longer than
    /// SizeConst - 1 characters is cut when marshaled.
    /// </summary>
    public struct IOregService
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string edidUUID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string manufacturerID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string productName;

        public Int64 serialNumber;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string alphanumericSerialNumber;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string location;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string ioDisplayLocation;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string transportUpstream;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string transportDownstream;

        public nint service;
        public int serviceLocation;
        public UInt32 entry;
        public nint displayAttributes;
    }


}
