using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Define;

/// <summary>
/// 后台数据存储位置信息
/// </summary>
public class WorkspacePath : PathBase
{
    /// <summary>
    /// Every data, log, macro, profile and config path is built under this root, so changing it
    /// moves all stored data together.
    /// </summary>
    public static string ROOT_DATA_PATH = Path.Combine(PATH_APP_DATA_ROAMING, "KeyLinkData/backserver");

    /// <summary>
    /// Fixed once at type initialization, while the paths below are worked out again on every
    /// access.
    /// </summary>
    public static string LOGS_PATH = Path.Combine(ROOT_DATA_PATH, "logs");

    #region Macro
    /// <summary>
    /// 宏文件夹
    /// </summary>
    public const string CONST_MACRO_NAME = "Macro";
    /// <summary>
    /// 宏文件扩展名
    /// </summary>
    public const string CONST_MACRO_EXTENSION = ".macro";
    /// <summary>
    /// 宏文件夹路径
    /// </summary>
    public static string MacroRootDir => Path.Combine(ROOT_DATA_PATH, CONST_MACRO_NAME);

    /// <summary>
    /// 宏文件文件路径
    /// </summary>
    public static string MacroFilePath => Path.Combine(MacroRootDir, "Macro.macro");
    #endregion

    #region Profile
    /// <summary>
    /// 缓存文件夹
    /// </summary>
    public const string CONST_CACHE = "Cache";
    /// <summary>
    /// 默认Profile名称
    /// </summary>
    public const string CONST_PROFILE_NAME = "Default";
    /// <summary>
    /// Profile文件夹
    /// </summary>
    public const string CONST_PROFILE = "Profile";
    /// <summary>
    /// Profile文件扩展名
    /// </summary>
    public const string CONST_PROFILE_EXTENSION = ".profile";
    /// <summary>
    /// Profile文件夹路径
    /// </summary>
    public static string ProfileRootDir =>Path.Combine(ROOT_DATA_PATH, CONST_PROFILE);

    /// <summary>
    /// 获取Profile路径
    /// </summary>
    /// <param name="deviceType"></param>
    /// <returns></returns>
    public static string GetProfilePath(DeviceType deviceType) => Path.Combine(ProfileRootDir, deviceType + CONST_PROFILE_EXTENSION);
    #endregion

    /// <summary>
    /// 应用程序
    /// </summary>
    public const string CONST_APPLICATION_NAME = "Application";
    /// <summary>
    /// 应用程序文件夹
    /// </summary>
    public static string ApplicationRootDir => Path.Combine(ROOT_DATA_PATH, CONST_APPLICATION_NAME);

    /// <summary>
    /// 应用程序文件路径
    /// </summary>
    public static string ApplicationFilePath => Path.Combine(ApplicationRootDir, "Application.json");

    /// <summary>
    /// 应用程序图标文件夹
    /// </summary>
    public static string ApplicationIconDir => Path.Combine(ApplicationRootDir, "Icons");

    /// <summary>
    /// 配置文件夹
    /// </summary>
    public static string ConfigDir => Path.Combine(ROOT_DATA_PATH, "Config");

    /// <summary>
    /// 全局设置
    /// </summary>
    public static string GlobalSettingPath => Path.Combine(ConfigDir, "GlobalSetting.data");

    /// <summary>
    /// 剪切板临时文件夹
    /// </summary>
    public static string ClipboardTempPath => Path.Combine(ROOT_DATA_PATH, "ClipboardTemp");

    /// <summary>
    /// 交叉手势
    /// </summary>
    public static string CrossGlideConfigPath => Path.Combine(ROOT_DATA_PATH, "CrossGlideConfig.cfg");
}
