/*
 * Computes application paths once, when the type initializes: a per-user data folder under
 * Library/Application Support, named after the running app, with a logs folder inside it.
 */
namespace RenmeBex.Com.Lib
{
    public class PathBase
    {
        public PathBase()
        {
        }

        public static string FRIENDLY_NAME { get; private set; } = AppDomain.CurrentDomain.FriendlyName;
       public static string PATH_APP_RUN { get; private set; } = AppDomain.CurrentDomain.BaseDirectory;
         public static string PATH_APP_DATA_ROAMING = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library","Application Support");
        /// <summary>
        /// Static initializers run in textual order, so these values rely on the members declared
        /// above them being set first.
        /// </summary>
        public static string PATH_APP_DATA { get; private set; } = Path.Combine(PATH_APP_DATA_ROAMING, FRIENDLY_NAME);
        public static string PATH_LOG { get; private set; } = Path.Combine(PATH_APP_DATA, "logs");
    }
}
