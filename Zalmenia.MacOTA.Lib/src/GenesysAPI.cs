using System;
using System.Runtime.InteropServices;

namespace Zalmenia.MacOTA.Lib
{
    /// <summary>
    /// Genesys USB Hub SDK P/Invoke bindings for libGL_SDK.dylib.
    /// </summary>
    public static class GenesysAPI
    {
        /// <summary>
        /// Every import below takes this one path, so moving the dylib only means changing this
        /// constant. It has to be a const because DllImport arguments must be compile-time
        /// constants.
        /// </summary>
        public const string DllPath = "lib/libGL_SDK.dylib";

        /// <summary>Initialize the SDK. Must be called before any other API.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint InitializeSDK();

        /// <summary>Detect the number of connected Genesys USB hubs.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ERROR_CODE DetectUsbHub(ref ulong size);

        /// <summary>Get the list of detected USB hub devices.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ERROR_CODE GetUsbHubList(
            [Out] UsbDeviceInfo[] usbDeviceInfos, ulong size);

        /// <summary>Query the firmware bank count for specific USB hub devices.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ERROR_CODE QueryUsbHubFwCount(
            [In] UsbDeviceInfo[] usbDeviceInfos, ref ulong size);

        /// <summary>Get firmware versions for all connected USB hubs.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ERROR_CODE GetUsbHubFwVersion(
            [In] UsbDeviceInfo[] usbDeviceInfos,
            [Out] GlFwVersion[] fwVersions, ulong size);

        /// <summary>Get firmware version for a specific USB hub device.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ERROR_CODE GetSpecificFwVersion(
            in UsbDeviceInfo usbDeviceInfo, out GlFwVersion fwVersion);

        /// <summary>Send a USB control pipe command (native implementation in libGL_SDK.dylib).</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern ERROR_CODE SendControlPipe(
            in UsbDeviceInfo dev,
            UsbSetupPacket setupPacket,
            IntPtr pData);

        /// <summary>Send a USB control pipe command (convenience overload with byte array).</summary>
        public static ERROR_CODE SendControlPipe(
            in UsbDeviceInfo dev,
            UsbSetupPacket setupPacket,
            byte[] data)
        {
            // Null is rejected before pinning, so the native call never gets a missing buffer. The
            // exception thrown is the base ArgumentException, so a catch for ArgumentNullException
            // will not see it.
            if (data is null)
            {
                throw new ArgumentException("data buffer must not be null", nameof(data));
            }

            // The array is pinned so the GC cannot move it while native code holds its address.
            // The native side receives only that address and no length, so the array must be at
            // least as large as the transfer the setup packet describes.
            var gcHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                // The pin is released in the finally block as soon as this returns, so the native
                // side must not keep the pointer after the call.
                return SendControlPipe(in dev, setupPacket, gcHandle.AddrOfPinnedObject());
            }
            finally
            {
                // Freeing here releases the pin even when the native call throws.
                if (gcHandle.IsAllocated)
                {
                    gcHandle.Free();
                }
            }
        }

        /// <summary>Close a control pipe handle.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ERROR_CODE CloseControlPipe(IntPtr handle);

        /// <summary>Update the firmware on a USB hub device.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            CharSet = CharSet.Ansi)]
        public static extern ERROR_CODE UpdateFw(
            in UsbDeviceInfo usbDeviceInfo, in GlFw firmware, string path);

        /// <summary>Uninitialize the SDK. Must be called when done.</summary>
        [DllImport(DllPath, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void UninitializeSDK();
    }
}
