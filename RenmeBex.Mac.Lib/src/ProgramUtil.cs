/*
 * Converts an .icns file to a PNG by running the macOS sips tool and reports success when the PNG
 * exists afterwards, returning false on any exception.
 */
using System.Diagnostics;
using System.IO;

namespace RenmeBex.Mac.Lib
{
    public static class ProgramUtil
    {

        public static bool GenAppIcon(string icnsPath, string pngPath)
        {
            if (string.IsNullOrEmpty(icnsPath) || !File.Exists(icnsPath))
                return false;

            // pngPath needs a directory part: for a bare file name GetDirectoryName returns an
            // empty string and CreateDirectory throws, which the catch turns into false.
            try
            {
                // 确保目标目录存在
                Directory.CreateDirectory(Path.GetDirectoryName(pngPath));

                var startInfo = new ProcessStartInfo
                {
                    FileName = "/usr/bin/sips",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                // Each ArgumentList entry reaches sips as its own argument, so paths containing
                // spaces need no quoting.
                startInfo.ArgumentList.Add("-s");
                startInfo.ArgumentList.Add("format");
                startInfo.ArgumentList.Add("png");
                startInfo.ArgumentList.Add(icnsPath);
                startInfo.ArgumentList.Add("--out");
                startInfo.ArgumentList.Add(pngPath);

                using (var process = new Process { StartInfo = startInfo })
                {
                    process.Start();
                    // The exit code and redirected output are not read; the result depends only on
                    // whether pngPath exists once sips has exited.
                    process.WaitForExit();

                    // 检查输出文件是否存在
                    return File.Exists(pngPath);
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
