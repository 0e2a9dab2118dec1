/*
 * Static extension helpers that convert objects, strings, byte arrays and enums, wrap file-path
 * and XML lookups, and serialize through Json.NET. Most converters swallow failures and return a
 * fallback such as 0, null, an empty string or DateTime.MinValue, so callers cannot tell a failure
 * from a real zero. The JSON helpers form a chain: ToCloning and ToObject serialize with
 * JsonSerialize and read back through JsonDeserialize, with one static lock held by some
 * overloads, while the type-tagged variants share one settings object. Enum helpers read
 * DescriptionAttribute text and build EnumItem lists that sort by value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections;
using System.Xml;

namespace RenmeBex.Com.Lib
{

    /// <summary>
    /// 扩展器
    /// </summary>
    public static class Extension
    {
        #region 序列化

        /// <summary>
        /// Held by the two JsonSerialize extension overloads and by
        /// JsonDeserialize&lt;T&gt;(object), so calls through them run one at a time across
        /// threads; the converter-array and type-tagged methods do not take it.
        /// </summary>
        static object _jsonLock = new object();
        #endregion 序列化类

        #region 基础类型相关
        /// <summary>
        /// object转换为byte
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte ToByte(this object obj)
        {
            // Convert.ToByte returns 0 for null; values outside 0..255 such as 300, or text that
            // is not a number, throw and are logged before 0 is returned.
            try
            {
                return Convert.ToByte(obj);
            }
            catch (Exception exp)
            {
                Logger.Exception(exp);
                return 0;
            }
        }

        /// <summary>
        /// int值转byte数组
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static byte[] ToBytes(this int val)
        {
            // Bytes come out in the machine's byte order, so on a little-endian host 1 becomes
            // {1,0,0,0}; the catch path returns four zero bytes.
            try
            {
                return BitConverter.GetBytes(val);
            }
            catch (Exception exp)
            {
                Logger.Exception(exp);
                return new byte[4];
            }
        }

        /// <summary>
        /// byte数组转字符串
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="split"></param>
        /// <returns></returns>
        public static string ToStringEx(this byte[] buf, string split = " ")
        {
            // A null or empty array gives an empty string; otherwise each byte becomes two
            // uppercase hex digits joined by split, e.g. {0x0A,0xFF} gives "0A FF".
            if (buf.AnyEx())
            {
                return string.Join(split, buf.Select(d =>
                {
                    // 格式化成字节的16进制字符串，不能使用ToString()。
                    return $"{d:X2}";
                }));
            }
            return "";
        }

        /// <summary>
        /// string转换为bool 
        /// </summary>
        /// <returns></returns>
        public static bool ToBool(this string str)
        {
            bool blResult = false;
            // bool.TryParse accepts only "true" or "false" in any case, with surrounding spaces
            // allowed, so "1", "yes" and null all give false.
            return bool.TryParse(str, out blResult) ? blResult : false;
        }

        /// <summary>
        /// bool?转换为bool
        /// </summary>
        /// <returns></returns>
        public static bool TryBool(this bool? boolObj)
        {
            // Null counts as false.
            if (boolObj == null)
            {
                return false;
            }
            else
            {
                return boolObj.Value;
            }
        }

        /// <summary>
        /// 数组转换为list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static List<T> ToList<T>(this T[] ts)
        {
            var list = new List<T>();
            try
            {
                // A null array gives an empty list instead of throwing; elements are copied in
                // their original order.
                if (ts == null)
                {
                    return list;
                }
                foreach (var t in ts)
                {
                    list.Add(t);
                }
                return list;
            }
            catch
            {
                return new List<T>();
            }
        }


        /// <summary>
        /// IEnumerable是否有元素。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool AnyEx<T>(this IEnumerable<T> source)
        {
            // Null-safe Any: a null sequence counts as empty instead of throwing.
            if (source == null)
            {
                return false;
            }
            return source.Any();
        }

        /// <summary>
        /// IEnumerable是否有元素。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static bool AnyEx<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
            {
                return false;
            }
            // Only a null source is tolerated; the predicate itself must still be non-null.
            return source.Any(predicate);
        }

        /// <summary>
        /// 字符串是否属于args中的一个
        /// </summary>
        /// <param name="str">The current string</param>
        /// <param name="args">argument list, case sensitive</param>
        /// <returns>true if the current string inside list</returns>
        public static bool Belongs(this string str, params string[] args)
        {
            // Matches by default string equality, which is ordinal and case-sensitive, so "A" does
            // not belong to {"a"}; a null str matches a null entry, and a null args array throws.
            return args.Contains(str);
        }

        /// <summary>
        /// 将表示十六进制值的字符的字符串转换为8位无符号整数
        /// </summary>
        /// <param name="hexstr">表示 8 位无符号整数的十六进制值字符串；它可以具有前缀 &ldquo;0x&rdquo; 或 &ldquo;0X&rdquo;。
        /// 如果 hex.Length! 为 2 的整数倍时去最后个字符处理</param>
        /// <returns>等效于 hex 中位于基数 16 的数字的 8 位无符号整数</returns>
        public static byte[] HexStringToBytes(this string hexstr)
        {
            // Delegates with no separator, so the string is read two characters at a time.
            return HexStringToBytes(hexstr, null);
        }
        /// <summary>
        /// 将表示十六进制值的字符的字符串转换为8位无符号整数
        /// </summary>
        /// <param name="hexstr">表示 8 位无符号整数的十六进制值字符串；它可以具有前缀 &ldquo;0x&rdquo; 或 &ldquo;0X&rdquo;。
        /// 如果 hex.Length! 为 2 的整数倍时去最后个字符处理</param>
        /// <param name="split">(可选 default is null)分隔符，类型：String 如果分隔符为 null 或是长度为零的字符串，hex 中的所有空白字符都将被忽略。</param>
        /// <returns>等效于 hex 中位于基数 16 的数字的 8 位无符号整数</returns>
        public static byte[] HexStringToBytes(this string hexstr, string split)
        {
            List<byte> result = new List<byte>();
            // With a separator, each non-empty piece is parsed as one hex byte, e.g. "0A-FF" split
            // on "-" gives {0x0A,0xFF}; a piece above FF throws.
            if (!string.IsNullOrEmpty(split))
            {
                foreach (var item in hexstr.Split(new string[] { split },
                    StringSplitOptions.RemoveEmptyEntries))
                {
                    result.Add(Convert.ToByte(item, 16));
                }
            }
            else
            {
                // Without a separator the string is consumed in pairs and the loop stops once
                // fewer than two characters remain, so an odd trailing digit is dropped: "0A1B2"
                // gives {0x0A,0x1B}. Parse errors are not caught and reach the caller.
                while (hexstr.Length > 1)
                {
                    string item = hexstr.Substring(0, 2);
                    result.Add(byte.Parse(item, System.Globalization.NumberStyles.HexNumber));
                    hexstr = hexstr.Substring(2);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 用于将字节代码转化成String类型表示形式
        /// </summary>
        /// <param name="bytes">byte[] 字节代码</param>
        /// <param name="split">类型：String 分隔符，用于连接十六进制字符串</param>
        /// <returns>返回拼接16进制字符串结果 类型：String。</returns>
        public static string ToHexString(this byte[] bytes, string split)
        {
            // bytes must be non-null here, and split appears only between bytes: {1,2} with ":"
            // gives "01:02".
            List<string> result = new List<string>();
            foreach (byte item in bytes)
            {
                result.Add(item.ToString("X2"));
            }
            return string.Join(split, result.ToArray());
        }

        /// <summary>
        /// 如果大小小于0则为0，大于100则为100
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int KeepValue0_100(this int val)
        {
            // Clamps into 0..100: -5 gives 0, 150 gives 100, and 42 stays 42.
            if (val < 0)
            {
                return 0;
            }
            else if (val > 100)
            {
                return 100;
            }

            return val;
        }

        /// <summary>
        /// 如果大小小于0则为0，大于100则为100
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int KeepValue0_100(this object obj)
        {
            // Converts first with ToInt32(object), so null or unconvertible input becomes 0 before
            // clamping, and a double such as 99.5 rounds to even (100).
            int val = obj.ToInt32();

            if (val < 0)
            {
                return 0;
            }
            else if (val > 100)
            {
                return 100;
            }

            return val;
        }

        /// <summary>
        /// object转成DateTime
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns> 
        public static DateTime ToDateTime(this object obj)
        {
            try
            {
                // Convert.ToDateTime returns DateTime.MinValue for a null object; parse failures
                // or non-date types are caught and also yield DateTime.MinValue.
                return Convert.ToDateTime(obj);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// object转成DateTime 
        /// 返回结果为DateTime.MinValue 表示转换失败
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns> 
        public static DateTime ToDateTime(this string str)
        {
            DateTime dtResult;
            // Parsing follows the current culture; a failed parse and text that parses to
            // DateTime.MinValue look the same to callers.
            if (DateTime.TryParse(str, out dtResult))
            {
                return dtResult;
            }
            return DateTime.MinValue;
        }
        /// <summary>
        /// 由时间戳得到时间 把时间戳的s形成毫秒的方法 lTime为TimeStamp值 将Unix时间戳TimeStamp转化为东八区时间
        /// </summary>
        /// <param name="lTime"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(this long lTime)
        {
            try
            {
                // The result is wall-clock time at a fixed UTC+8 offset: the Unix epoch is shifted
                // eight hours, then lTime seconds are added as ticks (10,000,000 per second), so
                // 3600 gives 09:00 on the epoch's first day. Results out of DateTime's range throw
                // and become DateTime.MinValue.
                DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddHours(8);
                // Kind is cleared so later ToUniversalTime or ToLocalTime calls do not treat the
                // shifted value as UTC.
                startTime = DateTime.SpecifyKind(startTime, DateTimeKind.Unspecified);
                TimeSpan toNow = new TimeSpan(lTime * 10000000);
                return startTime.Add(toNow);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        ///<summary>
        /// 获取时间戳(10位数)
        ///</summary>
        ///<param name="time">时间</param>
        ///<returns></returns>
        public static int ToTimestamp(this System.DateTime time)
        {
            // Unlike ToDateTime(long), this uses the machine's time zone: Local and Unspecified
            // times are converted to UTC before the epoch is subtracted, and fractional seconds
            // are truncated, so 90.7 s after the epoch gives 90.
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (int)(time.ToUniversalTime() - startTime).TotalSeconds;
        }

        /// <summary>
        /// 以毫秒表示分钟
        /// </summary>
        /// <param name="iMinute">多少分钟</param>
        /// <returns></returns>
        public static int iMinuteToMillisecond(int iMinute)
        {
            // Not an extension method; 5 minutes gives 300000 milliseconds.
            return (int)TimeSpan.FromMinutes(iMinute).TotalMilliseconds;
        }
        #endregion 基础类型相关

        #region 枚举扩展
        #region 获取枚举类型的Description
        /// <summary>
        /// 获取枚举类型的Description
        /// </summary>
        /// <param name="e">枚举对象</param>
        /// <returns>返回枚举的Description</returns>
        public static string GetText(this Enum e)
        {
            // Looks up the enum field named by e.ToString(); a combined flags value ("A, B") or an
            // undefined number has no such field, so its ToString text is returned instead.
            Type tDes = typeof(DescriptionAttribute);
            //获取枚举对应的字段信息

            System.Reflection.FieldInfo fieldinfo = e.GetType().GetField(e.ToString());
            if (fieldinfo == null)
            {
                return e.ToString();
            }
            object[] attributes = fieldinfo.GetCustomAttributes(tDes, true);
            int len = attributes.Length;
            if (len > 0)
            {
                // Only the first DescriptionAttribute is used, and inherited attributes are
                // included in the search.
                return ((DescriptionAttribute)attributes[0]).Description;
            }
            return e.ToString();
        }
        #endregion
        /// <summary>
        /// Value comes from GetHashCode, which for an int-based enum equals the numeric value; Text
        /// falls back to the member name when no Description exists.
        /// </summary>
        public static EnumItem GetItem(this Enum e)
        {
            EnumItem item = new EnumItem();
            item.Value = e.GetHashCode();
            item.Name    = e.ToString();
            item.Text = e.GetText();
            return item;
        }
        #region 获取属性的Description
        /// <summary>
        /// 获取属性的Description
        /// </summary>
        /// <param name="pi">属性</param>
        /// <returns>属性的Description</returns>
        /// <example>
        /// controlInfo?.GetType().GetProperty("FrameSize").GetText();
        /// </example>
        public static String GetText(this PropertyInfo pi)
        {
            // Scans the attributes declared on the property itself (inherit false) and returns the
            // first DescriptionAttribute's text, or the property name when there is none.
            Object[] Attrs = pi.GetCustomAttributes(false);
            foreach (Object Attr in Attrs)
            {
                if (Attr is DescriptionAttribute)
                {
                    return (Attr as DescriptionAttribute).Description;
                }
            }
            return pi.Name;
        }
        #endregion
        /// <summary>
        /// 字符转枚举类型
        /// </summary> 
        public static E Parse<E>(this int value) where E : Enum
        {
            try
            {
                // Enum.ToObject does not check that the number is defined, so 99 yields an E
                // holding 99 rather than default(E).
                return (E)Enum.ToObject(typeof(E), value);
            }
            catch (Exception ex)
            {
                return default(E);
            }
        }
        /// <summary>
        /// 字符转枚举类型
        /// </summary> 
        public static E Parse<E>(this string value) where E : Enum
        {
            try
            {
                // Enum.Parse is case-sensitive and also accepts numeric text and comma-joined
                // names; null or an unknown name throws, and default(E), the zero value, is
                // returned.
                return (E)Enum.Parse(typeof(E), value);
            }
            catch (Exception ex)
            {
                return default(E);
            }
        }

        /// <summary>
        /// Without the Enum constraint, a non-enum E makes Enum.Parse throw, which is caught and
        /// turned into default(E); any other input is parsed from obj.ToString().
        /// </summary>
        public static E Parse<E>(this object obj)
        {
            try
            {
                if (obj == null)
                {
                    return default(E);
                }
                return (E)Enum.Parse(typeof(E), obj.ToString());
            }
            catch
            {
                return default(E);
            }
        }

        /// <summary>
        /// 获取枚举的名称
        /// </summary>
        /// <typeparam name="E"></typeparam>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string GetEnumName<E>(this E e) where E : Enum
        {
            // Enum.GetName returns null when no single member has this value, for example a
            // combined flags value.
            return Enum.GetName(e.GetType(), e);
        }

        /// <summary>
        /// 判断数值是否存在
        /// </summary>
        /// <typeparam name="E">枚举类型</typeparam>
        /// <param name="obj">指定的值</param>
        /// <returns>如果指定值与枚举类型的常量的下层类型相同并且与其中一个值相等，则为 True；否则，为 False</returns>
        public static bool IsDefined<E>(this object obj) where E : Enum
        {
            // Enum.IsDefined throws when obj is neither a string nor of E's exact or underlying
            // type, such as a long for an int-based enum; there is no catch, so the exception
            // reaches the caller.
            return Enum.IsDefined(typeof(E), obj);
        }

        /// <summary>
        /// Builds one EnumItem per public static field of type and skips fields marked
        /// UnbindEnumExtended; type must be an enum, because Enum.Parse is called for each listed
        /// field.
        /// </summary>
        public static List<EnumItem> GetDatas(Type type, bool bSort = true)
        {
            List<EnumItem> list = new List<EnumItem>();
            FieldInfo[] Fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            for (int i = 0; i < Fields.Length; i++)
            {
                EnumItem item = new EnumItem();
                FieldInfo e = Fields[i];
                if (Fields[i].GetCustomAttributes(typeof(UnbindEnumExtendedAttribute), false).Length != 0)
                {
                    continue;
                }
                item.Name = e.Name;
                // Parses the member back by name to get its value; GetHashCode then gives the
                // numeric value for int-based enums.
                item.Value = Enum.Parse(type, e.Name).GetHashCode();

                // Text is the first DescriptionAttribute on the field, or the member name when
                // there is none.
                Object[] attributes = e.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes == null || attributes.Length == 0)
                {
                    attributes = e.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attributes == null || attributes.Length == 0)
                    {
                        item.Text = e.Name;
                    }
                    else
                    {
                        DescriptionAttribute da = (DescriptionAttribute)attributes[0];
                        item.Text = da.Description;
                    }
                }
                else
                {
                    item.Text = ((DescriptionAttribute)attributes[0]).Description;
                }
                list.Add(item);
            }

            if (bSort)
            {
                // Sort uses EnumItem.CompareTo, ascending by Value; List.Sort is not stable, so
                // members with equal values may change their relative order.
                list.Sort();
            }
            return list;
        }

        /// <summary>
        /// 对象是否属于enums中的一个
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e">当前对象</param>
        /// <param name="enums">候选列表</param>
        /// <returns></returns>
        public static bool Belongs<T>(this T e, params T[] enums)
        {
            // Equals is called on each candidate with e as the argument, so candidates must be
            // non-null; equality is whatever T's Equals defines.
            foreach (var item in enums)
            {
                if (item.Equals(e))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 扩展文件路径
        /// <summary>
        /// 获取文件名称
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetFileName(this string filePath)
        {
            // Null or empty input gives "" rather than the null that Path.GetFileName returns for
            // null; the next three helpers follow the same rule.
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            return Path.GetFileName(filePath);
        }

        /// <summary>
        /// 获取文件扩展名
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetExtension(this string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            return Path.GetExtension(filePath);
        }

        /// <summary>
        /// 获取不带后缀的文件名称
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetFileNameWithoutExtension(this string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            return Path.GetFileNameWithoutExtension(filePath);
        }

        /// <summary>
        /// 改变后缀名
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="extension">新的后缀名</param>
        /// <returns></returns>
        public static string ChangeExtension(this string filePath, string extension)
        {
            // Nothing is checked here: Path.ChangeExtension returns null for a null path, and a
            // null extension removes the existing one.
            return Path.ChangeExtension(filePath, extension);
        }

        /// <summary>
        /// 获取文件所在的父文件夹
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetDirectoryName(this string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            return Path.GetDirectoryName(filePath);
        }

        /// <summary>
        /// 如果folderPath所指的目录不存在，则创建该目录。
        /// </summary>
        /// <param name="folderPath">the folder's path</param>
        public static bool CreateFolder(this string folderPath)
        {
            try
            {
                // A blank path is treated as success without creating anything; CreateDirectory
                // also builds any missing parent folders.
                if (!string.IsNullOrWhiteSpace(folderPath) && !Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures such as denied access are written to the console, not to Logger, and
                // reported as false.
                Console.WriteLine("CreateFolder failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 如果filePath所指的文件不存在，则创建该文件。
        /// </summary>
        /// <param name="filePath">the file's name</param>
        public static bool CreateFile(this string filePath)
        {
            return FileUtil.CreateFile(filePath);
        }

        /// <summary>
        /// 返回符合 pattern 的文件。
        /// </summary>
        /// <param name="directory">input directory to walk</param>
        /// <param name="pattern">search pattern</param>
        /// <param name="fileList">result array list</param>
        public static void GetFiles(System.IO.DirectoryInfo directory, string pattern,
            ref List<String> fileList)
        {
            // Walks depth-first: a folder's matching files are appended before its subfolders are
            // visited, so results come grouped by folder. fileList must be non-null, and the ref
            // is never reassigned.
            if (directory == null || !directory.Exists)
            {
                return;
            }
            // Every recursive call passes the same pattern, so a blank pattern means nothing is
            // collected at all.
            if (string.IsNullOrWhiteSpace(pattern))
            {
                return;
            }
            

            // Listing files and listing subfolders are caught separately, so an unreadable folder
            // is logged and skipped without stopping its siblings or its parent's own files.
            try
            {
                foreach (System.IO.FileInfo fileInfo in directory.GetFiles(pattern))
                {
                    fileList.Add(fileInfo.FullName);
                }
            }
            catch (Exception exp)
            {
                Logger.Exception(exp);
            }

            // 递归访问子目录。
            try
            {
                foreach (var subDir in directory.GetDirectories())
                {
                    GetFiles(subDir, pattern, ref fileList);
                }
            }
            catch (Exception exp)
            {
                Logger.Exception(exp);
            }
        }

        /// <summary>
        /// 检查指定fileName文件名在Windows是否符合命名规则
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns></returns>
        public static Boolean CheckFileNameValid(this string fileName)
        {
            return FileUtil.IsFileNameValid(fileName);
        }

        #endregion 

        #region 扩展序列化相关
        /// <summary>
        /// Not an extension: a plain static call with only a value binds to JsonSerialize(this
        /// object) below, because C# prefers the non-expanded form, so this overload runs only when
        /// converters are passed. Explicit converters take priority over the DataSet and DataTable
        /// converters, and only the last fallback omits null members. A null value gives an empty
        /// string where the extension overloads give null. It takes no lock and does not catch.
        /// </summary>
        public static string JsonSerialize(object value, params JsonConverter[] converters)
        {
            if (value == null)
            {
                return String.Empty;
            }
            if (converters != null && converters.Length > 0)
            {
                return JsonConvert.SerializeObject(value, converters);
            }
            else if (value is DataSet)
            {
                return JsonConvert.SerializeObject(value, new DataSetConverter());
            }
            else if (value is DataTable)
            {
                return JsonConvert.SerializeObject(value, new DataTableConverter());
            }
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public static string JsonSerialize(this object value)
        {
            try
            {
                // The catch makes this overload log and return null when serialization throws;
                // ReferenceLoopHandling.Ignore skips a member that points back to an object
                // already being written instead of throwing. Null members are written.
                lock (_jsonLock)
                {
                    if (value == null)
                        return null;
                    JsonSerializerSettings jsSet = new JsonSerializerSettings()
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    };
                    
                    return JsonConvert.SerializeObject(value, jsSet);

                }
            }
            catch (Exception ex)
            {
                Logger.Error("JsonSerialize failed");
                Logger.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Same locking and null-on-failure behaviour as the overload above, plus member filtering
        /// by ignoreExType through ConditionContractResolver; bIgnoreNullValue drops null members,
        /// and useFormat indents the output.
        /// </summary>
        public static string JsonSerialize(this object value, JsonIgnoreExType ignoreExType,bool bIgnoreNullValue = false, bool useFormat = false)
        {
            try
            {
                lock (_jsonLock)
                {
                    if (value == null)
                        return null;
                    JsonSerializerSettings jsSet = new JsonSerializerSettings()
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        ContractResolver=new ConditionContractResolver(ignoreExType),
                        NullValueHandling=bIgnoreNullValue? NullValueHandling.Ignore: NullValueHandling.Include
                    };

                    return JsonConvert.SerializeObject(value, useFormat ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, jsSet);

                }
            }
            catch (Exception ex)
            {
                Logger.Error("JsonSerialize failed");
                Logger.Exception(ex);

                return null;
            }
        }

        /// <summary>
        /// Null or empty text gives default(T) without parsing. Converters are chosen in the same
        /// order as in the serializer: explicit converters, then DataSet or DataTable converters
        /// picked by T, then plain settings. Any exception logs the input text and returns
        /// default(T), so bad JSON looks the same as a JSON null.
        /// </summary>
        public static T JsonDeserialize<T>(string value, params JsonConverter[] converters)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return default(T);
                }
                if (converters != null && converters.Length > 0)
                {
                    return JsonConvert.DeserializeObject<T>(value, converters);
                }
                Type type = typeof(T);
                if (type == typeof(DataSet))
                {
                    return JsonConvert.DeserializeObject<T>(value, new DataSetConverter());
                }
                else if (type == typeof(DataTable))
                {
                    return JsonConvert.DeserializeObject<T>(value, new DataTableConverter());
                }
                return JsonConvert.DeserializeObject<T>(value, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
            }
            catch (Exception ex)
            {
                Logger.Error(value);
                Logger.Exception(ex);
                return default(T);
            } 
        }

        /// <summary>
        /// Called as str.JsonDeserialize&lt;T&gt;(), a string reaches this overload, because the
        /// string overload is not an extension. Here value.ToString() selects the string overload,
        /// since string converts to string better than to object, and the call runs inside
        /// _jsonLock.
        /// </summary>
        public static T JsonDeserialize<T>(this object value)
        {
            try
            {
                lock (_jsonLock)
                {
                    if (value == null)
                        return default(T);
                    return JsonDeserialize<T>(value.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return default(T);
            }
        }

        /// <summary>
        /// TypeNameHandling.All writes a $type property naming the .NET type on every object and
        /// collection, and reading with the same settings uses it to rebuild the concrete runtime
        /// types; the WithType methods rely on sharing this instance.
        /// </summary>
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            Formatting = Newtonsoft.Json.Formatting.None
        };


        /// <summary>
        /// 序列化对象（含类型）
        /// </summary>
        /// <param name="obj">要序列化的对象。</param>
        /// <returns>object Json。</returns>
        public static string JsonSerializeWithType(this object obj)
        {
            // Null returns null, and serializer failures are logged and also return null.
            if (obj == null)
            {
                return null;
            }
            try
            {
                return JsonConvert.SerializeObject(obj, _settings);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// 反序列化对象（只支持泛型）
        /// </summary>
        /// <param name="json">object serialize string.</param>
        /// <returns>The object serialized.</returns>
        public static T JsonDeserializeWithType<T>(this string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                // The $type names in json decide which concrete classes are created, as long as
                // they are assignable to T; a mismatch throws, is logged, and gives default(T).
                return JsonConvert.DeserializeObject<T>(json, _settings);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return default(T);
            }
        }

        /// <summary>
        /// 反序列化对象（动态类型）
        /// </summary>
        /// <param name="json">object serialize string.</param>
        /// <param name="type">条件判断的处理类型</param> 
        /// <returns>The object serialized.</returns>
        public static object JsonDeserializeWithType(this string json,Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(object);
            }
            try
            {
                // Works like the generic overload, with the target type chosen at run time;
                // failures give null.
                return JsonConvert.DeserializeObject(json, type, _settings);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return default(object);
            }
        }


        #endregion 序列化类

        #region int 相关
        /// <summary>
        /// 将表示十六进制数的String对象转成为16进制的int值
        /// </summary>
        /// <param name="str">A string contains hexadecimal number</param>
        /// <returns>return a 16-based int number</returns>
        public static int ToInt16(this string str)
        {
            // Parses hexadecimal text into an int, not a 16-bit value: "1A" gives 26 and "FFFF"
            // gives 65535, while "FFFFFFFF" comes out as -1. Null or invalid text gives 0.
            try
            {
                if (str == null)
                    return 0;
                return Convert.ToInt32(str, 16);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Null, or anything Convert.ToUInt16 rejects, including negatives and values over 65535,
        /// gives 0; a double is rounded to even first, so 2.5 gives 2.
        /// </summary>
        public static ushort ToUInt16(this object obj)
        {
            try
            {
                if (obj == null)
                    return 0;
                return Convert.ToUInt16(obj);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 将字符串转换为ushort
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>0或者转换结果</returns>
        public static ushort ToUInt16(this string str)
        {
            ushort result;
            // TryParse uses current-culture integer rules; "70000" and "-1" are out of range and
            // give 0.
            if (ushort.TryParse(str, out result))
            {
                return result;
            }
            return 0; 
        }
        /// <summary>
        /// object转int
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int ToInt32(this object obj)
        {
            // Convert.ToInt32 rounds fractional numbers to even (2.5 gives 2, 3.5 gives 4) and
            // parses boxed strings with the current culture; any exception returns 0.
            try
            {
                if (obj == null)
                    return 0;
                return Convert.ToInt32(obj);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// string转换为int
        /// </summary>
        /// <returns></returns>
        public static int ToInt32(this string str)
        {
            // TryParse accepts integer text only, so "2.5", "" and null all give 0.
            int intResult = 0;
            return int.TryParse(str, out intResult) ? intResult : 0;
        }
        /// <summary>
        /// 将个字节转换为int
        /// </summary>
        /// <returns>错误返回0</returns>
        public static int ToInt32(this byte[] b)
        {
            // Reads the first four bytes in machine order, so {1,0,0,0} gives 1 on a little-endian
            // host; arrays shorter than four bytes throw inside BitConverter and give 0, and any
            // bytes after the first four are ignored.
            try
            {
                if (b==null)
                    return 0;
                return BitConverter.ToInt32(b,0);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Null, negative values and failures give 0U; fractional numbers are rounded to even.
        /// </summary>
        public static uint ToUInt32(this object obj)
        {
            try
            {
                if (obj == null)
                    return 0U;
                return Convert.ToUInt32(obj);
            }
            catch
            {
                return 0U;
            }
        }

        /// <summary>
        /// 转换字符串string为Uint32
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static uint ToUInt32(this string str)
        {
            uint num = default(uint);
            return (UInt32.TryParse(str, out num)) ? num : 0U;
        }

        /// <summary>
        /// 转换字符串string为long
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static long ToLong(this string str)
        {
            long lngResult = 0;
            return long.TryParse(str, out lngResult) ? lngResult : 0;
        }

        /// <summary>
        /// object转换为long
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static long ToLong(this object obj)
        {
            // Convert.ToInt64 rounds fractions to even and throws on out-of-range values; null and
            // failures give 0L.
            try
            {
                if (obj == null)
                    return 0L;
                return Convert.ToInt64(obj);
            }
            catch
            {
                return 0L;
            }
        }

        /// <summary>
        /// 转换字符串string为double
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ToDouble(this string str)
        {
            double num = default(double);
            // Current-culture parsing; text such as "abc" gives 0.
            return double.TryParse(str, out num) ? num : 0;
        }

        /// <summary>
        /// 转换Object为double
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double ToDouble(this object obj)
        {
            // Strings are parsed with the current culture's separators; null and conversion
            // failures give 0.
            try
            {
                if (obj == null)
                    return 0;
                return Convert.ToDouble(obj);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 转换字符串string为Float
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static float ToFloat(this string str)
        {
            float num = default(float);
            return float.TryParse(str, out num) ? num : 0f;
        }

        /// <summary>
        /// 转换Object为Float
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static float ToFloat(this object obj)
        {
            // Converting a double or decimal to float can lose precision; null and failures give
            // 0f.
            try
            {
                if (obj == null)
                    return 0f;
                return Convert.ToSingle(obj);
            }
            catch
            {
                return 0f;
            }
        }

        /// <summary>
        /// 转换字符串string为Decimal
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Decimal ToDecimal(this string str)
        {
            decimal num = default(decimal);
            return decimal.TryParse(str, out num) ? num : 0M;
        }

        /// <summary>
        /// 转换Object为Decimal
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Decimal ToDecimal(this object obj)
        {
            // Convert.ToDecimal throws for doubles outside decimal's range, such as
            // double.MaxValue, and that case gives 0M.
            try
            {
                if (obj == null)
                    return 0M;
                return Convert.ToDecimal(obj);
            }
            catch
            {
                return 0M;
            }
        }

        /// <summary>
        /// 将整数数值转化为不同进位制的字符串 支持2进制，8进制，16进制 return String.Empty
        /// 当转化进制 不等于2，8，16 或转化错误时，将返回为空
        /// </summary>
        /// <param name="value">value 要转换的整数</param>
        /// <param name="sys">要返回字符串的基数 如为2，则返回2进制</param>
        /// <returns>String类型 裁化得来的字符串 如果 错误 返回 String.Empty</returns>
        public static string ToString(this int value, int sys)
        {
            try
            {
                // Convert.ToString accepts bases 2, 8, 10 and 16; any other base throws and gives
                // an empty string. In bases 2, 8 and 16, negatives come out as two's complement in
                // lowercase, so -1 in base 16 gives "ffffffff".
                return Convert.ToString(value, sys);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 转换uint为string
        /// </summary>
        /// <param name="value"></param>
        /// <param name="sys"></param>
        /// <returns></returns>
        public static string ToString(this uint value, int sys)
        {
            try
            {
                // Casting to int keeps the bit pattern, so in bases 2, 8 and 16 the output matches
                // the unsigned value: 0xFFFFFFFF gives "ffffffff".
                return Convert.ToString((int)value, sys);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The ushort is widened to int before conversion, so every value prints without a sign;
        /// 255 in base 16 gives "ff".
        /// </summary>
        public static string ToString(this ushort value, int sys)
        {
            try
            {
                return Convert.ToString(value, sys);
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion int 相关

        #region kObject相关
        /// <summary>
        /// 判断object是否为null
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        /// <summary>
        /// 判断object是否不为null
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNotNull(this object obj)
        {
            return obj != null;
        }

        /// <summary>
        /// 克隆结果复信息
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static T ToCloning<T>(this T t) 
        {
            // Deep copy by JSON round trip: only what Json.NET writes survives, reference loops
            // are cut, and the copy is created as T, so an interface or abstract T fails and
            // yields default(T).
            try
            {
                if (t == null)
                {
                    return default(T);
                }
                else
                {
                    // t.JsonSerialize() binds to the locking extension overload, and the resulting
                    // string goes through JsonDeserialize<T>(object), so each half takes _jsonLock
                    // separately.
                    return t.JsonSerialize().JsonDeserialize<T>();
                }
            }
            catch (Exception exp)
            {
                Logger.Exception(exp);
                return default(T);
            }
        }

        /// <summary>
        /// 任何类型转成指定任意类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T ToObject<T>(this object obj)
        {
            try
            {
                if (obj == null)
                {
                    return default(T);
                }
                else
                {
                    // Converts between types that share a JSON shape, e.g. an anonymous {Name =
                    // "a"} into any class with a settable Name; members with no match keep their
                    // defaults.
                    return obj.JsonSerialize().JsonDeserialize<T>();
                }
            }
            catch (Exception exp)
            {
                Logger.Exception(exp);
                return default(T);
            }
        }

        #endregion kObject相关

        #region string相关
        /// <summary>
        /// string.isnullorempty 简化扩展
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// string.IsNullOrWhiteSpace简化扩展
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNullOrWhiteSpace(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// 字符串比较
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="strCompare">比较字符串</param>
        /// <returns></returns>
        public static bool Equals(this string str, string strCompare)
        {
            // A call written str.Equals(x) binds to string's own instance Equals, so this
            // extension runs only when called as Extension.Equals(a, b); string.Equals is ordinal
            // and accepts null on either side.
            return string.Equals(str, strCompare);
        }

        /// <summary>
        /// 格式化字符串Demo str.Format(string1,string2,...)
        /// str="测试{0},测试{1}",string1="字符1",string2="字符2"
        /// 返回结果为 测试字符1,测试字符2  
        /// </summary> 
        /// <param name="str">字符串</param>
        /// <param name="args">参数数组</param>
        /// <returns>string.Format</returns>
        public static string Format(this string str, params object[] args)
        {
            // string.Format throws on a null format or on a placeholder beyond args, e.g. "{1}"
            // with a single argument.
            return string.Format(str, args);
        }

        /// <summary>
        /// 转为UTF8格式数据
        /// </summary>
        /// <param name="unicodeString"></param>
        /// <returns></returns>
        public static string ToUTF8(this string unicodeString)
        {
            // Encodes to UTF-8 and decodes back: valid text comes back unchanged, while unpaired
            // surrogates come back as U+FFFD because the default UTF8Encoding replaces them rather
            // than throwing.
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] encodedBytes = utf8.GetBytes(unicodeString);
            return utf8.GetString(encodedBytes);
        }

        /// <summary>
        /// 对象转字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static String ToObjectString(this Object obj)
        {
            try
            {
                // Null gives an empty string; an exception from the object's own ToString is
                // logged and also gives an empty string.
                if (obj == null)
                {
                    return string.Empty;
                }
                else
                {
                    return obj.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// String.Join writes null entries as empty text.
        /// </summary>
        public static string Join(this string[] sourceArray, string delimiter)
        {
            return String.Join(delimiter, sourceArray);
        }

        /// <summary>
        /// 合并字符串，剔除空字符串
        /// </summary>
        /// <param name="sourceArray"></param>
        /// <param name="delimiter"></param>
        /// <param name="ignoreBlank"></param>
        /// <returns></returns>
        public static string ToString(this string[] sourceArray, string delimiter, bool ignoreBlank)
        {
            // ignoreBlank drops null and "" but keeps whitespace-only items: {"a", "", "b"} with
            // "," gives "a,b", or "a,,b" when ignoreBlank is false.
            if (ignoreBlank)
            {
                List<string> list = new List<string>();
                foreach (var item in sourceArray)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        list.Add(item);
                    }
                }
                return list.ToArray().Join(delimiter);
            }
            else
            {
                return sourceArray.Join(delimiter);
            }
        }

        /// <summary>
        /// array.ToString(delimiter) binds to the IEnumerable&lt;string&gt; extension below,
        /// because object.ToString takes no arguments; blanks are kept.
        /// </summary>
        public static string ToString(string delimiter, params string[] array)
        {
            return array.ToString(delimiter);
        }

        /// <summary>
        /// 合并字符串，剔除空字符串
        /// </summary>
        /// <param name="delimiter"></param>
        /// <param name="ignoreBlank"></param>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string ToString(string delimiter, bool ignoreBlank, params string[] array)
        {
            return array.ToString(delimiter, ignoreBlank);
        }

        /// <summary>
        /// 将字符串数组合并为单一字符串
        /// </summary>
        /// <param name="enumerable">The array.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns></returns>
        public static string ToString(this IEnumerable<string> enumerable, string delimiter)
        {
            // Copies into a list and then an array so the array overload can do the joining; a
            // null enumerable makes the List constructor throw.
            return new List<string>(enumerable).ToArray().ToString(delimiter, false);
        }

        public static string ToString(this IEnumerable<string> enumerable, string delimiter, bool ignoreBlank)
        {
            return new List<string>(enumerable).ToArray().ToString(delimiter, ignoreBlank);
        }

        /// <summary>
        /// 转换字符串到Guid对象
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Guid ToGuid(this string str)
        {
            Guid guidValue;
            // Any text Guid.TryParse rejects gives Guid.Empty.
            if (Guid.TryParse(str, out guidValue))
            {
                return guidValue;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// 16进制字符串转byte数组
        /// </summary>
        /// <param name="strHexValue"></param>
        /// <returns></returns>
        public static byte[] ToArByte(this string strHexValue)
        {
            byte[] arReturn = null;
            if (strHexValue.IsNullOrEmpty())
            {
                return arReturn;
            }
            try
            {
                // Reads Length / 2 pairs from the start, so an odd final digit is ignored: "0A1"
                // gives {0x0A}. One bad pair discards the whole result, is logged, and gives null,
                // as null or empty input does.
                arReturn = Enumerable.Range(0, strHexValue.Length / 2)
                .Select(i => Convert.ToByte(strHexValue.Substring(i * 2, 2), 16)).ToArray();
            }
            catch (Exception ex)
            {
                arReturn = null;
                Logger.Exception(ex);
            }

            return arReturn;
        }
        #endregion

        #region xml相关

        /// <summary>
        /// 取节点信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlDoc"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T GetNode<T>(this XmlDocument xmlDoc, string path)
        {
            // SelectSingleNode takes an XPath and uses the first match; a missing node gives
            // default(T). "42" with T = int gives 42, but InnerText that Convert.ChangeType cannot
            // convert, such as "abc" for int or any Nullable T, throws to the caller.
            XmlNode node = xmlDoc.SelectSingleNode(path);
            if (node == null)
            {
                return default(T);
            }
            return (T)Convert.ChangeType(node.InnerText, typeof(T));
        }

        /// <summary>
        /// 取节点Xml
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetOuterXml(this XmlDocument xmlDoc, string path)
        {
            // A missing node gives ""; OuterXml includes the node's own tag, unlike GetInnerXml.
            XmlNode node = xmlDoc.SelectSingleNode(path);
            if (node == null)
            {
                return "";
            }
            return node.OuterXml;
        }


        /// <summary>
        /// 取子节点Xml
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetInnerXml(this XmlDocument xmlDoc, string path)
        {
            // InnerXml is the markup of the node's children only; a missing node gives "".
            XmlNode node = xmlDoc.SelectSingleNode(path);
            if (node == null)
            {
                return "";
            }
            return node.InnerXml;
        }

        /// <summary>
        /// 取节点信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlNode"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T GetNode<T>(this XmlNode xmlNode, string path)
        {
            // Works like the XmlDocument overload, but the XPath is evaluated relative to xmlNode.
            XmlNode node = xmlNode.SelectSingleNode(path);
            if (node == null)
            {
                return default(T);
            }
            return (T)Convert.ChangeType(node.InnerText, typeof(T));
        }
        #endregion

    }

    /// <summary>
    /// 枚举对象
    /// </summary>
    [Serializable]
    public class EnumItem : IComparable<EnumItem>
    {
        /// <summary>
        /// As filled by GetItem and GetDatas, Name holds the member name, Text its Description or
        /// the name, and Value its numeric value.
        /// </summary>
        public string Name { get; set; }

        public string Text { get; set; }
        public int Value { get; set; }


        /// <summary>
        /// Orders ascending by Value: 3 against 5 gives -2, so 3 sorts first; other must be
        /// non-null.
        /// </summary>
        public int CompareTo(EnumItem other)
        {
            return Value.ToInt32() - other.Value.ToInt32();
        }
    }

    /// <summary>
    /// Marker only: GetDatas skips enum fields that carry it, so they are left out of EnumItem
    /// lists.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class UnbindEnumExtendedAttribute : System.Attribute
    {
      
    }
}
