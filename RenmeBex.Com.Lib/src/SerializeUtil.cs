namespace RenmeBex.Com.Lib
{
    /// <summary>
    /// Setting and data files kept as JSON text.
    /// </summary>
    public static class SerializeUtil
    {
        /// <summary>
        /// Null when the file is missing or can't be read as T.
        /// </summary>
        public static T LoadTXTConfig<T>(string path)
        {
            try
            {
                return File.Exists(path) ? Extension.JsonDeserialize<T>(File.ReadAllText(path)) : default;
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return default;
            }
        }

        public static bool SaveTXTConfig(object obj, string path) => SaveTxtData(obj.JsonSerialize(), path);

        /// <summary>
        /// Writes the text, creating the folder; false when it can't be written.
        /// </summary>
        public static bool SaveTxtData(string json, string path)
        {
            try
            {
                if (json == null || !Path.GetDirectoryName(path).CreateFolder())
                {
                    return false;
                }
                File.WriteAllText(path, json);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return false;
            }
        }
    }
}
