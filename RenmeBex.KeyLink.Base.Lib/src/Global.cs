/*
 * Process-wide static state shared by GlobalOper and other code: the loaded settings and macros,
 * the device and application lists, and the flag that turns UI modifier-key forwarding on.
 */
using System.Collections.Generic;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Profile.Global;
using RenmeBex.KeyLink.Entity.Lib.System;

namespace RenmeBex.KeyLink.Base.Lib;

public static class Global
{
    /// <summary>
    /// Stays null until GlobalOper.LoadGlobalSetting assigns it, so any reader must run after
    /// loading.
    /// </summary>
    public static GlobalSetting GlobalSetting { get; set; }

    public static MacroData MacroData { get; set; }

    public static List<string> HidList { get; set; } = [];

    public static List<ApplicationInfo> ApplicationInfoList { get; set; } = [];

    public static List<string> DeviceConnectStrList { get; set; } = [];

    public static bool UIModifierKeyListenerState { get; set; } = false;

    public static DeviceType GlobalKeyboardType { get; set; }
}
