/*
 * Static helpers for the update flow: raw file reading, byte and char conversion, hex and framed
 * debug logging, a retry loop with growing pauses, XOR checksums, display-name trimming and
 * firmware package handling. A package passes IsCompressedFile and IsFileType, which check both
 * the extension and the first two bytes. It is then unpacked into one shared FirmwareExtract
 * folder under the user's documents folder, which CreateExtractTempFile wipes and recreates before
 * every extraction. Every archive entry is first checked by IsInsideFolder. Because the folder is
 * emptied each time, paths returned by an earlier ExtractBinFiles or ExtractUnixAppFile call
 * disappear at the next call.
 */
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using SharpCompress.Archives;
using Zalmenia.MacOTA.Lib.Model;

namespace Zalmenia.MacOTA.Lib.Helper;

public static class CommonHelper
{
    #region Public Function

    /// <summary>
    /// Copies the whole file into arrayGet in chunks of at most iLengthOnceRead bytes, setting
    /// iGetLength to the total copied after each chunk. Example: a 2500-byte file with the default
    /// 1024 is read as 1024, 1024, then 452 bytes. arrayGet must already hold the full file length;
    /// a shorter array makes Array.Copy throw, which is logged and returns false with iGetLength at
    /// the last completed chunk. An empty file skips the loop and returns true with iGetLength
    /// unchanged.
    /// </summary>
    public static bool FileBinaryReader(string filePathName, [In][Out] byte[] arrayGet, ref uint iGetLength, int iLengthOnceRead = 1024)
    {
        try
        {
            using FileStream _myfs = new FileStream(filePathName, FileMode.Open);
            using BinaryReader _binReader = new BinaryReader(_myfs);
            int _idx = 0;

            while (_myfs.Length > _idx)
            {
                int _lengthOnceRead = (_myfs.Length - _idx) < iLengthOnceRead ? ((int)_myfs.Length - _idx) : iLengthOnceRead;
                Array.Copy(_binReader.ReadBytes(_lengthOnceRead), 0, arrayGet, _idx, _lengthOnceRead);
                _idx += _lengthOnceRead;

                iGetLength = (uint)_idx;
            }
        }
        catch (Exception ex)
        {
            Logger.Error($"[FileBinaryReader] {ex}");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stops at the first NUL and drops everything after it, unlike Str(char[]), which skips each
    /// NUL and keeps reading.
    /// </summary>
    public static string StrInfoCombination(char[] byArray)
    {
        string _str = string.Empty;

        for (int _i = 0; _i < byArray.Length; _i++)
        {
            if (byArray[_i] == 0)
                break;
            _str += byArray[_i].ToString();
        }
        return _str;
    }

    /// <summary>
    /// The body length is data[1] minus 0x80. Copying starts at index 6 when data[5] is zero and at
    /// index 5 otherwise, and it takes the body length minus (start - 2) bytes, so the tail of the
    /// result stays zero. Example: data[1] = 0x88 and data[5] = 0x02 give an 8-byte array holding
    /// data[5] through data[9] followed by three zeros. A data[1] below 0x80 makes the size
    /// negative and the allocation throws OverflowException.
    /// </summary>
    public static byte[] GetStandardContent(this byte[] data)
    {
        byte[] _dataBody = new byte[data[1] - 0x80];
        int _startIndex = (data[5] == 0) ? 6 : 5;
        Array.Copy(data, _startIndex, _dataBody, 0, _dataBody.Length - (_startIndex - 2));
        return _dataBody;
    }

    /// <summary>
    /// Byte[] ToASCII
    /// </summary>
    public static string Str(this byte[] chars)
    {
        // Encoding.ASCII turns each byte above 0x7F into '?', and the char overload then removes
        // the NULs.
        return Encoding.ASCII.GetChars(chars).Str();
    }
    /// <summary>
    /// Char[] ToASCII
    /// </summary>
    public static string Str(this char[] chars)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in chars)
        {
            if (c != 0)
            {
                builder.Append(c);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Logs the first printLength bytes as two-digit uppercase hex separated by spaces inside
    /// brackets, so bytes 0x01 and 0xAB give "[01 AB]". A printLength larger than the array logs
    /// nothing, and zero or a negative value logs "[]".
    /// </summary>
    public static void PrintData(this byte[] data, int printLength)
    {
        if (printLength > data.Length)
        {
            return;
        }
        try
        {
            StringBuilder _sb = new StringBuilder();
            _sb.Append('[');
            for (int _i = 0; _i < printLength; _i++)
            {
                if (_i != 0)
                    _sb.Append(' ');
                _sb.Append($"{data[_i]:X2}");
            }
            _sb.Append(']');
            Logger.Debug($"{_sb}");
        }
        catch (Exception ex)
        {
            Logger.Debug($"PrintData Error: {ex}");
        }
    }

    /// <summary>
    /// 尝试执行动作，直到成功或最大尝试次数已达上限
    /// </summary>
    /// <param name="predicate">要反复执行的操作</param>
    /// <param name="count">次数</param>
    /// <param name="timeout">超时时间，毫秒为单位</param>
    /// <returns>如果失败返回 <see langword="false"/>.</returns>
    public static bool TryActionRepeat(Func<bool> predicate, int count, int timeout)
    {
        int _tryCount = 0;

        while (_tryCount < count)
        {
            if (predicate.Invoke())
            {
                return true;
            }
            _tryCount++;
            // The pause grows linearly and also follows the last failed try: count 3 with timeout
            // 100 sleeps 100, 200 and 300 ms, 600 ms in all, before false is returned.
            Thread.Sleep((_tryCount) * timeout); //重试次数越多，间隔越长
        }
        // With a count of zero or more, the loop can only end here with _tryCount equal to count,
        // which gives false. A negative count skips the loop and returns true without calling
        // predicate.
        if (_tryCount == count)
            return false;
        else
            return true;
    }

    /// <summary>
    /// The sequence is enumerated twice, once by Any and once by First, so the result relies on
    /// both passes yielding the same items. value is default(T) when nothing matches.
    /// </summary>
    public static bool TryGetIEnumerableValue<T>(IEnumerable<T> ienumerable, Predicate<T> filter, out T value)
    {
        if (ienumerable.Where((element) => filter(element)).Any()!)
        {
            value = ienumerable.First((element) => filter(element));
            return true;
        }
        else
        {
            value = default;
            return false;
        }
    }

    /// <summary>
    /// Extracts firmware .bin files from a package or returns the file itself if not needed.
    /// 
    /// If the given file is a ZIP firmware package, it is extracted to the extraction directory,
    /// and the .bin files found in it are returned.
    /// 
    /// If the given file is a .bin file, it is returned alone.
    /// 
    /// In all other cases, false is returned and the list is empty.
    /// </summary>
    /// <param name="path">The file to extract from or return.</param>
    /// <param name="result">The .bin files found; empty on failure.</param>
    /// <returns>True if the package was extracted or the file is a .bin file, false otherwise.</returns>
    public static bool ExtractBinFiles(string path, out List<string> result)
    {
        // A .rar file passes IsCompressedFile but fails the ZIP header check. A rar file, or a
        // folder that could not be created, falls through to the error log and returns false with
        // an empty list. A missing .zip or .rar path throws from IsFileType outside the try block,
        // and the exception reaches the caller.
        if (IsCompressedFile(path))
        {
            if (IsFileType(path, ((int)FileHeaders.ZIP).ToString()))
            {
                try
                {
                    string folderTemp;
                    lock (CheckDirectoryLock)
                    {
                        folderTemp = CreateExtractTempFile();
                    }

                    if (!string.IsNullOrEmpty(folderTemp))
                    {
                        using SharpCompress.Archives.IArchive archive = SharpCompress.Archives.ArchiveFactory.Open(path);

                        foreach (SharpCompress.Archives.IArchiveEntry entry in archive.Entries)
                        {
                            if (!entry.IsDirectory)
                            {
                                if (!IsInsideFolder(folderTemp, entry.Key))
                                {
                                    Logger.Error("[ExtractFile] Skip Zip Entry : " + entry.Key);
                                    continue;
                                }
                                Logger.Debug("[ExtractFile] Extract Zip File : " + entry.Key);
                                entry.WriteToDirectory(folderTemp, new SharpCompress.Common.ExtractionOptions()
                                {
                                    ExtractFullPath = true,
                                    Overwrite = true
                                });
                            }
                        }

                        // Because the folder was emptied just before, this finds only the .bin
                        // files from this archive, at any depth. An archive with none still
                        // returns true with an empty list.
                        string[] files = Directory.GetFiles(folderTemp, "*.bin", SearchOption.AllDirectories);

                        result = files.ToList();

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error($"[ExtractFile] 在试图解压文件时发生了异常：{ex}");
                    result = new List<string>();
                    return false;
                }
            }
        }
        else if (object.Equals(Path.GetExtension(path), ".bin"))
        {
            result = new()
            {
                path
            };

            return true;
        }

        Logger.Error("[ExtractFile] 在试图获取 bin 文件时发生了错误, " + path + " 不是ZIP压缩文件");

        result = new();

        return false;
    }

    /// <summary>
    /// Success also needs at least one .bin file, so an archive without one gives false. The first
    /// path in the order from Directory.GetFiles is returned.
    /// </summary>
    public static bool ExtractBinFile(string path, out string result)
    {
        List<string> binFiles;

        if (ExtractBinFiles(path, out binFiles) && binFiles.Count > 0)
        {
            result = binFiles[0];

            return true;
        }

        result = string.Empty;

        return false;
    }

    /// <summary>
    /// Unpacks the ZIP as ExtractBinFiles does, then returns the first file in enumeration order
    /// that IsMachO accepts, after running chmod +x on it. A plain file that is not an archive is
    /// never accepted, and an archive with no Mach-O file returns false.
    /// </summary>
    public static bool ExtractUnixAppFile(string path, out string app)
    {
        if (IsCompressedFile(path))
        {
            if (IsFileType(path, ((int)FileHeaders.ZIP).ToString()))
            {
                try
                {
                    string folderTemp;
                    lock (CheckDirectoryLock)
                    {
                        folderTemp = CreateExtractTempFile();
                    }

                    if (!string.IsNullOrEmpty(folderTemp))
                    {
                        using SharpCompress.Archives.IArchive archive = SharpCompress.Archives.ArchiveFactory.Open(path);

                        foreach (SharpCompress.Archives.IArchiveEntry entry in archive.Entries)
                        {
                            if (!entry.IsDirectory)
                            {
                                if (!IsInsideFolder(folderTemp, entry.Key))
                                {
                                    Logger.Error("[ExtractFile] Skip Zip Entry : " + entry.Key);
                                    continue;
                                }
                                Logger.Debug("[ExtractFile] Extract Zip File : " + entry.Key);
                                entry.WriteToDirectory(folderTemp, new SharpCompress.Common.ExtractionOptions()
                                {
                                    ExtractFullPath = true,
                                    Overwrite = true
                                });
                            }
                        }

                        foreach (string filePath in Directory.EnumerateFiles(folderTemp, "*", SearchOption.AllDirectories))
                        {
                            if (IsMachO(filePath))
                            {
                                Process proc = new()
                                {
                                    StartInfo =
                                    {
                                        FileName = "/bin/chmod",
                                        UseShellExecute = false
                                    }
                                };
                                // ArgumentList passes each argument on its own, so a path
                                // containing spaces reaches chmod whole. WaitForExit lets the mode
                                // change finish before the path is returned.
                                proc.StartInfo.ArgumentList.Add("+x");
                                proc.StartInfo.ArgumentList.Add(filePath);
                                proc.Start();
                                proc.WaitForExit();

                                app = filePath;

                                return true;
                            }
                        }
                        Logger.Error("[ExtractFile] 未找到任何可执行的文件");
                        app = string.Empty;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error($"[ExtractFile] 在试图解压文件时发生了异常：{ex}");
                    app = string.Empty;
                    return false;
                }
            }
        }

        Logger.Error("[ExtractFile] " + path + " 不是ZIP压缩文件");

        app = string.Empty;

        return false;
    }

    #endregion

    #region Internal Function

    internal static readonly object CheckDirectoryLock = new();

    /// <summary>
    /// Each value is the decimal text of a file's first byte followed by that of its second byte,
    /// the form IsFileType compares against. Several names share one value, so converting a value
    /// back may yield any of those names.
    /// </summary>
    internal enum FileHeaders : int
    {
        JPG = 255216,
        GIF = 7173,
        BMP = 6677,
        TIFF = 7373,
        PNG = 13780,
        COM = 7790,
        EXE = 7790,
        DLL = 7790,
        RAR = 8297,
        ZIP = 8075,
        XML = 6063,
        HTML = 6033,
        ASPX = 239187,
        CS = 117115,
        JS = 119105,
        TXT = 210187,
        SQL = 255254,
        BAT = 64101,
        BTSEED = 10056,
        RDP = 255254,
        PSD = 5666,
        PDF = 3780,
        CHM = 7384,
        LOG = 70105,
        REG = 8269,
        HLP = 6395,
        DOC = 208207,
        XLS = 208207,
        DOCX = 208207,
        XLSX = 208207
    }

    /// <summary>
    /// The extension is tested first, so IsFileType opens only files named .zip or .rar.
    /// </summary>
    internal static bool IsCompressedFile(string file)
    {
        if (object.Equals(System.IO.Path.GetExtension(file).ToLower(), ".zip") && IsFileType(file, ((int)FileHeaders.ZIP).ToString()))
        {
            return true;
        }
        else
        {
            return System.IO.Path.GetExtension(file).ToLower() == ".rar" && IsFileType(file, ((int)FileHeaders.RAR).ToString());
        }
    }

    /// <summary>
    /// Accepts the 64-bit and fat Mach-O magic numbers in both byte orders. The 32-bit thin magic
    /// numbers are not in the list.
    /// </summary>
    internal static bool IsMachO(string path)
    {
        using var fs = File.OpenRead(path);

        Span<byte> magic = stackalloc byte[4];

        fs.Read(magic);

        return magic.SequenceEqual(new byte[] { 0xCF, 0xFA, 0xED, 0xFE }) ||   // MH_MAGIC_64
               magic.SequenceEqual(new byte[] { 0xFE, 0xED, 0xFA, 0xCF }) ||   // MH_CIGAM_64
               magic.SequenceEqual(new byte[] { 0xCA, 0xFE, 0xBA, 0xBE }) ||   // FAT_MAGIC
               magic.SequenceEqual(new byte[] { 0xBE, 0xBA, 0xFE, 0xCA });     // FAT_CIGAM
    }

    /// <summary>
    /// GetFullPath collapses ".." segments, and the entry is accepted only if the resolved path
    /// still starts with the folder path. The added separator stops a sibling such as
    /// FirmwareExtractX from passing the prefix test. Example: key "a/../../x.bin" resolves to the
    /// documents folder itself and is rejected. A rooted key makes Combine return the key alone, so
    /// it is rejected too.
    /// </summary>
    private static bool IsInsideFolder(string folder, string? entryKey)
    {
        if (string.IsNullOrEmpty(entryKey))
            return false;

        string basePath = System.IO.Path.GetFullPath(folder);
        if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar))
            basePath += System.IO.Path.DirectorySeparatorChar;

        string target = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, entryKey));
        return target.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// If CreateDirectory throws, the error is logged but the path is still returned. Callers see
    /// an empty string only when building the path itself fails.
    /// </summary>
    internal static string CreateExtractTempFile()
    {
        RemoveExtractTempFile();

        string strTemp = string.Empty;

        lock (CheckDirectoryLock)
        {
            try
            {
                strTemp = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "FirmwareExtract");
                
                Directory.CreateDirectory(strTemp);
            }
            catch (Exception ex)
            {
                Logger.Error($"[ExtractFile] {ex}");
            }
        }

        return strTemp;
    }
    
    /// <summary>
    /// A failed delete is only logged and leaves the old contents in place, and
    /// CreateExtractTempFile then goes on using that folder.
    /// </summary>
    internal static void RemoveExtractTempFile()
    {
        string strTemp = System.IO.Path.Join(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "FirmwareExtract");

        try
        {
            if (System.IO.Directory.Exists(strTemp))
            {
                System.IO.Directory.Delete(strTemp, recursive: true);
            }
        }
        catch (Exception ex)
        {
            // 忽略删除异常，可记录日志
            Logger.Error($"[ExtractFile] {ex}");
        }
    }

    /// <summary>
    /// Joins the decimal values of the first two bytes as text, so bytes 0x1F and 0x08 give "31" +
    /// "8" = "318", and compares the result with sClassCode. A file shorter than two bytes makes
    /// ReadByte throw; this is logged and the partial text is still compared. A null path returns
    /// false, while a missing file throws from the FileStream constructor to the caller.
    /// </summary>
    internal static bool IsFileType(string sFilePath, string sClassCode)
    {
        if (sFilePath != null)
        {
            using (FileStream fs = new FileStream(sFilePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    string fileCode = "";
                    try
                    {
                        byte b = reader.ReadByte();
                        fileCode = b.ToString();
                        byte fileCodeSmall = reader.ReadByte();
                        fileCode += fileCodeSmall.ToString();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"[IsFileType] 在试图判断文件类型时产生了异常：{ex}");
                    }
                    if (fileCode == sClassCode)
                        return true;
                }
            }
        }
        return false;
    }

