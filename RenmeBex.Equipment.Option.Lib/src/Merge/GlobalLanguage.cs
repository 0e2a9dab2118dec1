using System.Collections.Generic;

namespace RenmeBex.Equipment.Option.Lib.Merge
{
    /// <summary>
    /// 提示语
    /// Message texts by key; an unknown key is returned as it is.
    /// </summary>
    public static class GlobalLanguage
    {
        private static readonly Dictionary<string, string> s_Messages = new()
        {
            { "ProfileNotFound", "The profile does not exist!" },
        };

        public static string FormatMessage(string key, params object[] args)
        {
            return string.Format(s_Messages.TryGetValue(key, out var message) ? message : key, args);
        }
    }
}
