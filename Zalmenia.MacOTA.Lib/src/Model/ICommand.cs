/*
 * Builds fixed-format command frames for a monitor, exchanges them over two I2C primitives that
 * the implementing class supplies, and decodes the replies into model, BOM, version, scaler, bank,
 * capability and serial-number values. Each frame starts with the bytes 0x6E 0x51, then a length
 * byte of 0x80 plus the body size and a body, and ends with a checksum from CalcChecksum. Every
 * query goes through GetBaseCommand. It writes the frame, waits, reads a reply of fixed size,
 * checks the reply's length byte and XOR checksum, and retries up to five times. On success the
 * reply overwrites the caller's buffer, which the query methods then parse, mostly through
 * GetStandardContent.
 */
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Zalmenia.MacOTA.Lib.Helper;

namespace Zalmenia.MacOTA.Lib.Model
{
    public interface ICommand
    {
        /// <summary>
        /// Sends the first length bytes of pData. GetBaseCommand ignores the result, but SetDDC
        /// treats false as a failed write.
        /// </summary>
        bool I2CWrite_BaseCommand(byte[] pData, ushort length);

        /// <summary>
        /// Fills pData with length reply bytes. Returning false makes GetBaseCommand log the error
        /// and try again.
        /// </summary>
        bool I2CRead_BaseCommand(ref byte[] pData, ushort length);

        #region 私有方法

        /// <summary>
        /// Performs one request/reply exchange with retries. wlen is the request size and
        /// readLength is the reply size. On success pData holds the validated reply in place of the
        /// request. On failure pData is left holding the request bytes.
        /// </summary>
        private bool GetBaseCommand(string scope, ref byte[] pData, ushort wlen, ushort readLength = 32)
        {
            // pData is both request and reply buffer, so it must hold a full reply; a shorter
            // buffer fails at once without any I2C traffic.
            if (pData.Length < readLength)
            {
                return false;
            }

            int readTimes = 0;
            byte[] retData = new byte[readLength];
            // The post-increment allows exactly five attempts (readTimes 0 to 4), each one a fresh
            // write followed by a read 150 ms later.
            while (readTimes++ < 5)
            {
                I2CWrite_BaseCommand(pData, wlen);
                Thread.Sleep(150);
                if (!I2CRead_BaseCommand(ref retData, readLength))
                {
                    Logger.Debug($"[{scope}] Read Error! ");
                    continue;
                }
                // The second reply byte carries 0x80 plus the payload size. For example, 0x85
                // gives rlen 5, which passes only if 5 + 3 fits within readLength (32 here, 64 for
                // capability reads); 0x80 or below is rejected.
                int rlen = retData[1] - 0x80;
                if (rlen <= 0 || rlen + 3 > readLength)
                {
                    Logger.Debug($"[{scope}] Data Invalid! ");
                    continue;
                }
                // Starting from 0x50, the XOR of the first rlen + 3 bytes (bytes 0 to 7 for rlen
                // 5, which includes the trailing checksum byte) must come out to zero.
                byte checksum = 0x50;
                rlen += 3;
                for (int i = 0; i < rlen; i++)
                {
                    checksum ^= retData[i];
                }
                if (checksum == 0)
                {
                    // The whole readLength bytes are copied, not just the validated part, so bytes
                    // past the checksum are whatever the read returned.
                    Array.Copy(retData, pData, readLength);
                    return true;
                }

                Logger.Debug($"[{scope}] Data Check Failed! ");
            }

            Logger.Debug($"[{scope}] GetBaseCommand Error!");
            // Dumps the last reply received after all five attempts failed.
            retData.PrintData(readLength);
            return false;
        }

        #endregion

        #region 内部实现接口

        /// <summary>
        /// Sends a five-byte body with its checksum and maps reply byte 9 onto ScalerType. Unknown
        /// is returned only when the exchange fails.
        /// </summary>
        internal Constant.ScalerType GetScalerIC()
        {
            byte[] cmdData = new byte[32];
            ushort wlen = 0;

            cmdData[wlen++] = 0x6E;
            cmdData[wlen++] = 0x51;

            cmdData[wlen++] = 0x82;
            cmdData[wlen++] = 0x01;
            cmdData[wlen++] = 0xC8;
            // The index is taken before the post-increment, so the checksum covers bytes 0 to 4
            // and lands at index 5, and wlen becomes 6, the frame size to send.
            cmdData[wlen] = cmdData.CalcChecksum(wlen++);

            if (GetBaseCommand("GetScalerIC", ref cmdData, wlen))
            {
                // Enum.ToObject accepts any byte, so a reply value with no matching ScalerType
                // member comes back as an undefined enum value rather than Unknown.
                return (Constant.ScalerType)Enum.ToObject(typeof(Constant.ScalerType), cmdData[9]);
            }

            return Constant.ScalerType.Unknown;
        }

