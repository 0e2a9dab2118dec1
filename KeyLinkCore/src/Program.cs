/*
 * Entry point: cleans the log folder with a 5,242,880-byte limit, then runs the application.
 */
namespace KeyLinkCore
{
    internal class Program
    {
        static void Main(string[] args)
        {
            RenmeBex.Com.Lib.ComUtil.CleanLogFiles(Define.UserWorkspacePath.LOGS_PATH, 1024 * 1024 * 5);

            Application app = new Application();
            app.Run();
        }
    }
}