    #endregion

    #region Device Function

    /// <summary>
    /// 获取显示器型号/始祖鸟型号
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string? GetSimpleName(string? name)
    {
        // Null or empty input gives an empty string, so the result is never null despite the
        // nullable type. Otherwise one of the two three-letter prefixes below is dropped, in any
        // case, then whitespace and leading underscores are trimmed, so "<prefix>_27E1N" becomes
        // "27E1N".
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }
        string temp = name;
        string upper = name.ToUpper();
        if (upper.StartsWith("PHL") || upper.StartsWith("AOC"))
        {
            temp = name[3..];
        }
        temp = temp.Trim().TrimStart('_');
        return temp;
    }

    #endregion

    #region Extension Function

    /// <summary>
    /// 异或校验
    /// </summary>
    /// <param name="data">待进行校验的数据</param>
    /// <returns>数据的异或校验结果</returns>
    public static byte CalcChecksum(this byte[] data, int length = -1)
    {
        // XORs the first length bytes, or all of them when length is negative, as with the default
        // -1. Example: { 0x12, 0x34 } gives 0x26. Null or empty data returns 0 whatever length is
        // given, and a length past the end throws IndexOutOfRangeException.
        if (data == null || data.Length == 0)
            return 0x00;

        if (length < 0)
            length = data.Length;

        byte result = 0x00;
        for (int i = 0; i < length; i++)
        {
            result ^= data[i];
        }
        return result;
    }

    #endregion

    #region Display data

    /// <summary>
    /// 拼装摆件内容<br/>
    /// 将待拼装内容添加到* **,总长度35
    /// </summary>
    /// <param name="content">待拼装内容</param>
    /// <returns>拼装后的内容</returns>
    private static string AddStar(string content)
    {
        // Empty content gives "* " plus 33 alternating characters that begin and end with "*", 35
        // in all. Other content is padded with spaces and closed with "*" to 35 characters, so
        // "Ver" gives "* Ver", 29 spaces, then "*". Content longer than 32 characters gets no
        // padding and the line grows past 35.
        string result = "* ";
        if (string.IsNullOrEmpty(content))
        {
            for (int i = 33; i > 0; i--)
            {
                result += (i % 2 == 0) ? " " : "*";
            }
        }
        else
        {
            result += content;
            for (int i = 35 - result.Length - 1; i > 0; i--)
            {
                result += " ";
            }
            result += "*";
        }
        return result;
    }

    /// <summary>
    /// 打印显示器传回的数据
    /// </summary>
    public static void PrintMonitorDeviceData(MonitorDeviceData device)
    {
        // Prints a star row, one framed row per field, then a closing star row. "Not Ready For
        // OTA" is added only when IsReadyForFirmwareUpdate is false.
        Logger.Debug(AddStar(""));
        Logger.Debug(AddStar("ModelName: " + device.ModelName));
        Logger.Debug(AddStar("BomString: " + device.Bom));
        Logger.Debug(AddStar("Version: " + device.Version));
        Logger.Debug(AddStar($"DualImageBank: 0x{device.DualImageBank:X2}"));
        Logger.Debug(AddStar("ScalerName: " + device.ScalerName));
        Logger.Debug(AddStar($"VID: 0x{device.VID:X4}, PID: 0x{device.PID:X4}"));
        Logger.Debug(AddStar($"Hub-Scaler: {device.HubType}-{device.ScalerType}"));
        if (!device.IsReadyForFirmwareUpdate)
        {
            Logger.Debug(AddStar("Not Ready For OTA"));
        }
        Logger.Debug(AddStar(""));
        Logger.Debug("\n");
    }
    #endregion

    #region Component data

    /// <summary>
    /// Reading ConnectedMonitor.Bom needs a non-null monitor; a null one raises
    /// NullReferenceException.
    /// </summary>
    public static void PrintMonitorComponentData(ComponentDeviceData device)
    {
        Logger.Debug(AddStar(""));
        Logger.Debug(AddStar($"DeviceType: {device.DeviceType}"));
        Logger.Debug(AddStar("MonitorBom: " + device.ConnectedMonitor.Bom));
        Logger.Debug(AddStar("Version: " + device.Version));
        Logger.Debug(AddStar($"VID: 0x{device.VID:X4}, PID: 0x{device.PID:X4}"));
        Logger.Debug(AddStar("Brand: " + device.Brand));
        if (!device.IsReadyForFirmwareUpdate)
        {
            Logger.Debug(AddStar("Not Ready For OTA"));
        }
        Logger.Debug(AddStar(""));
        Logger.Debug("\n");
    }

    #endregion
}