        /// <summary>
        /// All the 0x86 queries below share one shape: nine bytes with the checksum at index 9, a
        /// 10-byte write and a 32-byte reply. They differ only in bytes 5 to 8.
        /// </summary>
        internal string GetModelName()
        {
            byte[] cmdData = new byte[32];
            ushort wlen = 0;

            cmdData[wlen++] = 0x6E;
            cmdData[wlen++] = 0x51;

            cmdData[wlen++] = 0x86;
            cmdData[wlen++] = 0x01;

            cmdData[wlen++] = 0xFE;
            cmdData[wlen++] = 0xE9;
            cmdData[wlen++] = 0x0D;
            cmdData[wlen++] = 0x00;
            cmdData[wlen++] = 0x00;
            cmdData[wlen] = cmdData.CalcChecksum(wlen++);

            if (GetBaseCommand("GetModelName", ref cmdData, wlen))
            {
                // The reply content is read as ASCII and passed through StrInfoCombination; an
                // empty string means the exchange failed.
                return CommonHelper.StrInfoCombination(Encoding.ASCII.GetChars(cmdData.GetStandardContent()));
            }

            return string.Empty;
        }

        internal string GetBomString()
        {
            byte[] cmdData = new byte[32];
            ushort wlen = 0;

            cmdData[wlen++] = 0x6E;
            cmdData[wlen++] = 0x51;

            cmdData[wlen++] = 0x86;
            cmdData[wlen++] = 0x01;

            cmdData[wlen++] = 0xFE;
            cmdData[wlen++] = 0xE1;
            cmdData[wlen++] = 0xE6;
            cmdData[wlen++] = 0x1D;
            cmdData[wlen++] = 0x00;
            cmdData[wlen] = cmdData.CalcChecksum(wlen++);

            if (GetBaseCommand("GetBomString", ref cmdData, wlen))
            {
                return CommonHelper.StrInfoCombination(Encoding.ASCII.GetChars(cmdData.GetStandardContent()));
            }

            return string.Empty;
        }

