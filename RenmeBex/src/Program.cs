/*
 * Process entry point: trims old logs, sets up date-named NLog files, routes the RenmeBex.Com.Lib
 * and RenmeBex.Mac.Lib log callbacks into ZLog and starts a background accessibility-permission
 * check. It then builds and runs the ASP.NET Core host, configured through Startup. Run blocks
 * until the host stops; an exception during setup or while running is logged and Main returns
 * normally.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Define;
using RenmeBex.Log.Lib;
using RenmeBex.Mac.Lib;
using Extension = RenmeBex.Com.Lib.Extension;

namespace RenmeBex;

public class Program
{
    public static void Main(string[] args)
    {
        try
        {
            // 5 * 1024 * 1024 = 5,242,880 bytes is passed with the log folder; this cleanup runs
            // before NLog is configured and before anything is logged in this run.
            ComUtil.CleanLogFiles(WorkspacePath.LOGS_PATH, 5 * 1024 * 1024);
            InitNLogConfig();
            ZLog.Debug("args=" + Extension.JsonSerialize(args));
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
            ZLog.Debug("   ========> Start RenmeBex Serve <========   ");
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
            InitDllLog();
            SyncInit();

            CreateHostBuilder(args).Build().Run();
        }
        catch (Exception ex)
        {
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
            ZLog.Error(" ======> Start RenmeBex Serve failed <====== ");
            ZLog.Exception(ex);
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
            ZLog.Debug("                                             ");
        }
    }

    private static IHostBuilder CreateHostBuilder(string[] args)
    {
        return Host.CreateDefaultBuilder(args)
            .ConfigureWebHostDefaults(webBuilder =>
            {
                // Only the loopback interface is bound, so with PORT 10060 other machines cannot
                // reach the service.
                webBuilder.UseUrls($"http://localhost:{Config.PORT}/"); // 仅监听本机回环接口
                webBuilder.UseStartup<Startup>();
            })
            .ConfigureLogging(logging =>
            {
                // Removing the default console and debug providers means host and framework
                // messages are written by no provider configured here.
                logging.ClearProviders();
                logging.SetMinimumLevel(LogLevel.Trace); // 设置日志级别为Trace
            })
            .UseConsoleLifetime();
    }

    /// <summary>
    /// One log file a day under LOGS_PATH, as KeyLinkCore keeps its own.
    /// </summary>
    private static void InitNLogConfig()
    {
        var config = new NLog.Config.LoggingConfiguration();
        config.AddRule(NLog.LogLevel.Trace, NLog.LogLevel.Fatal, new NLog.Targets.FileTarget("file")
        {
            FileName = Path.Combine(WorkspacePath.LOGS_PATH, "${shortdate}.txt"),
            Layout = "${longdate}|${level}|${message}|${exception}",
        });
        // Assigning the property replaces any earlier configuration and applies it to existing
        // loggers; the ${shortdate} name starts a new file when the date changes.
        NLog.LogManager.Configuration = config;
    }

    /// <summary>
    /// Both callbacks use the same table: levels 1, 2 and 4 go to Debug, 8 to Warn, 16 and any
    /// other value to Error, and a null message is logged as an empty string.
    /// </summary>
    private static void InitDllLog()
    {
        RenmeBex.Com.Lib.Logger.SetLogger((logLevel, log) =>
        {
            switch (logLevel)
            {
                case 1:
                case 2:
                    ZLog.Debug(log ?? string.Empty);
                    break;
                case 4:
                    ZLog.Debug(log ?? string.Empty);
                    break;
                case 8:
                    ZLog.Warn(log ?? string.Empty);
                    break;
                case 16:
                    ZLog.Error(log ?? string.Empty);
                    break;
                default:
                    ZLog.Error(log ?? string.Empty);
                    break;
            }
        });
        
        RenmeBex.Mac.Lib.Logger.SetLogger((logLevel, log) =>
        {
            switch (logLevel)
            {
                case 1:
                case 2:
                    ZLog.Debug(log ?? string.Empty);
                    break;
                case 4:
                    ZLog.Debug(log ?? string.Empty);
                    break;
                case 8:
                    ZLog.Warn(log ?? string.Empty);
                    break;
                case 16:
                    ZLog.Error(log ?? string.Empty);
                    break;
                default:
                    ZLog.Error(log ?? string.Empty);
                    break;
            }
        });
    }

    /// <summary>
    /// Task.Run returns at once, so the host starts without waiting for the permission check, which
    /// only logs whether accessibility permission is present.
    /// </summary>
    private static void SyncInit()
    {
        try
        {
            Task.Run(() =>
            {
                if (SystemUtil.HasAccessibilityPermission())
                    ZLog.Debug("已经有权限，可以发送快捷键。");
                else
                    ZLog.Debug("没有辅助功能权限，需要引导用户授权。");
            });
        }
        catch (Exception ex)
        {
            ZLog.Exception(ex);
        }
    }
}
