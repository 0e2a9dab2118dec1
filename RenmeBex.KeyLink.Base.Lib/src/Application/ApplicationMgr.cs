using RenmeBex.KeyLink.Entity.Lib.System;

namespace RenmeBex.KeyLink.Base.Lib.Application;

/// <summary>
/// 应用管理
/// </summary>
public abstract class ApplicationMgr
{
    /// <summary>
    /// Lazily created on first access with no locking, and always created as the Mac
    /// implementation.
    /// </summary>
    private static ApplicationMgr instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static ApplicationMgr Instance => instance ??= new MacApplicationMgr();

    /// <summary>
    /// 加载应用
    /// </summary>
    public abstract void LoadApplication();
    
     /// <summary>
    /// 判断是不是应用
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public abstract bool IsApp(string path);

    /// <summary>
    /// 判断是不是文件
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public abstract bool IsFile(string path);

    /// <summary>
    /// 校验并获取应用
    /// </summary>
    /// <param name="exePath"></param>
    /// <returns></returns>
    public abstract ApplicationInfo CheckAndGetApplication(string exePath);

    /// <summary>
    /// 添加应用
    /// </summary>
    /// <param name="exePath"></param>
    public abstract void AddApplication(string exePath);

    /// <summary>
    /// 检查顶层应用
    /// </summary>
    public abstract void CheckTopApp(string str);
}

/// <summary>
/// Identifies the frontmost application by its bundle identifier and its display name.
/// </summary>
public class TopAppInfo
{
    /// <summary>
    /// 应用Id
    /// </summary>
    public string BundleId { get; set; }
    /// <summary>
    /// 应用名称
    /// </summary>
    public string Name { get; set; }
}
