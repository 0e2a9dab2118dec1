using System;
using System.Collections.Generic;

namespace RenmeBex.KeyLink.Base.Lib.HotKey;

/// <summary>
/// 热键管理
/// </summary>
public abstract class HotKeyMgr
{
    private static HotKeyMgr instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static HotKeyMgr Instance => instance ??= new MacHotKeyMgr();

    /// <summary>
    /// 开始监听
    /// </summary>
    public abstract void Start();

    /// <summary>
    /// 热键是否已注册
    /// </summary>
    public abstract bool IsHotkeyRegistered(int keyValue, bool command, bool ctrl, bool shift, bool option);

    /// <summary>
    /// 注册热键
    /// </summary>
    public abstract bool RegisterHotKey(string strId, int keyValue, bool option, bool ctrl, bool shift, bool command, Action action);

    /// <summary>
    /// 批量注册热键，返回注册成功的Id
    /// </summary>
    public abstract List<string> RegisterHotKey(List<HotKeyReg> list);

    /// <summary>
    /// 移除热键
    /// </summary>
    public abstract void RemoveHotKey(string strId);

    /// <summary>
    /// 批量移除热键
    /// </summary>
    public abstract void RemoveHotKey(List<string> strIdList);
}
