using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace RenmeBex.Mac.Lib
{
    public class DisplayUtil
    {
        /// <summary>
        /// Cache fields for a screen-edge lookup guarded by _screenEdgeLock.
        /// </summary>
        private static (int width, int height, int midWidth, int midHeight) _lastScreenEdge;
        private static DateTime _lastGetScreenEdgeTime = DateTime.MinValue;
        private static readonly object _screenEdgeLock = new object();
        /// <summary>
        /// Left, top, right and bottom of the desktop that all screens span, read again at most once a
        /// second.
        /// </summary>
        public static (int left, int top, int right, int bottom) GetScreenEdge()
        {
            lock (_screenEdgeLock)
            {
                if ((DateTime.Now - _lastGetScreenEdgeTime).TotalSeconds < 1)
                {
                    return _lastScreenEdge;
                }

                IntPtr rects = IntPtr.Zero;
                int count = AppKitApi.GetScreenRects(ref rects);
                double left = 0, top = 0, right = 0, bottom = 0;
                for (int i = 0; i < count; i++)
                {
                    // Each NSRect is x, y, width, height as doubles.
                    var r = new double[4];
                    Marshal.Copy(rects + i * 4 * sizeof(double), r, 0, 4);
                    left = i == 0 ? r[0] : Math.Min(left, r[0]);
                    top = i == 0 ? r[1] : Math.Min(top, r[1]);
                    right = i == 0 ? r[0] + r[2] : Math.Max(right, r[0] + r[2]);
                    bottom = i == 0 ? r[1] + r[3] : Math.Max(bottom, r[1] + r[3]);
                }

                _lastScreenEdge = ((int)left, (int)top, (int)right, (int)bottom);
                _lastGetScreenEdgeTime = DateTime.Now;
                return _lastScreenEdge;
            }
        }

        /// <summary>
        /// Expects the same "WIDTHxHEIGHT-RATEHz" text produced by GetDisplayResolution, for
        /// example "1920x1080-60Hz".
        /// </summary>
        public static bool SetDisplayResolution(uint displayID, string strResolution)
        {
            if (string.IsNullOrWhiteSpace(strResolution) || !strResolution.Contains('x') || !strResolution.Contains('-') || !strResolution.Contains("Hz"))
            {
                return false;
            }

            var strModeList = strResolution.Split('-');
            if (strModeList.Length != 2)
            {
                return false;
            }

            var strSizeList = strModeList[0].Split('x');
            if (strSizeList.Length != 2)
            {
                return false;
            }

            // Unparsable parts stay 0 and are still sent; density is left at 0.
            double.TryParse(strSizeList[0], out double width);
            double.TryParse(strSizeList[1], out double height);
            double.TryParse(strModeList[1].Replace("Hz", ""), out double refreshRate);

            var res = new AppKitApi.Resolution
            {
                size = new AppKitApi.CGSize { width = width, height = height },
                refreshRate = refreshRate
            };
            return AppKitApi.SetDisplayResolutionNew(displayID, res);
        }

        /// <summary>
        /// Rates keep up to two decimals, for example 59.94 gives "1920x1080-59.94Hz" and 60.0
        /// gives "1920x1080-60Hz".
        /// </summary>
        public static string GetDisplayResolution(uint displayID)
        {
            var res = AppKitApi.GetDisplayCurResolutionNew(displayID);
            var rW = Math.Round(res.size.width, 0);
            var rH = Math.Round(res.size.height, 0);
            var rRefreshRate = RoundToTwoDecimalsOrInteger(res.refreshRate);
            return $"{rW}x{rH}-{rRefreshRate}Hz";
        }

        public static List<string> GetDisplayResolutions(uint displayID, int maxWidth, int maxHeight)
        {
            var resolutions = new List<string>();

            try
            {

                var resPtr = AppKitApi.GetDisplayAllResolutionsNew(displayID, out int count);
                if (resPtr == IntPtr.Zero)
                {
                    return resolutions;
                }

                var allResolutions = new List<AppKitApi.Resolution>();
                var isLandscape = true;
                for (int i = 0; i < count; i++)
                {
                    var res = Marshal.PtrToStructure<AppKitApi.Resolution>(
                        IntPtr.Add(resPtr, i * Marshal.SizeOf(typeof(AppKitApi.Resolution))));

                    // With maxWidth or maxHeight 0 there is no size limit; otherwise a mode is
                    // dropped only when both sides exceed the limit.
                    if (res.density == 1 && (maxWidth == 0 || maxHeight == 0 || !(res.size.width > maxWidth && res.size.height > maxHeight)))
                    {
                        // Orientation follows the last accepted density-1 mode, not a majority.
                        isLandscape = res.size.width > res.size.height;

                        if (res.size.width >= 1280 && res.size.height >= 768 && res.refreshRate >= 30)
                        {
                            allResolutions.Add(res);
                        }
                        else if (res.size.height >= 3000 && res.size.width >= 768)
                        {
                            allResolutions.Add(res);
                        }
                    }
                }

                if (isLandscape)
                {
                    allResolutions = allResolutions.OrderByDescending(o => o.size.width).ToList();
                }
                else
                {
                    allResolutions = allResolutions.OrderByDescending(o => o.size.height).ToList();
                }

                foreach (var res in allResolutions)
                {
                    var rW = Math.Round(res.size.width, 0);
                    var rH = Math.Round(res.size.height, 0);
                    var rRefreshRate = RoundToTwoDecimalsOrInteger(res.refreshRate);
                    var strResolution = $"{rW}x{rH}-{rRefreshRate}Hz";

                    // Modes differing only past the rounding collapse to one entry, keeping the
                    // first after sorting.
                    if (!resolutions.Contains(strResolution))
                    {
                        resolutions.Add(strResolution);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }

            return resolutions;
        }

        private static double RoundToTwoDecimalsOrInteger(double value)
        {
            var rounded = Math.Round(value, 2);
            // Turns 60.00 into 60 so the text has no trailing decimals.
            return rounded == Math.Floor(rounded) ? Math.Floor(rounded) : rounded;
        }
        public static int GetDisplayRotation(uint displayID)
        {
            return AppKitApi.GetDisplayRotation(displayID);
        }

        public static bool SetDisplayRotation(uint displayID, int degree)
        {
            return AppKitApi.SetDisplayRotation(displayID, degree);
        }

        public static bool SetDisplayMode(int type)
        {
            return AppKitApi.SetDisplayModeType(type);
        }

        public static bool IsDisplayHDRSupported(uint displayID)
        {
            return AppKitApi.IsDisplayHDRSupported(displayID);
        }

        public static bool GetDisplayHDREnabled(uint displayID)
        {
            return AppKitApi.GetDisplayHDREnabled(displayID);
        }

        public static bool SetDisplayHDREnabled(uint displayID, bool enabled)
        {
            return AppKitApi.SetDisplayHDREnabled(displayID, enabled);
        }

    }
}
