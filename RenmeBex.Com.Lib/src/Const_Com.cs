/*
 * Shared string constants for flag text, file extensions, arrow symbols and unit suffixes, used in
 * place of literals elsewhere.
 */
namespace RenmeBex.Com.Lib
{
    public static class Const_Com
    {
        public const string sZALMENIA = "Zalmenia";
        public const string sZERO = "0";
        public const string sONE = "1";
        public const string sTRUE = "true";
        public const string sFALSE = "false";
        public const string sZIP = "zip";
        public const string sEXE = "exe";
        public const string sLNK = "lnk";
        public const string sJSON = "json";
        public const string sXML = "xml";

        /// <summary>
        /// Non-ASCII symbols for direction, frequency and degree labels.
        /// </summary>
        public const string sUP = "↑";
        public const string sDOWN = "↓";
        public const string sHZ = "Hz";
        public const string sDEGREE = "°";
    }
}
