/*
 * P/Invoke bindings into the macOS CoreFoundation, ApplicationServices and CoreGraphics frameworks
 * for creating CF strings and numbers, reading, writing and syncing per-application preferences,
 * checking accessibility trust, and registering a display reconfiguration callback. Objects
 * returned by the Create and Copy functions are owned by the caller and must be freed with
 * CFRelease.
 */
using System.Runtime.InteropServices;

namespace RenmeBex.Mac.Lib.System
{
    public class SystemApi
    {
        private const string CoreFoundation = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
        private const string ApplicationServices = "/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices";
        private const string CoreGraphics = "/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics";

        internal const uint kCFStringEncodingUTF8 = 0x08000100;
        /// <summary>
        /// Type code given to both CFNumberCreate and CFNumberGetValue, so a number created from a
        /// double reads back as a double.
        /// </summary>
        internal const int kCFNumberDoubleType = 6;
        #region - 系统接口 -  
        [DllImport(CoreFoundation, EntryPoint = nameof(CFStringCreateWithCString))]
        internal static extern IntPtr CFStringCreateWithCString(IntPtr alloc, string str, uint encoding);

        [DllImport(ApplicationServices)]
        internal static extern bool AXIsProcessTrusted();
        #endregion
        #region - 设置亮度 -  
        [DllImport(CoreFoundation)]
        internal static extern IntPtr CFPreferencesCopyAppValue(IntPtr key, IntPtr applicationID);

        [DllImport(CoreFoundation)]
        internal static extern IntPtr CFNumberCreate(IntPtr alloc, int type, ref double value);

        [DllImport(CoreFoundation)]
        internal static extern void CFPreferencesSetAppValue(IntPtr key, IntPtr value, IntPtr appID);

        [DllImport(CoreFoundation)]
        internal static extern bool CFPreferencesAppSynchronize(IntPtr appID);

        [DllImport(CoreFoundation)]
        internal static extern void CFRelease(IntPtr cf);

        [DllImport(CoreFoundation)]
        internal static extern bool CFNumberGetValue(IntPtr number, int theType, out double value);

        #endregion

        #region - 显示器回调 -

        [DllImport(CoreGraphics)]
        internal static extern void CGDisplayRegisterReconfigurationCallback(DisplayCallback callback, IntPtr userInfo);

        /// <summary>
        /// A delegate passed to CGDisplayRegisterReconfigurationCallback must stay referenced from
        /// managed code while it is registered, or the garbage collector may reclaim the thunk that
        /// native code calls.
        /// </summary>
        public delegate void DisplayCallback(uint display, uint flags, IntPtr userInfo);

        #endregion

    }
}
