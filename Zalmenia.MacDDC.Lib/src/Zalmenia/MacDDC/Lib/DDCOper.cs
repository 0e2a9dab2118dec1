/*
 * Builds request packets for displays, sends them through the native wrapper and decodes the
 * replies. ScanDisplays sets up the native library once, lists the display services, and fills
 * each DDCMacDisplayInfo with its support flag, EDID, name and serial. It keeps only displays
 * whose PNP ID matches a requested type. Every request starts with 0x80 plus its payload length
 * and ends with an XOR checksum seeded from the two address constants. Each native exchange in the
 * enumeration, serial, capabilities and get/set calls runs under Utils.MonitorLock, and these
 * calls return a failure value while Utils.InFirmwareUpdate is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Zalmenia.MacDDC.Lib
{
    public class DDCOper
    {
        /// <summary>
        /// Guards the one-time native setup in ScanDisplays; it is set before Init runs, so a
        /// throwing Init is not retried on later scans.
        /// </summary>
        static bool initState = false;
        /// <summary>
        /// Holds the delegate given to native code so the garbage collector keeps it alive while
        /// the library may still call it.
        /// </summary>
        static private DDCWrapper.LogCallback logCallback;
        /// <summary>
        /// ScanDisplays clears and refills this same instance and returns it, so a list obtained
        /// from an earlier scan changes on the next scan.
        /// </summary>
        private static List<DDCMacDisplayInfo> s_displays = new List<DDCMacDisplayInfo>();

        private const byte DDC_7BIT_ADDRESS = 0x37;
        private const byte DDC_DATA_ADDRESS = 0x51;
        /// <summary>
        /// Request buffers are sized WriteDataLength - 17 = 15 bytes.
        /// </summary>
        private const UInt16 WriteDataLength = 32;
        /// <summary>
        /// 128 is 0x80, the bit added to a reply's length byte; subtracting it gives the payload
        /// byte count.
        /// </summary>
        private const byte ReadDataBaseLength = 128;

        /// <summary>
        /// Forwards native messages to Logger at debug level whatever their type.
        /// </summary>
        static void LogCallback(DDCWrapper.LogType type, string message)
        {
            Logger.Debug($"{type}:{message}\n");
        }

        public static List<DDCMacDisplayInfo> ScanDisplays(params string[] supportTypes)
        {
            if (!initState)
            {
                initState = true;
                logCallback = LogCallback;
                DDCWrapper.RegisterLogCallback(logCallback);
                DDCWrapper.Init();
            }

            s_displays.Clear();
            List<DDCWrapper.DisplayService> DDCDisplaysInfo = GetDisplayServices();
            int count = DDCDisplaysInfo.Count;
            Logger.Debug($"ScanDisplays count={count}");
            // A null params array becomes an empty list; with no types given, every display fails
            // the filter below and the result is empty.
            List<string> lstPNPID = supportTypes?.ToList() ?? new List<string>();
            for (int i = 0; i < count; i++)
            {
                DDCWrapper.DisplayService dev = DDCDisplaysInfo[i];
                DDCMacDisplayInfo info = new(dev);
                info.IsSupportDDCCI = IsSupDDC(ref dev);
                info.EDID = GetEDID(ref dev);
                // The EDID model name is used first; the native display name replaces it only when
                // it is null, not when it is empty.
                info.Name = info.EDID.FnModelName;
                if (info.Name is null)
                    info.Name = GetDisplayNameString(ref dev);
                // A factory serial read over DDC overrides the EDID serial whenever it returns any
                // text.
                string serialNumber = GetSerialNumber(ref dev);
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    info.EDID.FnSerialNumber = serialNumber;
                }
                // The serial is reduced to ASCII characters and then to at most 14 of them, so a
                // 16-character serial keeps its first 14.
                if (!string.IsNullOrWhiteSpace(info.EDID.FnSerialNumber))
                {
                    if (!Regex.IsMatch(info.EDID.FnSerialNumber, @"^[\x00-\x7F]*$"))
                    {
                        info.EDID.FnSerialNumber = Regex.Replace(info.EDID.FnSerialNumber, @"[^\x00-\x7F]", "");
                    }
                    if (info.EDID.FnSerialNumber.Length > 14)
                    {
                        info.EDID.FnSerialNumber = info.EDID.FnSerialNumber[..14];
                    }
                }
                // Keeps the display only if its PNP ID contains one of the requested types as a
                // case-insensitive substring; for example, "abc" matches "ABC1234".
                if (!lstPNPID.Any(x => info.EDID.FnPNPID.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    Logger.Warn("ScanDisplays " + info.Name + " is fillter," + info.EDID.ToString());
                    continue;
                }
                s_displays.Add(info);
            }

            return s_displays;
        }
        /// <summary>
        /// Copies the native display array into managed structs. It returns an empty list during a
        /// firmware update or on a null pointer, and whatever was copied if marshaling throws.
        /// </summary>
        public static List<DDCWrapper.DisplayService> GetDisplayServices()
        {
            List<DDCWrapper.DisplayService> displayServices = new List<DDCWrapper.DisplayService>();
            if (Utils.InFirmwareUpdate)
            {
                Logger.Warn("GetDisplayServices Is InFirmwareUpdate");
                return displayServices;
            }
            lock (Utils.MonitorLock)
            {
                try
                {
                    int count = 0;
                    IntPtr ptrDisplayList = DDCWrapper.GetDisplayList(ref count);
                    if (ptrDisplayList == IntPtr.Zero)
                    {
                        Logger.Error("Failed to get display list");
                        return displayServices;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        // Entries sit back to back, so entry i starts i times the managed size of
                        // DisplayService in; that size must equal the native struct's.
                        IntPtr ptr = IntPtr.Add(ptrDisplayList, i * Marshal.SizeOf(typeof(DDCWrapper.DisplayService)));
                        displayServices.Add(Marshal.PtrToStructure<DDCWrapper.DisplayService>(ptr));
                    }
                }
                catch (Exception e)
                {
                    Logger.Exception(e);
                }
            }
            return displayServices;
        }



        /// <summary>
        /// Reads code 0x14; support means the read succeeds and the current value is non-zero. The
        /// first read only feeds the log line; the second read decides the result.
        /// </summary>
        public static bool IsSupDDC(ref DDCWrapper.DisplayService service)
        {
            try
            {
                ushort value, maxValue;

                bool result = GetStandardDDC(ref service, 0x14, out value, out maxValue);
                Logger.Debug($"IsSupDDC displayId={service.displayID} " +
                    $"command=0x14 value={value} maxValue={maxValue} result={result}");

                if (GetStandardDDC(ref service, 0x14, out value, out maxValue))
                {
                    return value == 0 ? false : true;
                }
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }

            return false;
        }
        public static string GetDisplayNameString(ref DDCWrapper.DisplayService service)
        {
            string name = string.Empty;
            try
            {
                // Yields an empty string on a null pointer or any exception.
                name = Marshal.PtrToStringAnsi(DDCWrapper.GetDisplayName(ref service)) ?? string.Empty;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
            return name;
        }
        /// <summary>
        /// Returns an empty EDID256Block when the native call yields nothing, throws, or returns
        /// fewer bytes than EDIDMainBlock; otherwise it parses the copied bytes.
        /// </summary>
        public static EDID256Block GetEDID(ref DDCWrapper.DisplayService service)
        {
            EDID256Block edid = new();
            try
            {
                // The native call fills up to 500 bytes and returns how many it wrote.
                byte[] bytes = new byte[500];

                int length = DDCWrapper.GetEDID(ref service, bytes, bytes.Length);
                if (length > 0)
                {
                    var edidBytes = new byte[length];
                    Array.Copy(bytes, edidBytes, length);

                    if (length < Marshal.SizeOf<EDIDMainBlock>())
                        return edid;

                    edid.FnSetaByteEDID(edidBytes);
                }
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }

            return edid;
        }
        /// <summary>
        /// Reads the capabilities text in fragments, each request carrying the byte offset to
        /// continue from, and joins their ASCII payloads. A framing error returns an empty string,
        /// while an exception returns the text gathered so far.
        /// </summary>
        public static string GetCapabilitiesString(ref DDCWrapper.DisplayService service)
        {
            if (Utils.InFirmwareUpdate)
            {
                Logger.Warn("GetCapabilitiesString Is InFirmwareUpdate");
                return "";
            }

            Stopwatch sw = Stopwatch.StartNew();
            sw.Start();
            int offset = 0;
            int dataLen;
            StringBuilder strCap = new();
            int captureFragment = 0;

            // The lock is held for the whole fragment loop, so no other locked call in this class
            // can slip between fragments.
            lock (Utils.MonitorLock)
            {
                try
                {
                    while (true)
                    {
                        // The 15-byte request holds length byte 0x83 for three payload bytes, then
                        // 0xF3, the offset high and low bytes, and a checksum over bytes 0..3.
                        byte[] sendData = new byte[WriteDataLength - 17];
                        sendData[0] = (0x80 + 3);
                        sendData[1] = (0xF3);
                        sendData[2] = (byte)(offset >> 8);
                        sendData[3] = (byte)(offset & 0x00FF);
                        sendData[4] = (CheckSum((DDC_7BIT_ADDRESS << 1) ^ DDC_DATA_ADDRESS, sendData, 0, 3));

                        byte[] reply = new byte[38];
                        bool success = DDCWrapper.DDCCommunicationRead(ref service, sendData, 5, reply, 38) == 1;
                        // The raw reply has 0x80 plus the payload length in reply[1], 0xE3
                        // expected in reply[2], the echoed offset in reply[3..4], and text after
                        // that.
                        dataLen = reply[1] - ReadDataBaseLength;
                        // This length test runs before the success test, on whatever the buffer
                        // holds.
                        if ((dataLen + 3) > 64)
                        {
                            Logger.Debug($"GetCapabilitiesString DDCCommunicationRead {captureFragment} fail. len > {64 + 3}");
                            return string.Empty;
                        }
                        else if (!success)
                        {
                            Logger.Debug($"GetCapabilitiesString DDCCommunicationRead {captureFragment} fail -1");
                            return string.Empty;
                        }
                        else if (reply[1] <= ReadDataBaseLength || reply[2] != 0xE3)
                        {
                            Logger.Debug($"GetCapabilitiesString  DDCCommunicationRead {captureFragment} fail -2 reply[1] = {reply[1]}, ReadDataBaseLength = {ReadDataBaseLength}, reply[2] = {reply[2]}");
                            Logger.Debug("GetCapabilitiesString bytes = " + string.Join(' ', reply));
                            return string.Empty;
                        }

                        // When the echoed offset differs, the read stops and returns empty.
                        if (sendData[2] != reply[3] || sendData[3] != reply[4])
                        {
                            Logger.Debug($"GetCapabilitiesString DDCCommunicationRead {captureFragment} fail -3 offset mismatch");
                            return string.Empty;
                        }
                        if (sendData[2] == reply[3])
                        {
                            if (sendData[3] == reply[4])
                            {
                                // A payload count of 32 is cut to 30, and any larger count is
                                // capped at 30.
                                if (32 == (reply[1] - ReadDataBaseLength))
                                {
                                    dataLen = (UInt16)((reply[1] - ReadDataBaseLength) - 2);
                                }
                                else
                                {
                                    dataLen = (UInt16)(reply[1] - ReadDataBaseLength);
                                }
                                if (dataLen > 30)
                                {
                                    dataLen = 30;
                                }
                                // recData takes dataLen bytes from reply[2], which still include
                                // 0xE3 and both offset bytes; skipping those three leaves dataLen
                                // - 3 characters. For example, reply[1] = 0xA0 gives 32, trimmed
                                // to 30, which yields 27 characters from reply[5..31] and moves
                                // the offset forward by 27.
                                byte[] recData = reply[2..(dataLen + 2)];
                                dataLen = dataLen - 3;
                                strCap.Append(System.Text.Encoding.ASCII.GetString(recData, 3, dataLen));
                                // A fragment of 9 or fewer characters ends the loop after it is
                                // appended: reply[1] = 0x8C gives 12 bytes and 9 characters, so
                                // reading stops.
                                if (dataLen <= 9)
                                {
                                    break;
                                }
                                offset += dataLen;
                                captureFragment += 1;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Exception(e);
                }
            }
            sw.Stop();
            Logger.Debug($"【GetCapabilitiesString Span Time : {sw.Elapsed.TotalSeconds}】");
            return strCap.ToString();
        }
        /// <summary>
        /// Requests the factory serial with a fixed 7-byte payload and accepts only replies of 13
        /// or more ASCII characters, cut to 14. A shorter reply, a failed read or a firmware update
        /// gives an empty string.
        /// </summary>
        public static string GetSerialNumber(ref DDCWrapper.DisplayService service)
        {
            if (Utils.InFirmwareUpdate)
            {
                Logger.Warn("GetSerialNumber Is InFirmwareUpdate");
                return "";
            }

            byte[] itemSN = new byte[WriteDataLength - 17];
            itemSN[0] = (0x87);
            itemSN[1] = (0x01);
            itemSN[2] = (0xFE);
            itemSN[3] = (0xEF);
            itemSN[4] = (0x13);
            // Bytes 5 and 6 stay zero; the checksum follows the seven data bytes.
            itemSN[7] = (0x20);
            // The XOR runs over bytes 0..8 inclusive; byte 8 is still zero at this point, so only
            // the eight filled bytes count.
            itemSN[8] = (CheckSum((DDC_7BIT_ADDRESS << 1) ^ DDC_DATA_ADDRESS, itemSN, 0, 8));

            byte[] reply = new byte[WriteDataLength];
            bool success = false;
            int dataLength;
            lock (Utils.MonitorLock)
            {
                success = DDCWrapper.DDCRead(ref service, itemSN, 9, reply, WriteDataLength, out dataLength);
            }
            if (!success)
            {
                return string.Empty;
            }

            List<byte> serialBytes = new();

            // DDCRead has already moved the payload to the start of reply, so the first dataLength
            // bytes are the serial text.
            for (int i = 0; i < dataLength; i++)
            {
                serialBytes.Add(reply[i]);
            }

            string serialNumber = System.Text.Encoding.ASCII.GetString(serialBytes.ToArray());
            if (serialNumber.Length >= 13)
            {
                Logger.Info($@"GetMonitorFactorySN Factory SN = {serialNumber}");
                if (serialNumber.Length >= 14)
                {
                    serialNumber = serialNumber[..14];
                }
            }
            else
            {
                Logger.Info($@"GetMonitorFactorySN Factory SN = {serialNumber} lenght < 13");
                serialNumber = string.Empty;
            }

            return serialNumber;
        }

        /// <summary>
        /// Writes a 16-bit value to one code with the frame 0x84, 0x03, code, value high byte,
        /// value low byte, checksum. It returns true only when the native write returns 1.
        /// </summary>
        public static bool SetStandardDDC(ref DDCWrapper.DisplayService service, byte command, UInt16 value)
        {
            if (Utils.InFirmwareUpdate)
            {
                Logger.Warn("SetStandardDDC Is InFirmwareUpdate");
                return false;
            }

            bool bRet;
            try
            {
                byte[] packet = new byte[WriteDataLength - 17];
                packet[0] = 0x84;
                packet[1] = 0x03;
                packet[2] = command;
                packet[3] = (byte)(value >> 8);
                packet[4] = (byte)(value & 0x00FF);
                // The end index is inclusive and reaches packet[6], which is still zero, so the
                // XOR covers bytes 0..4. The seed is (0x37 << 1) ^ 0x51 = 0x6E ^ 0x51 = 0x3F.
                packet[5] = CheckSum((DDC_7BIT_ADDRESS << 1) ^ DDC_DATA_ADDRESS, packet, 0, 6);

                int rc = 0;
                lock (Utils.MonitorLock)
                {
                    rc = DDCWrapper.DDCCommunicationWrite(ref service, packet, 6);
                }

                bRet = rc == 1;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                bRet = false;
            }

            return bRet;
        }
        /// <summary>
        /// Reads a code's current and maximum values; both outputs stay 0 unless the read succeeds.
        /// </summary>
        public static bool GetStandardDDC(ref DDCWrapper.DisplayService service, byte command, out UInt16 curValue, out UInt16 maxValue)
        {
            curValue = 0;
            maxValue = 0;
            if (Utils.InFirmwareUpdate)
            {
                Logger.Warn("GetStandardDDC Is InFirmwareUpdate");
                return false;
            }

            bool bRet;
            try
            {
                byte[] packet = new byte[WriteDataLength - 17];
                packet[0] = 0x82;
                packet[1] = 0x01;
                packet[2] = command;
                packet[3] = CheckSum((DDC_7BIT_ADDRESS << 1) ^ DDC_DATA_ADDRESS, packet, 0, 2);

                // With an 11-byte reply, DDCRead accepts at most 8 payload bytes (11 - 3) and
                // moves them to the front.
                byte[] reply = new byte[16 - 5];

                bool rc;
                lock (Utils.MonitorLock)
                {
                    rc = DDCWrapper.DDCRead(ref service, packet, 4, reply, 11, out _);
                }
                if (rc)
                {
                    // After the shift, bytes 4-5 hold the maximum and bytes 6-7 the current value,
                    // high byte first: 0x00, 0x64 gives 100.
                    maxValue = (UInt16)((reply[4] * 256) + reply[5]);
                    curValue = (UInt16)((reply[6] * 256) + reply[7]);
                }

                bRet = rc;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                Logger.Error("【GetStandardDDC】 fail");
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Uses the same write frame as SetStandardDDC but with three address bytes before the
        /// value, which makes six payload bytes and length byte 0x86.
        /// </summary>
        public static bool SetTPVExtendDDC(ref DDCWrapper.DisplayService service, byte pre2, byte acode01, byte ext, UInt16 value)
        {
            if (Utils.InFirmwareUpdate)
            {
                Logger.Warn("SetTPVExtendDDC Is InFirmwareUpdate");
                return false;
            }

            bool bRet;
            try
            {
                byte[] packet = new byte[WriteDataLength - 17];
                packet[0] = (0x86);
                packet[1] = (0x03);
                packet[2] = (pre2);
                packet[3] = (acode01);
                packet[4] = (ext);
                packet[5] = ((byte)(value >> 8));
                packet[6] = ((byte)(value & 0x00FF));
                packet[7] = (CheckSum((DDC_7BIT_ADDRESS << 1) ^ DDC_DATA_ADDRESS, packet, 0, 8));

                int rc;
                lock (Utils.MonitorLock)
                {
                    rc = DDCWrapper.DDCCommunicationWrite(ref service, packet, 8);
                }

                bRet = rc == 1;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                Logger.Error("【SetTPVExtendDDC】 fail");
                bRet = false;
            }

            return bRet;
        }
        /// <summary>
        /// Reads with three address bytes; the 13-byte reply allows up to 10 payload bytes, decoded
        /// at the same positions as in GetStandardDDC.
        /// </summary>
        public static bool GetTPVExtendDDC(ref DDCWrapper.DisplayService service, byte pre2, byte acode01, byte ext, out UInt16 curValue, out UInt16 maxValue)
        {
            curValue = 0;
            maxValue = 0;
            if (Utils.InFirmwareUpdate)
            {
                Logger.Warn("GetTPVExtendDDC Is InFirmwareUpdate");
                return false;
            }

            bool bRet;
            try
            {
                byte[] packet = new byte[WriteDataLength - 17];
                packet[0] = (0x84);
                packet[1] = (0x01);
                packet[2] = (pre2);
                packet[3] = (acode01);
                packet[4] = (ext);
                packet[5] = (CheckSum((DDC_7BIT_ADDRESS << 1) ^ DDC_DATA_ADDRESS, packet, 0, 6));

                byte[] reply = new byte[13];
                bool success = false;
                lock (Utils.MonitorLock)
                {
                    success = DDCWrapper.DDCRead(ref service, packet, 6, reply, 13, out _);
                }
                if (success)
                {
                    maxValue = (UInt16)((reply[4] << 8) + reply[5]);
                    curValue = (UInt16)((reply[6] << 8) + reply[7]);
                }

                bRet = success;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                Logger.Error("【GetTPVExtendDDC】 fail");
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// XORs the seed with data[start] through data[end], both ends inclusive; for example, seed
        /// 0x3F over 0x82, 0x01, 0x10 gives 0xBD, then 0xBC, then 0xAC.
        /// </summary>
        private static byte CheckSum(byte chk, byte[] data, int start, int end)
        {
            byte chk2 = chk;
            for (int i = start; i <= end; i++)
            {
                chk2 = (byte)(chk2 ^ data[i]);
            }

            return (chk2);
        }

        /// <summary>
        /// Sends a fixed request with a six-byte payload and returns the reply text up to the first
        /// NUL, or an empty string when the read fails or yields no text.
        /// </summary>
        public static string GetDisplayFWVersion(ref DDCWrapper.DisplayService service)
        {
            byte[] itemVersion;
            itemVersion = new byte[] { 0x86, 0x01, 0xFE, 0xE1, 0xE6, 0x06, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // The checksum goes at index 7, right after the six payload bytes; bytes 7 and 8 are
            // still zero when the XOR runs.
            itemVersion[7] = CheckSum((DDC_7BIT_ADDRESS << 1) ^ DDC_DATA_ADDRESS, itemVersion, 0, 8);

            byte[] reply = new byte[1024];
            bool ret;
            int outlen;

            lock (Utils.MonitorLock)
            {
                // Eight bytes are sent and the reply limit is 32, so at most 29 payload bytes come
                // back even though the buffer holds 1024.
                ret = DDCWrapper.DDCRead(ref service, itemVersion, 8, reply, WriteDataLength, out outlen);
            }

            if (ret)
            {
                byte[] arr = new byte[outlen];
                // Skips 4 leading bytes when reply[3] is zero, otherwise 3. arr keeps outlen
                // slots, so its unfilled tail stays zero and ends the text in AsciiToString.
                int startBytes = reply[3] == 0x00 ? 4 : 3;
                Array.Copy(reply, startBytes, arr, 0, outlen - startBytes);

                string firmwareVersion = AsciiToString(System.Text.Encoding.ASCII.GetChars(arr));
                if (!string.IsNullOrEmpty(firmwareVersion))
                {
                    return firmwareVersion;
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Joins the characters up to, but not including, the first '\0', or the whole array if
        /// there is none.
        /// </summary>
        private static string AsciiToString(char[] byArray)
        {
            string res = string.Empty;
            for (int i = 0; i < byArray.Length; i++)
            {
                if (byArray[i] == '\0')
                {
                    break;
                }
                else
                {
                    res += byArray[i].ToString();
                }
            }
            return res;
        }
    }
}
