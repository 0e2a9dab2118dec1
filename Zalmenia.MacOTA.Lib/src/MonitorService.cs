/*
 * Wraps the DDC/CI reads and writes that a monitor scaler device offers. Each call holds
 * OTAService.Instance.MonitorLock, so it never overlaps enumeration, info reads or a firmware
 * update run by OTAService. Get calls validate the raw reply bytes and decode a 16-bit current
 * value and maximum from them, while set calls split a 16-bit value into a high and a low byte.
 * Failures come back as Constant.ErrorCode values, and exceptions are logged and caught.
 * ReadDisplayInfo uses CheckIsSupportUSBDDC as a gate, so the capability string and serial number
 * are read only when a read of standard code 0x14 returns a plausible value.
 */
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Zalmenia.MacOTA.Lib.Helper;
using Zalmenia.MacOTA.Lib.Model;

namespace Zalmenia.MacOTA.Lib
{
    public class MonitorService
    {
        /// <summary>
        /// Single shared instance; the class keeps no state of its own, since the device objects
        /// and the lock carry it.
        /// </summary>
        public static MonitorService Instance { get; } = new MonitorService();


        public void ReadModelName(MonitorDeviceData device)
        {
            lock (OTAService.Instance.MonitorLock)
            {
                device.ReadModelName();
            }
        }

        public void ReadCapString(MonitorDeviceData device)
        {
            lock (OTAService.Instance.MonitorLock)
            {
                device.ReadCapString();
            }
        }

        public void ReadSN(MonitorDeviceData device)
        {
            lock (OTAService.Instance.MonitorLock)
            {
                device.ReadSN();
            }
        }

        public void ReadDisplayInfo(MonitorDeviceData device)
        {
            // The wrappers called below take the same lock again; a C# monitor is reentrant for
            // the thread holding it, so this nesting does not block.
            lock (OTAService.Instance.MonitorLock)
            {
                if (CheckIsSupportUSBDDC(device))
                {
                    Logger.Debug($"Start Read VCP & SN: {DateTime.Now}");
                    ReadCapString(device);
                    ReadSN(device);
                    Logger.Debug($"Finish Read VCP & SN: {DateTime.Now}");
                }
            }
        }

        public bool CheckIsSupportUSBDDC(MonitorDeviceData device)
        {
            var code = GetStandardDDC(device, 0x14, out var currentValue, out var maxValue);
            Logger.Debug($"Read Standard-0x14 To Check If Support USBDDC: result = {code}, value = 0x{currentValue:X2}，max = 0x{maxValue:X2}");
            // Support requires a successful read, a current value from 1 to 0xFE and a maximum
            // below 0xFF. Example: value 0x0005 with max 0x000A passes, while value 0 or max 0xFF
            // fails. The result is also stored on device.IsSupportUsbDDC.
            var isSupport = code == Constant.ErrorCode.Success && (currentValue > 0 && currentValue < 0xff) && maxValue < 0xff;
            device.IsSupportUsbDDC = isSupport;
            Logger.Debug($"Support USBDDC: {isSupport}");
            return isSupport;
        }

        public bool MatchWithEDID(string factoryModelName, string edidModelName, bool fuzzyMatch = false)
        {
            // A missing name on either side means no match rather than an exception.
            if (string.IsNullOrEmpty(factoryModelName) || string.IsNullOrEmpty(edidModelName))
            {
                return false;
            }

            var edid = CommonHelper.GetSimpleName(edidModelName);
            // Exact form: an optional AOC or PHL prefix followed by a space, an underscore or
            // nothing, then the simplified EDID name up to the end. With a simplified name of
            // 24G2, "AOC 24G2" and "PHL_24G2" match, but "AOC 24G2U" does not.
            var pattern1 = @"^((AOC )|(PHL )|(AOC_)|(PHL_)|(AOC)|(PHL))?" + edid + "$";
            // The fuzzy form has no end anchor and allows trailing letters or digits, so "AOC
            // 24G2U" also matches; IgnoreCase applies to both forms.
            var pattern2 = @"^((AOC )|(PHL )|(AOC_)|(PHL_)|(AOC)|(PHL))?" + edid.ToUpper() + "[0-9A-Z]*";
            var pattern = fuzzyMatch ? pattern2 : pattern1;
            return Regex.IsMatch(factoryModelName, pattern, RegexOptions.IgnoreCase);
        }

