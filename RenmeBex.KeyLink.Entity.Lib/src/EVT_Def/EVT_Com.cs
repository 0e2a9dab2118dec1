namespace RenmeBex.KeyLink.Entity.Lib.EVT_Def;

/// <summary>
/// 事件类型
/// 由于使用EventAggregator 需要使用Enum类型
/// </summary>
public enum EVT_Com
{
    /// <summary>
    /// 通知窗口
    /// </summary>
    Notification,
    /// <summary>
    /// 切换Profile
    /// 当应用激活或者手动切换时
    /// </summary>
    SwitchProfile,

    /// <summary>
    /// 停止软件宏
    /// </summary>
    StopSoftMacro,

    /// <summary>
    /// KeyLinkCore 的跨屏通知
    /// </summary>
    CrossGlide
}