        internal string GetMonitorVersion()
        {
            byte[] cmdData = new byte[32];
            ushort wlen = 0;

            cmdData[wlen++] = 0x6E;
            cmdData[wlen++] = 0x51;

            cmdData[wlen++] = 0x86;
            cmdData[wlen++] = 0x01;

            cmdData[wlen++] = 0xFE;
            cmdData[wlen++] = 0xE1;
            cmdData[wlen++] = 0xE6;
            cmdData[wlen++] = 0x06;
            cmdData[wlen++] = 0x00;
            cmdData[wlen] = cmdData.CalcChecksum(wlen++);

            if (GetBaseCommand("GetMonitorVersion", ref cmdData, wlen))
            {
                return CommonHelper.StrInfoCombination(Encoding.ASCII.GetChars(cmdData.GetStandardContent()));
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns 0 on failure, which cannot be told apart from a reply whose bank value is 0.
        /// </summary>
        internal ushort GetDualImageBank()
        {
            byte[] cmdData = new byte[32];
            ushort wlen = 0;

            cmdData[wlen++] = 0x6E;
            cmdData[wlen++] = 0x51;

            cmdData[wlen++] = 0x86;
            cmdData[wlen++] = 0x01;

            cmdData[wlen++] = 0xFE;
            cmdData[wlen++] = 0xE1;
            cmdData[wlen++] = 0xA1;
            cmdData[wlen++] = 0x01;
            cmdData[wlen++] = 0x00;
            cmdData[wlen] = cmdData.CalcChecksum(wlen++);

            if (GetBaseCommand("GetDualImageBank", ref cmdData, wlen))
            {
                byte[] retData = cmdData.GetStandardContent();
                // Content bytes 1 and 2 form a big-endian value, e.g. 0x01 and 0x02 give 0x0102
                // (258).
                return (ushort)((retData[1] << 8) | retData[2]);
            }

            return 0;
        }

        internal string GetScalerName()
        {
            byte[] cmdData = new byte[32];
            ushort wlen = 0;

            cmdData[wlen++] = 0x6E;
            cmdData[wlen++] = 0x51;

            cmdData[wlen++] = 0x86;
            cmdData[wlen++] = 0x01;

            cmdData[wlen++] = 0xFE;
            cmdData[wlen++] = 0xE1;
            cmdData[wlen++] = 0xE8;
            cmdData[wlen++] = 0x00;
            cmdData[wlen++] = 0x00;
            cmdData[wlen] = cmdData.CalcChecksum(wlen++);

            if (GetBaseCommand("GetScalerName", ref cmdData, wlen))
            {
                return CommonHelper.StrInfoCombination(Encoding.ASCII.GetChars(cmdData.GetStandardContent()));
            }

            return string.Empty;
        }

        internal int GetBootFlagAddress()
        {
            byte[] cmdData = new byte[32];
            ushort wlen = 0;

            cmdData[wlen++] = 0x6E;
            cmdData[wlen++] = 0x51;

            cmdData[wlen++] = 0x86;
            cmdData[wlen++] = 0x01;

            cmdData[wlen++] = 0xFE;
            cmdData[wlen++] = 0xE1;
            cmdData[wlen++] = 0xA1;
            cmdData[wlen++] = 0x01;
            cmdData[wlen++] = 0x01;
            cmdData[wlen] = cmdData.CalcChecksum(wlen++);

            if (GetBaseCommand("GetBootFlagAddress", ref cmdData, wlen))
            {
                byte[] retData = cmdData.GetStandardContent();
                // Content bytes 1 to 4 are combined big-endian into an int; 0 means the exchange
                // failed.
                return (retData[1] << 24) + (retData[2] << 16) + (retData[3] << 8) + retData[4];
            }

            return 0;
        }

        /// <summary>
        /// Reads the capabilities text in chunks. Each request carries a 16-bit read offset and
        /// expects a 64-byte reply. The loop keeps going until a short chunk arrives, the retries
        /// run out, or the reply has an unexpected header.
        /// </summary>
        internal string GetCapabilitiesString()
        {
            string retStr = string.Empty;

            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                stopWatch.Start();

                StringBuilder capStringBuilder = new StringBuilder();
                int offset = 0;
                // The retry budget is shared by the whole read and never reset after a good chunk,
                // so at most three failed exchanges in total are retried before the partial text
                // is returned.
                const int maxTimes = 3;
                int times = maxTimes;
                ushort length;
                const ushort recvI2CDataLen = 64;
                while (true)
                {
                    byte[] cmdData = new byte[recvI2CDataLen];
                    ushort wlen = 0;

                    cmdData[wlen++] = 0x6E;
                    cmdData[wlen++] = 0x51;

                    cmdData[wlen++] = 0x83;
                    cmdData[wlen++] = 0xF3;
                    // The offset is sent big-endian in two bytes, and it advances by the number of
                    // text bytes taken from each chunk.
                    cmdData[wlen++] = (byte)(offset >> 8);
                    cmdData[wlen++] = (byte)(offset & 0xFF);
                    cmdData[wlen] = cmdData.CalcChecksum(wlen++);

                    if (!GetBaseCommand("GetCapabilitiesString", ref cmdData, wlen, recvI2CDataLen))
                    {
                        if (times-- > 0)
                        {
                            continue;
                        }

                        return capStringBuilder.ToString();
                    }

                    // A reply that has no payload or lacks 0xE3 in byte 2 ends the read with
                    // whatever text has been gathered so far.
                    if (cmdData[1] <= 0x80 || cmdData[2] != 0xE3)
                    {
                        return capStringBuilder.ToString();
                    }

                    // A declared size of exactly 32 is taken as 30. The size is then capped at 30,
                    // so each chunk gives at most 27 text bytes.
                    if (32 == (cmdData[1] - 0x80))
                    {
                        length = (ushort)(cmdData[1]-0x80-2);
                    }
                    else
                    {
                        length = (ushort)(cmdData[1] - 0x80);
                    }
                    
                    length = length > 30 ? (ushort)30 : length;

                    // Takes the payload starting at byte 2 and drops its first three bytes. For
                    // example, reply byte 1 = 0x9E gives 30 payload bytes, 27 of which are
                    // appended as text.
                    byte[] offsetRetData = cmdData[2..(length + 2)];
                    length -= 3;
                    capStringBuilder.Append(offsetRetData[3..].Str());

                    // A chunk with fewer than 26 text bytes is taken as the last one; a 27-byte
                    // chunk moves the offset on by 27 and requests again.
                    if (length < 26)
                    {
                        break;
                    }

                    offset += length;
                }

                // retStr is set only here, so an exception thrown inside the loop discards the
                // text already gathered and the method returns an empty string.
                retStr = capStringBuilder.ToString();

                stopWatch.Stop();
                TimeSpan timeSpan = stopWatch.Elapsed;
                double time = timeSpan.TotalSeconds;
                Logger.Debug($"[GetCapabilitiesString] capabilitiesString = {retStr}");
                Logger.Debug($"[GetCapabilitiesString] Span Time : {time}");
            }
            catch (Exception e)
            {
                Logger.Error($"[GetCapabilitiesString] {e}");
            }

            return retStr;
        }

        /// <summary>
        /// Requests the serial number with a 10-byte frame and returns it stripped of non-ASCII
        /// characters. The result is cut to 14 characters, or emptied when the reply is too short.
        /// </summary>
        internal string GetSerialNumber()
        {
            string retStr = string.Empty;

            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                stopWatch.Start();

                byte[] cmdData = new byte[32];
                ushort wlen = 0;

                cmdData[wlen++] = 0x6E;
                cmdData[wlen++] = 0x51;

                cmdData[wlen++] = 0x86;
                cmdData[wlen++] = 0x01;

                cmdData[wlen++] = 0xFE;
                cmdData[wlen++] = 0xEF;
                cmdData[wlen++] = 0x13;
                cmdData[wlen++] = 0x00;
                cmdData[wlen++] = 0x20;
                cmdData[wlen] = cmdData.CalcChecksum(wlen++);

                if (!GetBaseCommand("GetSN", ref cmdData, wlen))
                {
                    return retStr;
                }

                ushort length;
                // As in the capability read, a declared payload of 32 is treated as 30. The
                // payload is taken from byte 2 onward.
                if (32 == (cmdData[1] - 0x80))
                {
                    length = (ushort)(cmdData[1] - 0x80 - 2);
                }
                else
                {
                    length = (ushort)(cmdData[1] - 0x80);
                }

                retStr = cmdData[2..(length + 2)].Str();
                Logger.Debug($"[GetSN] | INFO | SN : {retStr}");

                // The pattern can match an empty run at the end of any string, so the non-ASCII
                // removal runs on every reply.
                if(Regex.IsMatch(retStr, "[^\\x00-\\x7F]*$"))
                {
                    retStr = Regex.Replace(retStr, "[^\\x00-\\x7F]", "");
                }

                // Length checks use the declared payload size, not the cleaned string. For
                // example, 0x90 gives 16, so the serial is cut to 14 characters; a size of 13
                // keeps the string as is, and anything below 13 yields an empty string.
                if (length >= 14)
                {
                    retStr = retStr.Substring(0, 14);

                }
                else if(length < 13)
                {
                    retStr = string.Empty;
                }

                stopWatch.Stop();
                TimeSpan timeSpan = stopWatch.Elapsed;
                double time = timeSpan.TotalSeconds;
                Logger.Debug($"[GetSN] | INFO | Span Time : {time}");
            }
            catch (Exception e)
            {
                Logger.Error($"[GetSN] | ERROR | {e}");
            }

            return retStr;
        }