        public Constant.ErrorCode GetStandardDDC(MonitorDeviceData device, byte code, out ushort value, out ushort max)
        {
            lock (OTAService.Instance.MonitorLock)
            {
                // The out values are zeroed first, so callers see 0 on every failure path.
                value = 0;
                max = 0;

                try
                {
                    if (!device.GetDDC(out var resultBytes, code))
                    {
                        return Constant.ErrorCode.Fail_GetDDC_Exception;
                    }

                    // A reply is accepted only if it is 32 or 64 bytes long, starts with 0x6e, and
                    // has a second byte from 0x81 to 0x9E, whose part above 0x80 is the offset
                    // used below.
                    var valid = resultBytes != null
                        && (resultBytes.Length == 32 || resultBytes.Length == 64)
                        && resultBytes[0] == 0x6e
                        && resultBytes[1] > 0x80 && resultBytes[1] - 0x80 <= 30;
                    if (!valid)
                    {
                        return Constant.ErrorCode.Fail_GetDDC_InvalidData;
                    }

                    // Example: a second byte of 0x88 gives offset 8, so value is bytes 8 and 9 as
                    // high and low byte, and max is bytes 6 and 7. An index outside the array
                    // throws and is returned below as Fail_GetDDC_Exception.
                    var offset = resultBytes[1] - 0x80;
                    value = (ushort)(resultBytes[offset] << 8 | resultBytes[offset + 1]);
                    max = (ushort)(resultBytes[offset - 2] << 8 | resultBytes[offset - 1]);
                    return Constant.ErrorCode.Success;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                    return Constant.ErrorCode.Fail_GetDDC_Exception;
                }
            }
        }

        public Constant.ErrorCode SetStandardDDC(MonitorDeviceData device, byte code, ushort value)
        {
            lock (OTAService.Instance.MonitorLock)
            {
                try
                {
                    // The 16-bit value is sent high byte first: 0x0132 goes out as 0x01 and then
                    // 0x32.
                    var success = device.SetDDC(code, (byte)(value >> 8), (byte)value);
                    return success ? Constant.ErrorCode.Success : Constant.ErrorCode.Fail_SetDDC_SetStandardData;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                    return Constant.ErrorCode.Fail_SetDDC_Exception;
                }
            }
        }

        public Constant.ErrorCode GetExtendDDC(MonitorDeviceData device, byte pre2, byte aCode01, byte ext, out ushort value, out ushort max)
        {
            lock (OTAService.Instance.MonitorLock)
            {
                value = 0;
                max = 0;

                try
                {
                    // The request is addressed by the three bytes pre2, aCode01 and ext instead of
                    // a single code. A false return from the device is reported with the same code
                    // as a thrown exception.
                    if (!device.GetDDC(out var resultBytes, pre2, aCode01, ext))
                    {
                        return Constant.ErrorCode.Fail_GetDDC_Exception;
                    }

                    // Same reply rules as GetStandardDDC.
                    var valid = resultBytes != null
                        && (resultBytes.Length == 32 || resultBytes.Length == 64)
                        && resultBytes[0] == 0x6e
                        && resultBytes[1] > 0x80 && resultBytes[1] - 0x80 <= 30;
                    if (!valid)
                    {
                        return Constant.ErrorCode.Fail_GetDDC_InvalidData;
                    }

                    var offset = resultBytes[1] - 0x80;
                    value = (ushort)(resultBytes[offset] << 8 | resultBytes[offset + 1]);
                    max = (ushort)(resultBytes[offset - 2] << 8 | resultBytes[offset - 1]);
                    return Constant.ErrorCode.Success;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                    return Constant.ErrorCode.Fail_GetDDC_Exception;
                }
            }
        }

        public Constant.ErrorCode SetExtendDDC(MonitorDeviceData device, byte pre2, byte aCode01, byte ext, ushort value)
        {
            lock (OTAService.Instance.MonitorLock)
            {
                try
                {
                    // Same split as SetStandardDDC, with the three addressing bytes placed ahead
                    // of the high and low value bytes.
                    var success = device.SetDDC(pre2, aCode01, ext, (byte)(value >> 8), (byte)value);
                    return success ? Constant.ErrorCode.Success : Constant.ErrorCode.Fail_SetDDC_SetStandardData;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                    return Constant.ErrorCode.Fail_SetDDC_Exception;
                }
            }
        }
    }
}
