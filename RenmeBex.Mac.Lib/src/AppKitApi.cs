/*
 * Declares P/Invoke bindings into one native macOS dylib, grouped into system idle and standby,
 * running apps and icons, display HDR, resolution, rotation and mirroring, and clipboard, alias
 * and app-path helpers. Every entry point uses the C calling convention and is bound lazily, so a
 * missing library or symbol surfaces only when that method is first called. Strings cross as raw
 * IntPtr values in both directions, so callers marshal text to and from unmanaged memory
 * themselves. The nested structs mirror the native value types that the Resolution calls pass by
 * value.
 */
using System;
using System.Runtime.InteropServices;
namespace RenmeBex.Mac.Lib
{
    public class AppKitApi
    {
        /// <summary>
        /// Relative path shared by every import; if the dylib can't be found where the runtime
        /// probes for it, the first call into any of these methods throws DllNotFoundException
        /// rather than failing at startup.
        /// </summary>
        private const string DllPath = "lib/kit/libZalmeniaAppKit.dylib";
        //  System
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetSystemHoldTime")]
        public static extern int GetSystemHoldTime();

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Standby")]
        public static extern void Standby();
        //  App
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetActiveApp")]
        public static extern IntPtr GetActiveApp();

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetRunningAppsList")]
        public static extern IntPtr GetRunningAppsList();

        /// <summary>
        /// MarshalAs I1 reads the native return as a single byte; without it the default bool
        /// marshaling expects a four-byte value and could pick up stray bits above the low byte.
        /// Both path arguments are unmanaged string pointers the caller prepares.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SaveAppIconById")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SaveAppIconById(IntPtr bundleId, IntPtr savePath);

        //  Display
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetMainDisplayID")]
        public static extern int GetMainDisplayID();
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDisplayHDREnabled")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetDisplayHDREnabled(uint displayID);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetDisplayHDREnabled")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetDisplayHDREnabled(uint displayID, bool enabled);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsDisplayHDRSupported")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsDisplayHDRSupported(uint displayID);

        /// <summary>
        /// Returns the Resolution struct by value, so its managed field layout has to match the
        /// native one exactly.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDisplayCurResolutionNew")]
        [return: MarshalAs(UnmanagedType.Struct)]
        public static extern Resolution GetDisplayCurResolutionNew(uint displayID);

        /// <summary>
        /// The returned pointer carries no length of its own; the element count arrives through the
        /// out parameter and is the only bound for reading the returned block.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDisplayAllResolutionsNew")]
        public static extern IntPtr GetDisplayAllResolutionsNew(uint displayID, out int count);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetDisplayResolutionNew")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetDisplayResolutionNew(uint displayID, Resolution resolution);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDisplayResolution")]
        [return: MarshalAs(UnmanagedType.Struct)]
        public static extern Resolution GetDisplayResolution(uint displayID);

        /// <summary>
        /// These four calls share one opaque handle: it comes from GetAllDisplayModes, is queried
        /// with GetModesCount and then GetDisplayResolutionFromMode for indexes 0 to count minus
        /// one, and is handed to ReleaseModes, after which it must not be used again.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetAllDisplayModes")]
        public static extern IntPtr GetAllDisplayModes(uint displayID);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetModesCount")]
        public static extern int GetModesCount(IntPtr modes);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDisplayResolutionFromMode")]
        [return: MarshalAs(UnmanagedType.Struct)]
        public static extern Resolution GetDisplayResolutionFromMode(IntPtr modes, int index);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReleaseModes")]
        public static extern void ReleaseModes(IntPtr modes);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetDisplayResolution")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetDisplayResolution(uint displayID, Resolution resolution);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDisplayRotation")]
        public static extern int GetDisplayRotation(uint displayID);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetDisplayRotation")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetDisplayRotation(uint displayID, int degree);

        /// <summary>
        /// SetLastError makes the runtime capture the native error code right after the call,
        /// readable through Marshal.GetLastWin32Error; for imports without it that value is not
        /// captured.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetDisplayMirrorOfDisplay", SetLastError = true)]
        public static extern void SetDisplayMirrorOfDisplay(uint displayID, uint sourceDisplayID);


        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetDisplayModeType")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetDisplayModeType(int type);




        //  Other
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetScreenRects", SetLastError = true)]
        public static extern int GetScreenRects(ref IntPtr rects);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetClipboardFiles", SetLastError = true)]
        public static extern IntPtr GetClipboardFiles();

        /// <summary>
        /// Takes a pointer to a caller-built block of entries plus its count; nothing in the
        /// signature ties the two together, so the count must match what the pointer holds.
        /// </summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetClipboardFiles", SetLastError = true)]
        public static extern void SetClipboardFiles(IntPtr files, int count);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetClipboardText", SetLastError = true)]
        public static extern IntPtr GetClipboardText();

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetClipboardText", SetLastError = true)]
        public static extern void SetClipboardText(IntPtr text);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ClearClipboard", SetLastError = true)]
        public static extern void ClearClipboard();



        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetAliasType", SetLastError = true)]
        public static extern int GetAliasType(IntPtr path);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetAliasOrigin", SetLastError = true)]
        public static extern IntPtr GetAliasOrigin(IntPtr aliasPath, int type);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateAlias", SetLastError = true)]
        public static extern bool CreateAlias(IntPtr dirPath, IntPtr aliasName, IntPtr targetPath, int type);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeCString", SetLastError = true)]
        public static extern void FreeCString(IntPtr ptr);

        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FixApp", SetLastError = true)]
        public static extern void FixApp(IntPtr path);




        /// <summary>
        /// C# structs default to sequential layout, so these fields sit in declaration order with
        /// natural alignment; reordering them or changing double to float would shift every offset
        /// the native side reads.
        /// </summary>
        public struct CGPoint
        {
            public double x;
            public double y;
        }

        public struct CGSize
        {
            public double width;
            public double height;
        }

        /// <summary>
        /// Sixteen bytes of origin followed by sixteen of size, 32 in all, with no padding because
        /// every field is a double.
        /// </summary>
        public struct NSRect
        {
            public CGPoint origin;
            public CGSize size;
        }

        /// <summary>
        /// With natural alignment, size takes 16 bytes, refreshRate sits at offset 16 and density
        /// at offset 24, and four padding bytes round the struct up to 32 so it stays 8-byte
        /// aligned. The by-value returns and the SetDisplayResolution arguments all depend on this
        /// layout.
        /// </summary>
        public struct Resolution
        {
            public CGSize size;
            public double refreshRate;
            public float density;
        }
    }
}
