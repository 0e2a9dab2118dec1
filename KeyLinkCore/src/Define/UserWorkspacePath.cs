/*
 * Builds this app's on-disk locations: a core data folder under the roaming app-data path, plus
 * the logs, clipboard temp and config paths inside it.
 */
using RenmeBex.Com.Lib;

namespace KeyLinkCore.Define
{
    public static class UserWorkspacePath
    {
        /// <summary>
        /// ROOT_DATA_PATH and LOGS_PATH are fields computed once, while the expression-bodied
        /// properties below rebuild their path on each read.
        /// </summary>
        public static string ROOT_DATA_PATH = Path.Combine(UserAppDataPath, "KeyLinkData", "core");
        
        public static string LOGS_PATH = Path.Combine(ROOT_DATA_PATH, "logs");

        //剪切板临时文件保存目录
        public static string ClipboardTempPath => Path.Combine(ROOT_DATA_PATH, "ClipboardTemp");

        public static string CrossGlideConfigPath => Path.Combine(ROOT_DATA_PATH, "CrossGlideConfig.cfg");


        static string userAppDataPath = string.Empty;
        public static string UserAppDataPath {
            get{
                // The first read with nothing cached fills the cache from PathBase, and later
                // reads return that cached value.
                if(userAppDataPath.IsNullOrEmpty())
                {
                    userAppDataPath = PathBase.PATH_APP_DATA_ROAMING;
                }

                return userAppDataPath;
            }
        }
    }
}