        /// <summary>
        /// Builds and writes a frame without reading any reply. The frame is a four-byte prefix,
        /// the caller's bytes and a checksum.
        /// </summary>
        internal bool SetDDC(params byte[] cmd)
        {
            int cmdLen = cmd.Length;
            int prefixLen = 4;
            int suffixOffset = prefixLen + cmdLen;
            int len = suffixOffset + 1;

            // Prefix, payload and checksum must fit in 32 bytes, which allows at most 27 command
            // bytes.
            if (len > 32)
            {
                Logger.Debug("Command Too Long");
                return false;
            }

            byte[] prefix = new byte[prefixLen];
            prefix[0] = 0x6E;
            prefix[1] = 0x51;
            // The size byte counts the command bytes plus prefix byte 3. For example, two command
            // bytes give 0x83.
            prefix[2] = (byte)(0x80 + cmdLen + 1);
            prefix[3] = 0x03;

            byte[] data = new byte[len];
            Array.Copy(prefix, 0, data, 0, prefixLen);
            Array.Copy(cmd, 0, data, prefixLen, cmdLen);
            data[suffixOffset] = data.CalcChecksum((ushort)len);

            // On a failed write the whole frame is logged for inspection.
            if (!I2CWrite_BaseCommand(data, (ushort)len))
            {
                Logger.Debug("[SetDDC] I2CWrite Failed.");
                data.PrintData((ushort)len);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same frame layout as SetDDC, but with byte 3 set to 0x01 and the exchange run through
        /// GetBaseCommand. result is null only when the command is too long.
        /// </summary>
        internal bool GetDDC(out byte[] result, params byte[] cmd)
        {
            int cmdLen = cmd.Length;
            int prefixLen = 4;
            int suffixOffset = prefixLen + cmdLen;
            int len = suffixOffset + 1;

            if (len > 32)
            {
                Logger.Debug("Command Too Long");
                result = null;
                return false;
            }

            byte[] prefix = new byte[prefixLen];
            prefix[0] = 0x6E;
            prefix[1] = 0x51;
            prefix[2] = (byte)(0x80 + cmd.Length + 1);
            prefix[3] = 0x01;

            // result is allocated at 32 bytes so that GetBaseCommand's reply-size precondition
            // holds. The request is built in it and replaced by the reply on success.
            result = new byte[32];
            Array.Copy(prefix, 0, result, 0, prefixLen);
            Array.Copy(cmd, 0, result, prefixLen, cmdLen);
            result[suffixOffset] = result.CalcChecksum((ushort)len);

            return GetBaseCommand("GetDDC", ref result, (ushort)len);
        }
        #endregion
    }
}
