/*
 * Helpers for pruning log folders, turning version strings into numbers, parsing VCP capability
 * strings into a map from major code to a list of sub-bytes, and building time-prefixed unique
 * ids. Both AnalyseVcpString overloads run the same pipeline. They find the first prefix(...)
 * block with balanced inner parentheses and insert spaces if it has none. They then split the
 * inner text into major items, each with an optional bracketed sub-list, and validate every piece.
 * Invalid or repeated pieces are skipped with a warning rather than failing the call. The second
 * overload takes the prefix as a regex and an optional hex string that is prepended to every major
 * code.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System.Text;
using System.Net.NetworkInformation;


namespace RenmeBex.Com.Lib
{
    /// <summary>
    /// 工具类
    /// </summary>
    public class ComUtil
    {
        /// <summary>
        /// 有效的日志文件扩展名
        /// </summary>
        private static HashSet<string> ValidLogExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".txt",
            ".log"
        };

        /// <summary>
        /// Requires at least two hex digits and nothing else; the second VCP overload uses it to
        /// validate high.
        /// </summary>
        private static Regex hexRegex = new Regex("^[0-9a-fA-F]{2,}$");

        /// <summary>
        /// 清理日志文件
        /// </summary>
        /// <param name="path">要清理的文件夹路径</param>
        /// <param name="size">文件大小阈值（字节），小于此大小的文件将被保留</param>
        public static void CleanLogFiles(string path, double size = 5 * 1024 * 1024)
        {
            // A missing folder is created, and nothing is deleted on that call.
            if (!Directory.Exists(path)) //文件目录
            {
                Directory.CreateDirectory(path);
            }
            else
            {
                DirectoryInfo folder = new DirectoryInfo(path);

                foreach (FileInfo file in folder.GetFiles())
                {
                    // The extension match ignores case, so .LOG or .Txt files are candidates too.
                    // Files with any other extension are kept whatever their age or size.
                    if (!ValidLogExtensions.Contains(file.Extension)) continue;
                    // A file is deleted when it was last written more than three days ago or is
                    // larger than size. With the 5 MiB default, a 6 MiB file gives 6291456 /
                    // 5242880 = 1.2 > 1 and is deleted, while a file of exactly 5 MiB gives 1.0
                    // and is kept.
                    if (file.LastWriteTime < DateTime.Now.AddDays(-3) || (file.Length / size) > 1)
                    {
                        FileUtil.DelFile(file.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// 格式化软件版本号1.01.9 => 100109
        /// </summary>
        /// <param name="version">格式比如：1.01.9</param>
        /// <returns>格式：100109</returns>
        public string FormatSoftVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                return "0";
            // Lowercases the string, removes every 'v' and splits on dots. The first part is kept
            // as is, middle parts are padded to three digits and the last part to two. For 1.01.9
            // the parts become 1, 001 and 09, joined to 100109. Padding never truncates, so
            // 1.1234.5 gives 1123405, and a single part such as 5 returns 5 unchanged.
            string[] temp = version.ToLower().Replace("v", "").Split('.');
            for (int i = 0; i < temp.Length; i++)
            {
                if (i == 0)
                {
                    temp[i] = temp[i];
                }
                else
                {
                    if (i == temp.Length - 1)
                        temp[i] = temp[i].PadLeft(2, '0');
                    else temp[i] = temp[i].PadLeft(3, '0');
                }
            }
            return string.Join("", temp);
        }

        /// <summary>
        /// 转换显示器版本
        /// </summary>
        /// <param name="strVersion">v126.71.85.228 => 126712852281</param>
        /// <returns>
        /// 转换板子版本
        /// </returns>
        public static int ConvertMonitorVersion(string strVersion)
        {
            if (strVersion.IsNullOrEmpty())
                return 0;
            int ret = 0;
            if (int.TryParse(strVersion.ToLower().Replace("v", "").Replace(".", ""), out ret))
                return ret;
            return 0;
        }
        /// <summary>
        /// 转换老软件版本 10199转为整数
        /// </summary>
        /// <param name="strVersion">格式：10199</param>
        /// <returns></returns>
        public static int ConvertSoftVersion(string strVersion)
        {
            int ret = 0;
            if (strVersion.IsNullOrEmpty())
                return ret;
            // Pads the parts exactly as FormatSoftVersion does and then parses the result. v1.01.9
            // gives 100109, and a string without dots such as 10199 is returned as that number. A
            // joined string that does not parse as int gives 0.
            string[] temp = strVersion.ToLower().Replace("v", "").Split('.');
            for (int i = 0; i < temp.Length; i++)
            {
                if (i == 0)
                {
                    temp[i] = temp[i];
                }
                else
                {
                    if (i == temp.Length - 1)
                        temp[i] = temp[i].PadLeft(2, '0');
                    else temp[i] = temp[i].PadLeft(3, '0');
                }
            }
            if (int.TryParse(string.Join("", temp), out ret))
                return ret;
            return 0;
        }
        /// <summary>
        /// 解析方案发来的 VCP 字符串，举例： VCP(00 11 (12 34) 44 55 (0 1 2 3 4))。
        /// vcp 签名大小写都支持。
        /// VCP 元素，主项是 1 字节的 16 进制 int 类型，从 0 到 0xFF（0 到 255）；
        /// 子项是一个或多个 1 字节的 16 进制 byte 类型，从 0x00 到 0xFF（0 到 255）。
        /// 子项可以没有，多个子项使用空格分割，主项与子项中间使用空格分割、也可以没有。
        /// 如 VCP(00(12 34) 44(0) 1 2 3 4) 也能解析成功，必须有最外层的 VCP()。
        /// 其无法分割出来的字符串自动失效。 如：vcp() VCP( a 0 0 a ), VCP((1)) VCP(0000)均为无效字符串。
        /// </summary>
        /// <param name="capString">包含 ( VCP( .. .. (..) .. ) ) 字符串</param>
        /// <param name="vcpData">返回的 VCP 数据</param>
        /// <returns>是否解析成功</returns>
        public static bool AnalyseVcpString(string capString, out Dictionary<int, List<byte>> vcpData)
        {
            // vcpData is assigned before anything else, so callers always get a map. It is empty
            // on an early failure, and it keeps any entries already added when an exception is
            // caught.
            vcpData = new Dictionary<int, List<byte>>();
            try
            {
                bool hasWarning = false;
                if (string.IsNullOrEmpty(capString))
                {
                    Logger.Error("| ERROR | E1.试图解析的 VCPCode 为空。");
                    return false;
                }

                //匹配 VCP 字符串
                Match vcpMatch = Regex.Match(capString.ToUpper(), @"vcp\([^()]*(((?'parenthesesPair'\()[^()]*)+((?'-parenthesesPair'\))[^()]*)+)*(?(parenthesesPair)(?!))\)", RegexOptions.IgnoreCase);
                if (!vcpMatch.Success)
                {
                    Logger.Error("| ERROR | E2.在 \"" + capString + "\" 中找不到任何格式如 vcp() 的字符串，请检查格式");
                    return false;
                }

                string vcpString = vcpMatch.Value;
                // With no space at all, a space is inserted after each two hex digits, plus an
                // optional ')', that are followed by a character that is neither a space nor a
                // parenthesis. For example, VCP(0011(1234)44) becomes VCP(00 11(12 34) 44), so
                // every item ends up a single byte.
                if (!vcpString.Contains(' '))
                {
                    vcpString = Regex.Replace(vcpString, @"(?<vcpCode>[\dA-F]{2}\){0,1})(?=[^() ])", "${vcpCode} ", RegexOptions.IgnoreCase);
                    Logger.Warn($"| WARN |  W1.警告：试图解析的 VCP 字符串中不包含空格，将会添加空格，并失去对多字节项的支持！\r\n" +
                        $"          \"{vcpMatch.Value}\" => \"{vcpString}\"");
                    hasWarning = true;
                }

                Logger.Debug("| INFO |  1. 匹配 VCP : \"" + vcpString + "\"。");

                //匹配主项和子项
                string vcpContent = vcpString;
                // Substring(4, Length - 5) drops the four-character VCP( prefix and the final ')'.
                // Each match is a run of text without spaces or parentheses, which is the major
                // item, followed by an optional balanced (...) group on the same line.
                foreach (Match majorMatch in Regex.Matches(vcpContent.Substring(4, vcpContent.Length - 1 - 4), @"(?<majorItem>[^() ]+)(((?!(\r|\n))\s)*)(?<subItems>(\([^()]*(((?'parenthesesPair'\()[^()]*)+((?'-parenthesesPair'\))[^()]*)+)*(?(parenthesesPair)(?!))\)){0,1})", RegexOptions.IgnoreCase).Cast<Match>())
                {
                    //验证主项
                    Match majorAndSubMatch = Regex.Match(majorMatch.Value, @"^(?<majorItem>([\dA-F]{2})+)(((?!(\r|\n))\s)*)(?<subItems>(\([^()]*(((?'parenthesesPair'\()[^()]*)+((?'-parenthesesPair'\))[^()]*)+)*(?(parenthesesPair)(?!))\)){0,1})(?=[() ]|$)", RegexOptions.IgnoreCase);

                    if (!majorAndSubMatch.Success)
                    {
                        Logger.Warn($"| WARN |  W2.匹配 VCP 项失败：{vcpString} 的项不是有效的 16 进制 int 格式，或字节长度不是 2 的倍数。\r\n" +
                            $"          在：{majorMatch.Value}，\r\n" +
                            $"          在：{majorMatch.Groups["majorItem"].Value}。");
                        continue;
                    }

                    // Several byte pairs form one wider value, so 0102 parses as 0x102 = 258. More
                    // than eight hex digits overflow int and end the whole parse through the
                    // catch, which returns false.
                    int major = int.Parse(majorAndSubMatch.Groups["majorItem"].Value, System.Globalization.NumberStyles.HexNumber);
                    Logger.Debug($"| INFO |  2. 匹配 VCP 项：{majorMatch}。");

                    //匹配子项
                    Match subMatch = Regex.Match(majorAndSubMatch.Value, "^(?<majorItem>([\\dA-F]{2})+)(((?!(\\r|\\n))\\s)*)(\\((?<subItems>((((?!(\\r|\\n))\\s)*)[^() ]+)+(((?!(\\r|\\n))\\s)*))\\)$){0,1}", RegexOptions.IgnoreCase);
                    if (!subMatch.Success)
                    {
                        Logger.Warn($"| WARN |  W3.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项失败，可能字符串中包含非法字符。\r\n" +
                            $"          在：{majorAndSubMatch.Value}，\r\n" +
                            $"          在：{subMatch.Groups["subItems"].Value}。");
                    }
                    // An item with no brackets, empty brackets or nested brackets is stored with
                    // an empty list. If the major is already present, the first occurrence is
                    // kept.
                    if (string.IsNullOrWhiteSpace(subMatch.Groups["subItems"].Value))
                    {
                        Logger.Debug("| INFO |  3. VCP 项 " + subMatch.Groups["majorItem"].Value + " 不包含子项。");
                        if (vcpData.ContainsKey(major))
                        {
                            Logger.Warn($"| WARN |  W4.在 VCP 字符串中找到了重复的项，将不会保存此项和其子项！\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["majorItem"].Value}。");
                            continue;
                        }
                        vcpData.Add(major, new List<byte>());
                        continue;
                    }

                    List<byte> minors = new List<byte>();

                    // Every space-separated token in the brackets must be exactly two word
                    // characters and then exactly two hex digits. A failing token is dropped but
                    // the rest of the item is kept; for example, (0 12 G1) keeps only 0x12.
                    foreach (Match minorItem in Regex.Matches(subMatch.Groups["subItems"].Value, "[^() ]+", RegexOptions.IgnoreCase).Cast<Match>())
                    {
                        if (!Regex.IsMatch(minorItem.Value, "^\\w{2}$", RegexOptions.IgnoreCase))
                        {
                            Logger.Warn($"| WARN |  W5.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项失败，子项的字节长度不是 2。\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["subItems"].Value}，\r\n" +
                                $"          在：{minorItem.Value}。");
                            continue;
                        }
                        if (!Regex.IsMatch(minorItem.Value, "^[\\dA-F]{2}$", RegexOptions.IgnoreCase))
                        {
                            Logger.Warn($"| WARN |  W6.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项失败，不是有效的 16 进制 byte 类型。\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["subItems"].Value}，\r\n" +
                                $"          在：{minorItem.Value}。");
                            continue;
                        }

                        byte minor = byte.Parse(minorItem.Value, System.Globalization.NumberStyles.HexNumber);

                        // A repeated sub-byte keeps only its first occurrence, so (12 34 12)
                        // yields 0x12, 0x34.
                        if (minors.Contains(minor))
                        {
                            Logger.Warn($"| WARN |  W7.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项时，找到了重复的子项，将不会保存此子项\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["subItems"].Value}，\r\n" +
                                $"          在：{minorItem.Value}。");
                            hasWarning = true;
                            continue;
                        }

                        minors.Add(minor);
                    }

                    Logger.Debug("| INFO |  4. 匹配 VCP 子项：[" + string.Join(", ", minors.Select(b => $"{b:X2}").ToArray()) + "]。");

                    // Items that have sub-bytes reach this point without the earlier duplicate
                    // check, so the major is checked again here before storing.
                    if (vcpData.ContainsKey(major))
                    {
                        Logger.Warn($"| WARN |  W8.在 VCP 字符串中找到了重复的项，将不会保存此项和其子项！\r\n" +
                        $"          在：{majorAndSubMatch.Value}，\r\n" +
                        $"          在：{subMatch.Groups["majorItem"].Value}。");
                        hasWarning = true;
                        continue;
                    }

                    vcpData.Add(major, minors);
                }

                var sb = new System.Text.StringBuilder();

                foreach (var obj in vcpData)
                {
                    // Each entry ends with ", \r". Removing the last three characters drops the
                    // final separator, and a period closes the text, so "00, [12, 34], \r" ends as
                    // "00, [12, 34].".
                    sb.Append($"          {obj.Key:X2}, [{string.Join(", ", obj.Value.Select(b => $"{b:X2}").ToArray())}], \r");
                }
                if (sb.Length > 3)
                {
                    sb.Remove(sb.Length - 3, 3);
                    sb.Append('.');
                }

                Logger.Debug($"| INFO | 5. 匹配完毕的 VCP：\r\n{sb.ToString()}");

                if (hasWarning)
                {
                    Logger.Warn("| WARN |  W9.匹配过程中包含警告，请检查日志。");
                }

                // true means a VCP block was found, even if every item was skipped and vcpData is
                // empty.
                return true;

            }
            catch (Exception ex)
            {
                // Any exception, such as an overflowing major, is logged and turns into false.
                Logger.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 解析方案发来的 VCP 字符串，举例： 
        /// VCP( ... ) 或者 LUT3D( 16 .... )
        /// 示例： vcp( 61 00 02 ),8e001,0,lut3d( )
        /// patchStart = @"(vcp|lut3d)"
        /// high 限定扫描范围上限 
        /// vcp 签名大小写都支持。
        /// VCP 元素，主项是 1 字节的 16 进制 int 类型，从 0 到 0xFF（0 到 255）；
        /// 子项是一个或多个 1 字节的 16 进制 byte 类型，从 0x00 到 0xFF（0 到 255）。
        /// 子项可以没有，多个子项使用空格分割，主项与子项中间使用空格分割、也可以没有。
        /// 如 VCP(00(12 34) 44(0) 1 2 3 4) 也能解析成功，必须有最外层的 VCP()。
        /// 其无法分割出来的字符串自动失效。 如：vcp() VCP( a 0 0 a ), VCP((1)) VCP(0000)均为无效字符串。
        /// </summary>
        /// <param name="capString">包含 ( VCP( .. .. (..) .. ) ) 字符串</param>
        /// <param name="vcpData">返回的 VCP 数据</param>
        /// <returns>是否解析成功</returns>
        public static bool AnalyseVcpString(string capString, out Dictionary<int, List<byte>> vcpData, string patchStart, string high = "")
        {
            // Assigned first, as in the other overload, so vcpData is never left unassigned on any
            // return path.
            vcpData = new Dictionary<int, List<byte>>();
            try
            {
                // patchStart is inserted into the regex without escaping, so it acts as a pattern;
                // (vcp|lut3d) accepts either prefix.
                if (string.IsNullOrWhiteSpace(patchStart))
                {
                    Logger.Error("| ERROR | E0.patchStart is null or empty");
                    return false;
                }
                // A null high throws here and is caught, so the call returns false. An empty high
                // adds nothing to the major codes.
                high = high.Trim();
                if (!string.IsNullOrWhiteSpace(high))
                {
                    // A non-empty high must be an even number of hex digits, at least two. 8E
                    // passes, while 8 and 8G fail.
                    if (high.Length % 2 != 0 || !hexRegex.IsMatch(high))
                    {
                        Logger.Error("| ERROR | E0." + high + " is IsNullOrWhiteSpace or not Hex");
                        return false;
                    }
                }

                if (string.IsNullOrEmpty(capString))
                {
                    Logger.Error("| ERROR | E1.试图解析的 VCPCode 为空。");
                    return false;
                }

                //匹配 VCP 字符串   vcp( 61 00 02 )|lut3d( )
                var vcpPattern = patchStart + @"\([^()]*(((?'parenthesesPair'\()[^()]*)+((?'-parenthesesPair'\))[^()]*)+)*(?(parenthesesPair)(?!))\)";
                // Finds the first prefix(...) block with balanced inner parentheses, as in the
                // other overload. Both the prefix and the hex digits match case-insensitively.
                Match vcpMatch = Regex.Match(capString.ToUpper(), vcpPattern, RegexOptions.IgnoreCase);
                if (!vcpMatch.Success)
                {
                    Logger.Error($"| ERROR | E2.在 \"{capString}\" 中找不到任何格式如 {patchStart}() 的字符串，请检查格式");
                    return false;
                }

                bool hasWarning = false;
                string vcpString = vcpMatch.Value;
                if (!vcpString.Contains(' '))
                {
                    // Inserts a space after every two hex digits, as in the other overload, when
                    // the block has no space.
                    vcpString = Regex.Replace(vcpString, @"(?<vcpCode>[\dA-F]{2}\){0,1})(?=[^() ])", "${vcpCode} ", RegexOptions.IgnoreCase);
                    Logger.Warn($"| WARN |  W1.警告：试图解析的 VCP 字符串中不包含空格，将会添加空格，并失去对多字节项的支持！\r\n" +
                        $"          \"{vcpMatch.Value}\" => \"{vcpString}\"");
                    hasWarning = true;
                }

                Logger.Debug("| INFO |  1. 匹配 VCP : \"" + vcpString + "\"。");

                //匹配主项和子项
                var vcpContent = vcpString;
                // Skips everything up to and including the first '(' so prefixes of any length
                // work, and drops the final ')'. For LUT3D( 16 ) the inner text is " 16 ".
                int vcplength = vcpContent.IndexOf('(') + 1;
                foreach (Match majorMatch in Regex.Matches(vcpContent.Substring(vcplength, vcpContent.Length - 1 - vcplength), @"(?<majorItem>[^() ]+)(((?!(\r|\n))\s)*)(?<subItems>(\([^()]*(((?'parenthesesPair'\()[^()]*)+((?'-parenthesesPair'\))[^()]*)+)*(?(parenthesesPair)(?!))\)){0,1})", RegexOptions.IgnoreCase).Cast<Match>())
                {
                    //验证主项
                    var majorPattern = @"^(?<majorItem>([\dA-F]{2})+)(((?!(\r|\n))\s)*)(?<subItems>(\([^()]*(((?'parenthesesPair'\()[^()]*)+((?'-parenthesesPair'\))[^()]*)+)*(?(parenthesesPair)(?!))\)){0,1})(?=[() ]|$)";
                    // Same major check as the other overload: an even number of hex digits
                    // followed by a space, a parenthesis or the end.
                    Match majorAndSubMatch = Regex.Match(majorMatch.Value, majorPattern, RegexOptions.IgnoreCase);
                    if (!majorAndSubMatch.Success)
                    {
                        Logger.Warn($"| WARN |  W2.匹配 VCP 项失败：{vcpString} 的项不是有效的 16 进制 int 格式，或字节长度不是 2 的倍数。\r\n" +
                            $"          在：{majorMatch.Value}，\r\n" +
                            $"          在：{majorMatch.Groups["majorItem"].Value}。");
                        continue;
                    }

                    // high is prepended as text before hex parsing, so high 8E with item 01 gives
                    // 0x8E01 = 36353. A combined length over eight hex digits overflows, and the
                    // catch returns false.
                    int major = int.Parse(high + majorAndSubMatch.Groups["majorItem"].Value, System.Globalization.NumberStyles.HexNumber);
                    Logger.Debug($"| INFO |  2. 匹配 VCP 项：{majorMatch}。");

                    //匹配子项
                    Match subMatch = Regex.Match(majorAndSubMatch.Value, "^(?<majorItem>([\\dA-F]{2})+)(((?!(\\r|\\n))\\s)*)(\\((?<subItems>((((?!(\\r|\\n))\\s)*)[^() ]+)+(((?!(\\r|\\n))\\s)*))\\)$){0,1}", RegexOptions.IgnoreCase);
                    if (!subMatch.Success)
                    {
                        Logger.Warn($"| WARN |  W3.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项失败，可能字符串中包含非法字符。\r\n" +
                            $"          在：{majorAndSubMatch.Value}，\r\n" +
                            $"          在：{subMatch.Groups["subItems"].Value}。");
                    }
                    // A bracket-less item maps to an empty list, and the first occurrence of a
                    // combined major code wins.
                    if (string.IsNullOrWhiteSpace(subMatch.Groups["subItems"].Value))
                    {
                        Logger.Debug("| INFO |  3. VCP 项 " + subMatch.Groups["majorItem"].Value + " 不包含子项。");
                        if (vcpData.ContainsKey(major))
                        {
                            Logger.Warn($"| WARN |  W4.在 VCP 字符串中找到了重复的项，将不会保存此项和其子项！\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["majorItem"].Value}。");
                            continue;
                        }
                        vcpData.Add(major, new List<byte>());
                        continue;
                    }

                    List<byte> minors = new List<byte>();

                    // Each token must be two hex digits; other tokens are skipped one by one
                    // without rejecting the item.
                    foreach (Match minorItem in Regex.Matches(subMatch.Groups["subItems"].Value, "[^() ]+", RegexOptions.IgnoreCase).Cast<Match>())
                    {
                        if (!Regex.IsMatch(minorItem.Value, "^\\w{2}$", RegexOptions.IgnoreCase))
                        {
                            Logger.Warn($"| WARN |  W5.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项失败，子项的字节长度不是 2。\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["subItems"].Value}，\r\n" +
                                $"          在：{minorItem.Value}。");
                            continue;
                        }
                        if (!Regex.IsMatch(minorItem.Value, "^[\\dA-F]{2}$", RegexOptions.IgnoreCase))
                        {
                            Logger.Warn($"| WARN |  W6.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项失败，不是有效的 16 进制 byte 类型。\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["subItems"].Value}，\r\n" +
                                $"          在：{minorItem.Value}。");
                            continue;
                        }

                        byte minor = byte.Parse(minorItem.Value, System.Globalization.NumberStyles.HexNumber);

                        // Repeated sub-bytes keep only their first occurrence.
                        if (minors.Contains(minor))
                        {
                            Logger.Warn($"| WARN |  W7.匹配 VCP 项 {majorAndSubMatch.Groups["majorItem"].Value} 的子项时，找到了重复的子项，将不会保存此子项\r\n" +
                                $"          在：{majorAndSubMatch.Value}，\r\n" +
                                $"          在：{subMatch.Groups["subItems"].Value}，\r\n" +
                                $"          在：{minorItem.Value}。");
                            hasWarning = true;
                            continue;
                        }

                        minors.Add(minor);
                    }

                    Logger.Debug("| INFO |  4. 匹配 VCP 子项：[" + string.Join(", ", minors.Select(b => $"{b:X2}").ToArray()) + "]。");

                    // Checked again because items with sub-bytes skipped the earlier duplicate
                    // check; codes that differ only in high never collide, since high is the same
                    // for all of them.
                    if (vcpData.ContainsKey(major))
                    {
                        Logger.Warn($"| WARN |  W8.在 VCP 字符串中找到了重复的项，将不会保存此项和其子项！\r\n" +
                        $"          在：{majorAndSubMatch.Value}，\r\n" +
                        $"          在：{subMatch.Groups["majorItem"].Value}。");
                        hasWarning = true;
                        continue;
                    }

                    vcpData.Add(major, minors);
                }

                var sb = new System.Text.StringBuilder();

                foreach (var obj in vcpData)
                {
                    sb.Append($"          {obj.Key:X2}, [{string.Join(", ", obj.Value.Select(b => $"{b:X2}").ToArray())}], \r");
                }
                // Drops the trailing ", \r" of the last entry and ends the list with a period.
                if (sb.Length > 3)
                {
                    sb.Remove(sb.Length - 3, 3);
                    sb.Append('.');
                }

                Logger.Debug($"| INFO | 5. 匹配完毕的 VCP：\r\n{sb.ToString()}");

                if (hasWarning)
                {
                    Logger.Warn("| WARN |  W9.匹配过程中包含警告，请检查日志。");
                }

                // true even when no item survived validation and vcpData is empty.
                return true;

            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 生成UUID
        /// </summary>        
        /// <returns>UUID</returns>
        public static string CreateUUID()
        {
            Guid guid = Guid.NewGuid();
            // Milliseconds since the Unix epoch, written below as uppercase hex with no padding.
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string hexTimestamp = timestamp.ToString("X");
            // The id is the hex timestamp followed by the 32 lowercase hex digits of a new GUID
            // without hyphens. Its length varies with the number of digits in the timestamp.
            return $"{hexTimestamp}{guid.ToString("N")}";
        }
    }
}
