/*
 * Serves as the static entry point that a front end calls for device, button, gesture, macro,
 * profile, mouse, cross-device and system-setting operations, and most calls return a JsonResult.
 * Start initializes the environment once (settings, macros, applications, hotkeys, hooks, core
 * process) and then scans every device type in parallel. The scan fills EquipmentDic with the
 * drivers whose connection check succeeds. Most device calls turn an int into a DeviceType, fetch
 * the driver from EquipmentDic through GetDeviceByType, change it, persist it with SaveProfile and
 * return fresh device data. Macro calls edit Global.MacroData, keep hotkey registrations and
 * per-device key bindings in step, save the macros and return the rebuilt list, while cross-device
 * calls go to the core process API and setting calls update, apply and save Global.GlobalSetting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal;
using RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.KeyLink.Base.Lib.Application;
using RenmeBex.KeyLink.Base.Lib.CoreProcess;
using RenmeBex.KeyLink.Base.Lib.HotKey;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.KeyLink.Base.Lib.MacroMgr;
using RenmeBex.KeyLink.Base.Lib.System;
using RenmeBex.KeyLink.Base.Lib.Tools;
using RenmeBex.KeyLink.Base.Lib.Usb;
using RenmeBex.KeyLink.Base.Lib.Usb.Mac;
using RenmeBex.KeyLink.Entity.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums;
using RenmeBex.KeyLink.Entity.Lib.Notification;
using RenmeBex.KeyLink.Entity.Lib.System;
using RenmeBex.Log.Lib;
using EVT_Com = RenmeBex.KeyLink.Entity.Lib.EVT_Def.EVT_Com;

namespace RenmeBex.Framework.Core.Lib;

public class SystemOper
{
    /// <summary>
    /// Shared scan flag. It is false while ScanDevice runs and is set back to true in its finally
    /// block. Because it starts false, RunPerSecondAtStart does nothing until the first scan has
    /// finished.
    /// </summary>
    private static bool IsScanEnd = false;

    /// <summary>
    /// Drivers of the devices found by the scans, keyed by device type. ConnectionChecked adds an
    /// entry when a check succeeds and removes it when a check fails, and several scan tasks write
    /// to it at once. Every Button, Mouse and Profile call looks a device up here through
    /// GetDeviceByType, so a device that is absent gets a 'No driver found!' error or a null
    /// result.
    /// </summary>
    public static ConcurrentDictionary<DeviceType, IDevice> EquipmentDic { get; set; } =
        new ConcurrentDictionary<DeviceType, IDevice>();

    /// <summary>
    /// Set to true at the start of InitEnviroment, before any step runs. Later calls to Start or
    /// InitEnviroment therefore return at once, even if an earlier initialization threw partway
    /// through.
    /// </summary>
    private static bool IsInit = false;

    /// <summary>
    /// Returns success immediately once initialized, so a second Start does not rescan; Rescan
    /// exists for that. On the first run it initializes the environment and then performs a full
    /// scan before returning.
    /// </summary>
    public static JsonResult Start()
    {
        if (IsInit) return JsonResult.Succ(true);
        if (InitEnviroment())
        {
            // The scan blocks until every device type has been checked, so when Start returns,
            // EquipmentDic holds the devices that passed their connection check.
            ScanDevice(ScanDeviceType.All);
            return JsonResult.Succ(true);
        }
        else
        {
            ZLog.Error("###################################################");
            ZLog.Error("InitEnviroment error");
            return JsonResult.Error("InitEnviroment error");
        }
    }

    /// <summary>
    /// Disposes the device hook before closing the core process manager. It does not clear
    /// EquipmentDic and does not reset IsInit.
    /// </summary>
    public static JsonResult Quit()
    {
        DeviceHook.Instance.Dispose();
        CoreProcessMgr.Instance.Close();
        return JsonResult.Succ();

    }

    /// <summary>
    /// Runs the startup steps in a fixed order inside one try block. Global settings and macros are
    /// loaded first because the macro hotkey registration reads Global.MacroData, and the hotkey
    /// manager is started before those hotkeys are registered. RegNotice attaches its lock-key
    /// callbacks to DeviceHook before DeviceHook.Start. An exception from any step is logged and
    /// the remaining steps are skipped.
    /// </summary>
    public static bool InitEnviroment()
    {
        if (IsInit)
            return true;
        IsInit = true;

        try
        {
            GlobalOper.LoadGlobalSetting();
            GlobalOper.LoadMacro();
            ApplicationMgr.Instance.LoadApplication();
            HotKeyMgr.Instance.Start();

            // Only hotkeys of macros whose State is Enable are registered. SelectMany flattens
            // every enabled macro's HotKeyBind list into one list, so two enabled macros with two
            // and three bindings register five hotkeys.
            Singleton<MacroMgr>.Instance.RegMacroHotKey(Global.MacroData.AllMacro.Values.Where(x => x.State == MacroState.Enable).SelectMany(x => x.HotKeyBind).ToList());

            RegNotice();

            CoreProcessMgr.Instance.Start();
            DeviceHook.Instance.Start();

            GlobalOper.InitModifierKeyListener();

            SystemSetOper.Instance.Init();

            MacHIDChangeMgr.Init();
        }
        catch (Exception ex)
        {
            ZLog.Error($"Error: {ex}");
        }

        return true;
    }

    /// <summary>
    /// 8108 屏蔽量变动通知，传递键盘灯状态变化
    /// </summary>
    private static void RegNotice()
    {
        // The mute watcher is initialized before its callback is registered. Each callback in this
        // method wraps the new state in a JsonResult with a notification FunctionName and a
        // NotificationDataBase whose DeviceType is Unknown, then publishes it as an
        // EVT_Com.Notification event.
        MuteWatcher.Instance.Init();
        MuteWatcher.Instance.RegNotice((isOn) =>
        {
            // For microphone mute the Data payload is the bare bool. The lock-key notices below
            // send a name/state pair instead.
            var result = new JsonResult()
            {
                FunctionName = nameof(Notification_Func.MicrophoneMute),
                Tag = new NotificationDataBase()
                {
                    DeviceType = DeviceType.Unknown,
                    Data = isOn
                }
            };
            EventSystem.SendEvent(EVT_Com.Notification, result);
        });
        // 大小写键盘灯状态变化监听
        DeviceHook.Instance.RegCapsLockNotice((isOn) =>
        {
            // The three lock-key callbacks share the FunctionName KeyboardLock and tell the keys
            // apart by the pair's key. For example, turning Caps Lock on sends Data ("CapsLock",
            // true), so a subscriber must read the key to know which light changed.
            var result = new JsonResult()
            {
                FunctionName = nameof(Notification_Func.KeyboardLock),
                Tag = new NotificationDataBase()
                {
                    DeviceType = DeviceType.Unknown,
                    Data = new KeyValuePair<string, bool>("CapsLock", isOn)
                }
            };
            EventSystem.SendEvent(EVT_Com.Notification, result);
        });
        // Same shape as the Caps Lock notice, with the key "NumLock".
        DeviceHook.Instance.RegNumLockNotice((isOn) =>
        {
            var result = new JsonResult()
            {
                FunctionName = nameof(Notification_Func.KeyboardLock),
                Tag = new NotificationDataBase()
                {
                    DeviceType = DeviceType.Unknown,
                    Data = new KeyValuePair<string, bool>("NumLock", isOn)
                }
            };
            EventSystem.SendEvent(EVT_Com.Notification, result);
        });
        // Same shape again, with the key "ScrollLock".
        DeviceHook.Instance.RegScrollLockNotice((isOn) =>
        {
            var result = new JsonResult()
            {
                FunctionName = nameof(Notification_Func.KeyboardLock),
                Tag = new NotificationDataBase()
                {
                    DeviceType = DeviceType.Unknown,
                    Data = new KeyValuePair<string, bool>("ScrollLock", isOn)
                }
            };
            EventSystem.SendEvent(EVT_Com.Notification, result);
        });
    }

    /// <summary>
    /// Loops forever on the calling thread and never returns, so it needs a thread or task of its
    /// own. After each sleep of time milliseconds it invokes action. It skips the call while a scan
    /// is running, before the first scan has finished, and when action is null. With the default
    /// time of 1000 the action runs about once a second. An exception thrown by action is not
    /// caught, so it leaves the loop.
    /// </summary>
    public static void RunPerSecondAtStart(Action action, int time = 1000)
    {
        while (true)
        {
            if (IsScanEnd && action.IsNotNull())
            {
                action();
            }
            Thread.Sleep(time);
        }
    }

    #region Button

    /// <summary>
    /// Parses the int into a DeviceType and returns the driver only if it is in EquipmentDic and
    /// implements IButton. Otherwise it returns null, which every caller reports as 'No driver
    /// found!'.
    /// </summary>
    private static IButton DeviceButton(int device)
    {
        return GetDeviceByType<IButton>(device.Parse<DeviceType>());
    }

    /// <summary>
    /// 获取按键菜单
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public static JsonResult Button_GetFuncMenu(int device)
    {
        // The menu comes from the connected driver itself, so a device that is not in EquipmentDic
        // gets an error instead of a menu.
        var button = DeviceButton(device);
        if (button.IsNull())
            return JsonResult.Error("No driver found!");
        return button.GetButtonFuncMenu();
    }

    /// <summary>
    /// 重置某个按键
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <returns></returns>
    public static JsonResult Button_RestButtons(int device, string profileId, int layer)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
            return JsonResult.Error("No driver found!");
        // Unlike the Set methods, this returns the device's own result rather than fresh device
        // data. The profile is saved only when the reset succeeded.
        var result = button.ResetButtons(profileId, layer.Parse<ButtonLayer>());
        if (result.IsSucc)
            DeviceProfile(device).SaveProfile();
        return result;
    }

    /// <summary>
    /// 设置某个按键功能按键功能
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="gestureMenu"></param>
    /// <returns></returns>
    public static JsonResult Button_SetGestureFunc(int device, string profileId, int layer, int buttonId, int gestureMenu)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }
        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();
        // Picks the first button of the requested ButtonType in the given profile and layer. A
        // type that is not present in that layer returns the 'The key was not found!' error.
        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }
        var gestureEnum = gestureMenu.Parse<GestureMenuType>();
        // Works on a clone, so the stored button keeps its old value if SetButton fails. The clone
        // is cleared before the gesture fields are filled in.
        var newButton = targetButton.ToCloning();
        newButton.Clear();
        newButton.ButtonFunc = ButtonFunc.Gesture;
        newButton.ButtonMenu = ButtonMenu.KeyboardFunc;
        newButton.GestureMenu = gestureEnum;
        // The new button is copied into the stored button with SetValue, and the profile saved,
        // only when the device accepts it. Device data is returned either way, so a rejected
        // change shows up as unchanged data, not as an error.
        if (button.SetButton(profileId, layerType, newButton).IsSucc)
        {
            targetButton.SetValue(newButton);
            DeviceProfile(device).SaveProfile();
        }
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// 设置按键
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="newMenu"></param>
    /// <param name="newFun"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static JsonResult Button_SetFunc(int device, string profileId, int layer, int buttonId, int newMenu, int newFun, string value)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }
        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();
        // Same lookup as the other Set methods: the first button of this ButtonType in the given
        // profile and layer.
        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }
        var newMenuEnum = newMenu.Parse<ButtonMenu>();
        // Menu and function are both checked against NULL before anything changes. A value that
        // parses to NULL returns an error and leaves the button untouched.
        if (newMenuEnum == ButtonMenu.NULL)
        {
            return JsonResult.Error("There is no function type for this button!");
        }

        var newFunEnum = newFun.Parse<ButtonFunc>();
        if (newFunEnum == ButtonFunc.NULL)
        {
            return JsonResult.Error("This key function is not found!");
        }

        var newButton = targetButton.ToCloning();
        newButton.Clear();

        // Preset restores the button through Reset and ignores newMenu and value. Any other
        // function copies the menu, the function and the value string onto the clone.
        if (newFunEnum == ButtonFunc.Preset)
        {
            newButton.Reset();
        }
        else
        {
            newButton.ButtonMenu = newMenuEnum;
            newButton.ButtonFunc = newFunEnum;
            newButton.ExtStr = value;
        }

        // A button switched to Gesture starts with the Default gesture menu. The Gesture_ methods
        // edit custom entries only once GestureMenu is Custom, so they will refuse this button
        // until then.
        if (newFunEnum == ButtonFunc.Gesture)
        {
            newButton.GestureMenu = GestureMenuType.Default;
        }
        // Same commit rule as Button_SetGestureFunc: the stored button and the profile change only
        // if the device accepts the clone.
        if (button.SetButton(profileId, layerType, newButton).IsSucc)
        {
            targetButton.SetValue(newButton);
            DeviceProfile(device).SaveProfile();
        }
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// 设置快捷键
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="keyCode"></param>
    /// <param name="ctrl"></param>
    /// <param name="shift"></param>
    /// <param name="alt"></param>
    /// <param name="win"></param>
    /// <returns></returns>
    public static JsonResult Button_SetKeyboard(int device, string profileId, int layer, int buttonId, int keyCode, bool ctrl, bool shift, bool alt, bool win)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }
        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();
        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }


        var newButton = targetButton.ToCloning();
        newButton.Clear();

        // The key code and the four modifier flags are stored as given. For example, ctrl and
        // shift true with alt and win false describe a Ctrl+Shift shortcut on keyCode.
        var extKeyInfo = new ExtKeyInfo();
        extKeyInfo.Code = keyCode;
        extKeyInfo.Ctrl = ctrl;
        extKeyInfo.Shift = shift;
        extKeyInfo.Alt = alt;
        extKeyInfo.Win = win;

        newButton.ButtonMenu = ButtonMenu.KeyboardFunc;
        newButton.ButtonFunc = ButtonFunc.Keyboard;
        newButton.ExtKeyInfo = extKeyInfo;

        // As in the other Set methods, a rejected SetButton leaves the stored button unchanged and
        // still returns the current device data.
        if (button.SetButton(profileId, layerType, newButton).IsSucc)
        {
            targetButton.SetValue(newButton);
            DeviceProfile(device).SaveProfile();
        }
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// 设置宏
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="macroId"></param>
    /// <returns></returns>
    public static JsonResult Button_SetMacro(int device, string profileId, int layer, int buttonId, string macroId)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }

        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();
        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }

        // The macro id must exist in Global.MacroData.AllMacro. The macro's own DeviceBind list is
        // not touched here; Macro_GetList rebuilds it from the devices.
        if (!Global.MacroData.AllMacro.ContainsKey(macroId))
        {
            return JsonResult.Error("Macros do not exist!");

        }

        var newButton = targetButton.ToCloning();
        newButton.Clear();

        newButton.ButtonFunc = ButtonFunc.Macro;
        newButton.ButtonMenu = ButtonMenu.Macro;
        var extMacroInfo = new ExtMacroInfo();
        extMacroInfo.MacroId = macroId;
        // Time is the current Unix time in milliseconds.
        extMacroInfo.Time = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        // 判断当前设备
        var deviceType = device.Parse<DeviceType>();
        // UIExtStr records whether DictMgr classifies the device as a mouse or a keyboard. For any
        // other equipment type it stays unset.
        var deviceInfo = Singleton<DictMgr>.Instance.GetDeviceInfoItem(deviceType);
        if (deviceInfo.EquipmentType == EquipmentType.Mouse)
        {
            extMacroInfo.UIExtStr = nameof(EquipmentType.Mouse);
        }
        else if (deviceInfo.EquipmentType == EquipmentType.Keyboard)
        {
            extMacroInfo.UIExtStr = nameof(EquipmentType.Keyboard);
        }
        newButton.ExtMacroInfo = extMacroInfo;

        // The binding is written straight into the stored button and saved, with no SetButton call
        // to the device, and the device data is returned.
        targetButton.SetValue(newButton);
        DeviceProfile(device).SaveProfile();
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// Mac高级功能按键
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="newFun"></param>
    /// <param name="ctrl"></param>
    /// <param name="shift"></param>
    /// <param name="alt"></param>
    /// <param name="win"></param>
    /// <returns></returns>
    public static JsonResult Button_SetAdvancedClick(int device, string profileId, int layer, int buttonId, int newFun, bool ctrl, bool shift, bool alt, bool win)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }

        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();
        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }

        // newFun is checked against NULL before anything changes.
        var newFunEnum = newFun.Parse<ButtonFunc>();
        if (newFunEnum == ButtonFunc.NULL)
        {
            return JsonResult.Error("This key function is not found!");
        }

        var newButton = targetButton.ToCloning();
        newButton.Clear();

        newButton.ButtonMenu = ButtonMenu.button_lt_virtual_key;
        newButton.ButtonFunc = ButtonFunc.AdvancedClick;

        // newFun becomes the action of the advanced click and is stored in
        // ExtAdvancedClick.ButtonFunc. The button's own ButtonFunc is AdvancedClick and its menu
        // is button_lt_virtual_key.
        var extAdvancedClick = new ExtAdvancedClick();
        extAdvancedClick.ButtonFunc = newFunEnum;
        extAdvancedClick.Shift = shift;
        extAdvancedClick.Alt = alt;
        extAdvancedClick.Ctrl = ctrl;
        extAdvancedClick.Win = win;
        newButton.ExtAdvancedClick = extAdvancedClick;

        // Committed only when the device accepts the clone, like the other Set methods.
        if (button.SetButton(profileId, layerType, newButton).IsSucc)
        {
            targetButton.SetValue(newButton);
            DeviceProfile(device).SaveProfile();
        }
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// 设置个自定义手势功能
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="gesture"></param>
    /// <param name="newMenu"></param>
    /// <param name="newFun"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static JsonResult Gesture_SetFunc(int device, string profileId, int layer, int buttonId, int gesture, int newMenu, int newFun, string value)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }

        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();

        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }

        // Custom gesture entries exist only on a button whose function is Gesture and whose
        // gesture menu is Custom. Both conditions are checked before any entry is looked up.
        if (targetButton.ButtonFunc != ButtonFunc.Gesture)
        {
            return JsonResult.Error("This function is not a gesture!");
        }

        if (targetButton.GestureMenu != GestureMenuType.Custom)
        {
            return JsonResult.Error("This function is not customizable!");
        }

        var newMenuEnum = newMenu.Parse<ButtonMenu>();

        var newFunEnum = newFun.Parse<ButtonFunc>();
        if (newFunEnum == ButtonFunc.NULL)
        {
            return JsonResult.Error("This key function is not found!");
        }

        var gestureTypeEnum = gesture.Parse<GestureType>();
        //查找对应手势
        var gestureInfo = targetButton.CustomGestureInfo.List.FirstOrDefault(x => x.GestureType == gestureTypeEnum);
        // A gesture type with no entry in CustomGestureInfo.List returns an error without changing
        // anything.
        if (gestureInfo.IsNull())
        {
            return JsonResult.Error("This function is not a gesture data!");
        }

        // The entry is changed in place, without a clone and without a SetButton call, and then
        // the whole device profile is saved.
        gestureInfo.ButtonMenu = newMenuEnum;
        gestureInfo.ButtonFunc = newFunEnum;
        gestureInfo.ExtStr = value;

        DeviceProfile(device).SaveProfile();
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// 设置手势自定义键盘
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="gesture"></param>
    /// <param name="keyCode"></param>
    /// <param name="ctrl"></param>
    /// <param name="shift"></param>
    /// <param name="alt"></param>
    /// <param name="win"></param>
    /// <returns></returns>
    public static JsonResult Gesture_SetKeyboard(int device, string profileId, int layer, int buttonId, int gesture, int keyCode, bool ctrl, bool shift, bool alt, bool win)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }
        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();
        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }
        // Same Gesture and Custom preconditions as Gesture_SetFunc.
        if (targetButton.ButtonFunc != ButtonFunc.Gesture)
        {
            return JsonResult.Error("This function is not a gesture!");
        }
        if (targetButton.GestureMenu != GestureMenuType.Custom)
        {
            return JsonResult.Error("This function is not customizable!");
        }
        var extKeyInfo = new ExtKeyInfo();
        extKeyInfo.Code = keyCode;
        extKeyInfo.Ctrl = ctrl;
        extKeyInfo.Shift = shift;
        extKeyInfo.Alt = alt;
        extKeyInfo.Win = win;

        var gestureTypeEnum = gesture.Parse<GestureType>();
        //查找对应手势
        var gestureInfo = targetButton.CustomGestureInfo.List.FirstOrDefault(x => x.GestureType == gestureTypeEnum);
        if (gestureInfo.IsNull())
        {
            return JsonResult.Error("This function is not a gesture data!");
        }
        // Same in-place update as Gesture_SetFunc. Here the key code and the modifiers are stored
        // in the entry's ExtKeyInfo.
        gestureInfo.ButtonMenu = ButtonMenu.KeyboardFunc;
        gestureInfo.ButtonFunc = ButtonFunc.Keyboard;
        gestureInfo.ExtKeyInfo = extKeyInfo;

        DeviceProfile(device).SaveProfile();
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// 手势自定义高级功能按键
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <param name="buttonId"></param>
    /// <param name="gesture"></param>
    /// <param name="newFun"></param>
    /// <param name="ctrl"></param>
    /// <param name="shift"></param>
    /// <param name="alt"></param>
    /// <param name="win"></param>
    /// <returns></returns>
    public static JsonResult Gesture_SetAdvancedClick(int device, string profileId, int layer, int buttonId, int gesture, int newFun, bool ctrl, bool shift, bool alt, bool win)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }
        var buttonType = buttonId.Parse<ButtonType>();
        var layerType = layer.Parse<ButtonLayer>();
        var targetButton = button.GetButtons(profileId, layerType).Where(x => x.ButtonType == buttonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return JsonResult.Error("The key was not found!");
        }
        // Same Gesture and Custom preconditions as the other Gesture_ setters.
        if (targetButton.ButtonFunc != ButtonFunc.Gesture)
        {
            return JsonResult.Error("This function is not a gesture!");
        }
        if (targetButton.GestureMenu != GestureMenuType.Custom)
        {
            return JsonResult.Error("This function is not customizable!");
        }

        var newFunEnum = newFun.Parse<ButtonFunc>();
        if (newFunEnum == ButtonFunc.NULL)
        {
            return JsonResult.Error("This key function is not found!");
        }

        var gestureTypeEnum = gesture.Parse<GestureType>();
        //查找对应手势
        var gestureInfo = targetButton.CustomGestureInfo.List.FirstOrDefault(x => x.GestureType == gestureTypeEnum);
        if (gestureInfo.IsNull())
        {
            return JsonResult.Error("This function is not a gesture data!");
        }
        gestureInfo.ButtonMenu = ButtonMenu.button_lt_virtual_key;
        gestureInfo.ButtonFunc = ButtonFunc.AdvancedClick;
        gestureInfo.Clear();
        // ExtAdvancedClick is created only if the entry has none after Clear. Its action and
        // modifier flags are then overwritten, and the profile is saved.
        gestureInfo.ExtAdvancedClick ??= new ExtAdvancedClick();
        gestureInfo.ExtAdvancedClick.ButtonFunc = newFunEnum;
        gestureInfo.ExtAdvancedClick.Shift = shift;
        gestureInfo.ExtAdvancedClick.Alt = alt;
        gestureInfo.ExtAdvancedClick.Ctrl = ctrl;
        gestureInfo.ExtAdvancedClick.Win = win;

        DeviceProfile(device).SaveProfile();
        return button.GetDeviceData(profileId);
    }

    /// <summary>
    /// 获取手势操作菜单
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="layer"></param>
    /// <returns></returns>
    public static JsonResult Gesture_GetMenu(int device, string profileId, int layer)
    {
        var button = DeviceButton(device);
        if (button.IsNull())
        {
            return JsonResult.Error("No driver found!");
        }
        var layerTypeEnum = layer.Parse<ButtonLayer>();
        // layer is parsed to ButtonLayer and the menu is produced by the driver for that profile
        // and layer.
        return button.GetGestureMenu(profileId, layerTypeEnum);
    }

    /// <summary>
    /// 检查该热键是否被占用
    /// </summary>
    /// <param name="keyCode"></param>
    /// <param name="ctrl"></param>
    /// <param name="shift"></param>
    /// <param name="alt"></param>
    /// <param name="win"></param>
    /// <returns></returns>
    public static JsonResult GetHotKeyState(int keyCode, bool ctrl, bool shift, bool alt, bool win)
    {
        // The arguments are passed to IsHotkeyRegistered in the order alt, ctrl, shift, win, not
        // in this method's order; keep that mapping if either signature changes. The answer is
        // wrapped as the success payload.
        return JsonResult.Succ(HotKeyMgr.Instance.IsHotkeyRegistered(keyCode, alt, ctrl, shift, win));
    }

    #endregion

    /// <summary>
    /// 获取自己的穿越信息
    /// </summary>
    /// <returns></returns>
    public static JsonResult CrossGlide_GetSelfDeviceInfo()
    {
        // Every CrossGlide call forwards to the core process API. If the API is not available, the
        // ?. operator makes the method return null instead of a JsonResult, so callers must handle
        // a null result.
        return CoreProcessMgr.Instance.API?.CrossGlide_GetSelfDeviceInfo();
    }

    public static JsonResult CrossGlide_GetConfig()
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_GetConfig();
    }
    public static JsonResult CrossGlide_Reset()
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_Reset();
    }
    /// <summary>
    /// 开始寻找设备
    /// </summary>
    public static JsonResult CrossGlide_StartFindDevice()
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_StartFindDevice();
    }

    /// <summary>
    /// 请求建立连接
    /// </summary>
    /// <returns></returns>
    public static JsonResult CrossGlide_RequestConnection(string id)
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_RequestConnection(id);
    }
    public static JsonResult CrossGlide_ChangeConnectionDirection(string id, string ip, int direction, int index)
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_ChangeConnectionDirection(id, ip, direction, index);
    }
    public static JsonResult CrossGlide_DeleteConnection(string id, string ip)
    {
        // Deleting a connection is forwarded to the API's CrossGlide_DeleteDevice with the same id
        // and ip.
        return CoreProcessMgr.Instance.API?.CrossGlide_DeleteDevice(id, ip);
    }
    public static JsonResult CrossGlide_ChangeConnectionState(string id, string ip, bool isActive)
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_ChangeConnectionState(id, ip, isActive);
    }
    /// <summary>
    /// 同意连接
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ip"></param>
    /// <returns></returns>
    public static JsonResult CrossGlide_AgreeConnect(string id, string ip)
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_AgreeConnect(id, ip);
    }
    /// <summary>
    /// 拒绝连接
    /// </summary>
    /// <param name="ip"></param>
    /// <returns></returns>
    public static JsonResult CrossGlide_RefuseConnect(string ip)
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_RefuseConnect(ip);
    }
    /// <summary>
    /// 取消连接
    /// </summary>
    /// <param name="ip"></param>
    /// <returns></returns>
    public static JsonResult CrossGlide_CancelCreateRequest(string ip)
    {
        return CoreProcessMgr.Instance.API?.CrossGlide_CancelCreateRequest(ip);
    }
    /// <summary>
    /// 设置跨设备控制器跨控
    /// </summary>
    /// <returns></returns>
    public static JsonResult CrossGlide_EnableCtrlLimit(bool isOn)
    {
        // The flag is saved locally first and then pushed to the core process with
        // Sync_GlobalSetting. If the API is null, only the local save happens. The whole settings
        // object is returned.
        Global.GlobalSetting.CrossGlideCtrlLimit = isOn;
        GlobalOper.SaveGlobalSetting();
        CoreProcessMgr.Instance.API?.Sync_GlobalSetting(Global.GlobalSetting);
        return JsonResult.Succ(Global.GlobalSetting);
    }
    /// <summary>
    /// 设置跨设备复制粘贴
    /// </summary>
    /// <returns></returns>
    public static JsonResult CrossGlide_EnableCopyAndPaste(bool isOn)
    {
        // Same save-then-sync sequence as CrossGlide_EnableCtrlLimit, for the cross-device copy
        // and paste flag.
        Global.GlobalSetting.CrossCopyAndPaste = isOn;
        GlobalOper.SaveGlobalSetting();
        CoreProcessMgr.Instance.API?.Sync_GlobalSetting(Global.GlobalSetting);
        return JsonResult.Succ(Global.GlobalSetting);
    }



    /// <summary>
    /// 通过设备枚举索引，获取驱动
    /// </summary>
    /// <typeparam name="IT"></typeparam>
    /// <param name="deviceType"></param>
    /// <returns></returns>
    public static IT? GetDeviceByType<IT>(DeviceType deviceType)
    {
        // Returns the driver only when the key is present, the stored value is not null and it
        // implements IT. In every other case it returns default(IT), which is null for the
        // interface types requested in this class.
        if (EquipmentDic.TryGetValue(deviceType, out IDevice device) && device != null && device is IT typedDevice)
        {
            return typedDevice;
        }
        return default;
    }

    /// <summary>
    /// Maps a device type to a driver: the seven listed mouse types go to Normal_Mouse_Oper, and
    /// SPK6748 goes to Normal_Keyboard_Oper. Any other type returns null, which ConnectionChecked
    /// and the macro code treat as unsupported. The result does not depend on EquipmentDic, so
    /// drivers are returned for disconnected devices too.
    /// </summary>
    private static IProfile? GetEquipment(RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums.DeviceType device)
    {
        IProfile? equipment = null;

        switch (device)
        {
            case DeviceType.SPK7858:
            case DeviceType.SPK7808:
            case DeviceType.SPK7818:
            case DeviceType.SPK7607:
            case DeviceType.SPK7528:
            case DeviceType.SPK7538:
            case DeviceType.SPK7547:
                {
                    equipment = Normal_Mouse_Oper.Equipment(device);
                }
                break;
            case DeviceType.SPK6748:
                {
                    equipment = Normal_Keyboard_Oper.Equipment(device);
                }
                break;
        }

        return equipment;
    }

    #region Device

    /// <summary>
    /// 扫描设备
    /// </summary>
    /// <param name="scanType">扫描类型</param>
    /// <returns></returns>
    public static void ScanDevice(ScanDeviceType scanType = ScanDeviceType.All)
    {
        // Scans synchronously in four steps: IsScanEnd is cleared, the HID path list is refreshed,
        // one task per device type checks its connection in parallel, and the method waits for all
        // of them before refreshing derived state. Exceptions are logged, and IsScanEnd is set
        // back to true in finally, so a failed scan does not leave RunPerSecondAtStart waiting.
        try
        {

            // 标记扫描未结束
            IsScanEnd = false;

            // 获取所有设备类型枚举
            var allEnums = Extension.GetDatas(typeof(DeviceType), true);

            Global.HidList = UsbOper.Instance.GetHidDevicePaths();
            // Paths are stored lowercased in Global.HidList, so any path compared against this
            // list has to be lowercased as well.
            Global.HidList = Global.HidList.Select(x => x.ToLower()).ToList();
            ZLog.Debug($"==> HidList count={Global.HidList.Count} \r\n{string.Join("\r\n", Global.HidList)}\r\n==================> HidList End");
            ZLog.Debug("\r\n");
            ZLog.Debug("\r\n");

            // 定义任务列表以并行执行设备扫描任务
            var tasks = new List<Task>();
            foreach (var enumItem in allEnums)
            {
                var deviceType = enumItem.Value.Parse<DeviceType>();
                // 如果设备类型具有UnbindEnumExtended属性，则跳过
                // UnbindEnumExtended属性代表的Device设备，在ConnectionChecked中不需要连接核验
                if (AttributeUtil.GetAttribute<UnbindEnumExtendedAttribute>(deviceType).IsNotNull())
                {
                    continue;
                }

                // 创建并添加任务来检查设备的连接状态
                // 为每个设备创建一个task
                tasks.Add(Task.Run(() =>
               {
                   // Each task captures the deviceType and enumItem of its own foreach iteration,
                   // so the parallel checks do not share a loop variable. The elapsed time of each
                   // check is logged.
                   var sw = new Stopwatch();
                   sw.Start();
                   ConnectionChecked(deviceType);
                   sw.Stop();
                   ZLog.Debug($"ConnectionCheckedTime {enumItem.Name}==> {sw.ElapsedMilliseconds}"); // 输出每个设备的连接状态检查耗时
                }));
            }

            // 等待所有任务完成
            Task.WaitAll(tasks.ToArray());

            // 设备扫描后，刷新当前连接的设备字符串列表，并应用相关设置
            RefreshOnlineDeviceStr();
            // These steps run only after Task.WaitAll, once EquipmentDic holds the outcome of
            // every check. The global mouse setting is applied, and the global keyboard chosen,
            // after the connection string list has been refreshed.
            ApplyMouseGlobalSetting();
            SelectGlobalKeyboard();
        }
        catch (Exception ex)
        {
            ZLog.Exception(ex); // 捕获并记录设备扫描过程中可能出现的异常
        }
        finally
        {
            IsScanEnd = true;
        }
    }

    /// <summary>
    /// 如果有已连接的鼠标，则默认使用全局设置
    /// </summary>
    private static void ApplyMouseGlobalSetting()
    {
        // Looks for any connected device that DictMgr classifies as a mouse. If one is found, the
        // global mouse setting is applied once, however many mice are connected.
        var isFindMouse = false;
        foreach (var (k, v) in EquipmentDic)
        {
            if (v.ConnectionState)
            {
                var deviceInfo = Singleton<DictMgr>.Instance.GetDeviceInfoItem(k);

                if (!deviceInfo.IsNull() && deviceInfo.EquipmentType == EquipmentType.Mouse)
                {
                    isFindMouse = true;
                    break;
                }
            }
        }
        if (isFindMouse)
        {
            GlobalOper.ApplyMouseGlobalSetting();
        }
    }

    // 定义ConnectionChecked方法，用于检查指定设备的连接状态
    private static JsonResult ConnectionChecked(RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums.DeviceType deviceType)
    {
        // Runs once per device type from ScanDevice's tasks, so each key is added or removed by
        // one task. After a successful check, a new device has its profile loaded before it enters
        // EquipmentDic, and only then gets OnConnect. A device that is already present is left
        // alone, so a rescan does not reload its profile. A failed check removes the device and
        // calls OnDisconnect only if it was present. Exceptions become a JsonResult, which
        // ScanDevice discards.
        try
        {
            // 通过设备类型获取相应的设备驱动实例
            IProfile? equipment = GetEquipment(deviceType);
            if (equipment == null)
            {
                return JsonResult.Succ(false); // 如果 equipment 为 null，直接返回 false
            }
            // 如果设备已连接
            if (equipment.ConnectionCkecked())
            {
                // 如果字典中还没有该设备，则执行与设备连接相关的操作
                if (!EquipmentDic.ContainsKey(deviceType))
                {
                    equipment.LoadProfile(); // 加载设备配置文件
                    EquipmentDic.TryAdd(deviceType, equipment); // 将设备添加到字典中
                    equipment.OnConnect(); // 调用设备的 OnConnect 处理逻辑
                }
                return JsonResult.Succ(true); // 返回成功
            }
            else
            {
                // 如果设备没有成功连接
                if (EquipmentDic.TryRemove(deviceType, out IDevice oldDev) && oldDev != null)
                {
                    oldDev.OnDisconnect(); // 调用设备的 OnDisconnect 处理逻辑
                }
                return JsonResult.Succ(false);
            }
        }
        catch (Exception ex)
        {
            return JsonResult.Exception(ex);
        }
    }

    /// <summary>
    /// 主动重新扫描
    /// </summary>
    /// <returns></returns>
    public static JsonResult Rescan()
    {
        // Full synchronous rescan, followed by the list of connected devices.
        ScanDevice();
        return GetConnectionDevice();
    }

    /// <summary>
    /// 处理usb设备热插拔动作
    /// </summary>
    public static JsonResult UsbDeviceChange()
    {
        // Runs the scan with ScanDeviceType.USB and then returns the connected devices, in the
        // same way as Rescan.
        ScanDevice(ScanDeviceType.USB);
        return GetConnectionDevice();
    }

    /// <summary>
    /// 处理非USB设备变动
    /// </summary>
    /// <returns></returns>
    public static JsonResult OtherDeviceChange()
    {
        // Same sequence as Rescan, started with ScanDeviceType.Other.
        ScanDevice(ScanDeviceType.Other); // 扫描除 USB 设备外的其他设备
        return GetConnectionDevice(); // 获取连接的设备
    }

    /// <summary>
    /// 获取连接中的设备
    /// </summary>
    /// <returns></returns>
    public static JsonResult GetConnectionDevice()
    {
        try
        {
            // Builds the list from EquipmentDic and logs the count and the model names. An
            // exception while building the list is returned as an exception result.
            var deviceInfoList = GetConnectionDeviceList();
            var modelNameList = deviceInfoList.Select(x => x.ModelName).ToList(); ;
            ZLog.Debug($"==================> 已接入设备数 count={modelNameList.Count} \r\n{string.Join(", ", deviceInfoList.Select(x => x.ModelName))}" +
                $"\r\n==================> End"); // 输出已接入设备的详细信息
            ZLog.Debug($"\r\n");
            return JsonResult.Succ(deviceInfoList); // 返回设备列表
        }
        catch (Exception ex)
        {
            return JsonResult.Exception(ex);
        }
    }

    /// <summary>
    /// 获取连接列表
    /// </summary>
    /// <returns></returns>
    private static List<DeviceInfo> GetConnectionDeviceList()
    {
        // Lists only drivers that implement IProfile and report ConnectionState true. A device
        // that is still in EquipmentDic but reports disconnected is left out.
        var deviceInfoList = new List<DeviceInfo>();
        foreach (var (deviceType, v) in EquipmentDic)
        {
            IProfile deviceProfile = GetDeviceByType<IProfile>(deviceType);
            if (deviceProfile != null && deviceProfile.ConnectionState)
            {
                DeviceInfo deviceInfo = deviceProfile.GetDeviceInfo(deviceType);
                GetDeviceByType<IDevice>(deviceType);
                deviceInfoList.Add(deviceInfo);
            }
        }
        return deviceInfoList;
    }

    /// <summary>
    /// 刷新当前在线设备字符串列表
    /// </summary>
    private static void RefreshOnlineDeviceStr()
    {
        // 使用 LINQ 从设备字典中选取连接名称，保证不含有重复连接信息
        Global.DeviceConnectStrList = EquipmentDic.Values
            .Select(device => device.ConnectExtStr) // 选择设备的连接名称
            .Distinct() // 去除重复的连接名称
            .ToList(); // 转换成列表

        // The list takes ConnectExtStr from every entry in EquipmentDic without filtering by
        // ConnectionState, and Distinct removes repeats, so two devices sharing one value produce
        // one entry. The list is then sent to the core process if the API is available.
        CoreProcessMgr.Instance.API?.Sync_DeviceConnectStrList(Global.DeviceConnectStrList);
    }

    /// <summary>
    /// 拔插切换会导致的问题
    /// 如果当前有多个设备都匹配的话，会导致设备的uishow切换或者自定义快捷键失效
    /// 如2972和3125的拔插问题
    /// </summary>
    private static void SelectGlobalKeyboard()
    {
        // 先重置
        Global.GlobalKeyboardType = DeviceType.Unknown;

        // First pass: every keyboard in EquipmentDic that lacks firmware support is disabled,
        // whether it is connected or not. The global keyboard type was reset to Unknown just
        // before.
        foreach (var (k, v) in EquipmentDic)
        {
            var profile = GetDeviceByType<IProfile>(k);

            if (profile.IsNotNull())
            {
                var deviceInfo = profile.GetDeviceInfo(k);
                if (deviceInfo.EquipmentType == EquipmentType.Keyboard && deviceInfo.IsFirmwareSupported == false)
                {
                    if (deviceInfo != null)
                    {
                        // 先禁用非固件支持的键盘
                        deviceInfo.DeviceEnable = false;
                    }
                }
            }
        }

        // 遍历设备字典，找到在线且非固件支持的键盘设备
        foreach ((DeviceType deviceType, IDevice v) in EquipmentDic)
        {
            // Second pass: the first connected keyboard without firmware support becomes the
            // global keyboard and is enabled again. With two such keyboards plugged in, only the
            // one met first is enabled. ConcurrentDictionary has no fixed enumeration order, so
            // which one wins is not guaranteed. If none is connected, GlobalKeyboardType stays
            // Unknown.
            var profile = GetDeviceByType<IProfile>(deviceType);

            if (profile.IsNotNull() && profile.ConnectionState)
            {
                // 获取设备的信息
                var deviceInfo = profile.GetDeviceInfo(deviceType);

                // 如果设备是键盘且不支持固件
                if (deviceInfo.EquipmentType == EquipmentType.Keyboard && deviceInfo.IsFirmwareSupported == false)
                {
                    // 设置全局键盘类型
                    Global.GlobalKeyboardType = deviceType;
                    deviceInfo.DeviceEnable = true;
                    break; // 找到后立即退出循环
                }
            }
        }
    }
    #endregion
    #region Macro
    /// <summary>
    /// 获取宏列表
    /// </summary>
    /// <returns></returns>
    public static JsonResult Macro_GetList()
    {
        // Asks the driver of every DeviceType value, connected or not, for its macro key bindings
        // through IButton.GetDeviceMacroBind. Types without a driver or without IButton contribute
        // nothing.
        var deviceBindList = new List<DeviceKeyMacroBind>();
        foreach (DeviceType deviceType in Enum.GetValues<DeviceType>())
        {
            var equipment = GetEquipment(deviceType);
            if (equipment.IsNotNull())
            {
                var buttonOperInterface = equipment as IButton;
                if (buttonOperInterface.IsNotNull())
                {
                    var list = buttonOperInterface.GetDeviceMacroBind();
                    if (!list.IsNull())
                    {
                        deviceBindList.AddRange(list);
                    }
                }
            }
        }
        // Each macro's DeviceBind is cleared and refilled with the bindings whose MacroId equals
        // its ID. The stored list is therefore rebuilt from the devices on every call, and a macro
        // bound nowhere ends up with an empty list.
        foreach (var item in Global.MacroData.AllMacro.Values)
        {
            item.DeviceBind.Clear();
            item.DeviceBind.AddRange(deviceBindList.Where(x => string.Equals(item.ID, x.MacroId)));
        }

        // Error flags are refreshed before the data is returned.
        CheckMacroData(Global.MacroData);
        return JsonResult.Succ(Global.MacroData);
    }

    /// <summary>
    /// 检查宏
    /// </summary>
    /// <param name="macroData"></param>
    private static void CheckMacroData(MacroData macroData)
    {
        // 遍历 MacroData 中的所有宏项目
        foreach (var entry in macroData.AllMacro)
        {
            // 解构键值对
            var (key, macroInfo) = entry;

            // 遍历当前宏项目中的所有内容卡片
            foreach (var item in macroInfo.Content)
            {
                // 初始化错误状态为假
                item.ErrorState = false;

                // 检查是否为应用程序类型的宏卡
                if (item.MacroCardType == MacroCardType.App)
                {
                    // 如果应用程序路径不存在，设置错误状态为真
                    if (ApplicationMgr.Instance.IsApp(item.ExtAppInfo?.AppPath) == false)
                    {
                        item.ErrorState = true;
                        // An App card whose application is missing is flagged and skips the System
                        // check below. ErrorState is reset to false for every card on each call,
                        // so a fixed path clears the flag the next time.
                        continue;
                    }
                }

                // 检查是否为系统功能类型的宏卡
                if (item.MacroCardType == MacroCardType.System)
                {
                    // System cards are checked only for OpenApp, OpenFile and OpenFolder, each
                    // against ExtStr. For example, an OpenFolder card whose ExtStr names a
                    // directory that no longer exists gets ErrorState true. Other system functions
                    // keep the false value set at the top of the loop.
                    switch (item.SystemFunc)
                    {
                        case ButtonFunc.OpenApp:
                            if (!ApplicationMgr.Instance.IsApp(item.ExtStr))
                                item.ErrorState = true;
                            break;
                        case ButtonFunc.OpenFile:
                            if (!ApplicationMgr.Instance.IsFile(item.ExtStr))
                                item.ErrorState = true;
                            break;
                        case ButtonFunc.OpenFolder:
                            if (!Directory.Exists(item.ExtStr))
                                item.ErrorState = true;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 添加宏
    /// </summary>
    /// <param name="macroData"></param>
    /// <returns></returns>
    public static JsonResult Macro_Add(string macroData)
    {
        // Refuses to add once 150 macros exist. With 149 stored the add goes ahead and makes 150,
        // and the next call is rejected.
        if (Global.MacroData.AllMacro.Count() >= 150)
        {
            return JsonResult.Error("The number of macros exceeds the upper limit", ErrorCode.Hardware);
        }
        var macroInfo = macroData.JsonDeserialize<Macro>();
        if (macroInfo.IsNull())
        {
            return JsonResult.Error("Macro_UpdateData macroData is not valid", ErrorCode.Data);
        }
        // The id, creation time and state sent by the caller are replaced: a fresh UUID, the
        // current Unix time in seconds and Enable.
        macroInfo.ID = ComUtil.CreateUUID();
        macroInfo.CreateTime = DateTimeOffset.Now.ToUnixTimeSeconds();
        macroInfo.State = MacroState.Enable;

        // Hash is SHA-256 of the serialized Content. Macro_Import recomputes it the same way and
        // rejects a file whose content no longer matches.
        macroInfo.Hash = EncryptionUtil.Sha256(macroInfo.Content.JsonSerialize());

        Global.MacroData.AllMacro[macroInfo.ID] = macroInfo;
        // Hotkey bindings get the new id before they are registered with MacroMgr.
        macroInfo.HotKeyBind.ForEach(x =>
        {
            x.MacroId = macroInfo.ID;
        });
        Singleton<MacroMgr>.Instance.RegMacroHotKey(macroInfo.HotKeyBind);


        // Each device binding writes the macro onto its button in memory, loading a disconnected
        // device's profile first. The profiles are saved afterwards.
        foreach (var item in macroInfo.DeviceBind)
        {
            item.MacroId = macroInfo.ID;
            BindMacroToDeviceKey(item);
        }
        // Distinct removes repeated driver objects, so a driver returned more than once is saved
        // only once. Null drivers, for unsupported device types, are skipped.
        foreach (var item in macroInfo.DeviceBind.Select(x => GetEquipment(x.DeviceType)).Distinct().ToList())
        {
            if (!item.IsNull())
            {
                item.SaveProfile();
            }
        }


        GlobalOper.SaveMacro();
        return Macro_GetList();
    }

    /// <summary>
    /// 运行宏
    /// </summary>
    /// <param name="macroData"></param>
    /// <returns></returns>
    public static JsonResult Macro_Run(string macroData)
    {
        var macroInfo = macroData.JsonDeserialize<Macro>();
        if (macroInfo.IsNull())
        {
            return JsonResult.Error("Deserialization failed!");
        }
        // Blocks on the asynchronous run through .Result until the simulated macro finishes. The
        // macro is deserialized from the argument and does not have to be stored.
        return Singleton<MacroMgr>.Instance.SimulationRunMacro(macroInfo).Result;
    }

    /// <summary>
    /// 复制宏
    /// </summary>
    /// <param name="macroId"></param>
    /// <param name="copyName"></param>
    /// <returns></returns>
    public static JsonResult Macro_Copy(string macroId, string copyName)
    {
        var sourceMacroInfo = Global.MacroData.AllMacro.GetValueOrDefault(macroId);
        if (sourceMacroInfo.IsNull())
        {
            return JsonResult.Error("Macros do not exist!");
        }

        // The copy keeps the source content and Hash but drops its hotkey and device bindings. It
        // gets a new id, the new name and a creation time, and it is stored as a Draft, so no
        // hotkey is registered for it.
        var newMacroInfo = sourceMacroInfo.ToCloning();
        newMacroInfo.HotKeyBind.Clear();
        newMacroInfo.DeviceBind.Clear();
        newMacroInfo.ID = ComUtil.CreateUUID();
        newMacroInfo.Name = copyName;
        newMacroInfo.State = MacroState.Draft;
        newMacroInfo.CreateTime = DateTimeOffset.Now.ToUnixTimeSeconds();
        Global.MacroData.AllMacro[newMacroInfo.ID] = newMacroInfo;

        GlobalOper.SaveMacro();
        return Macro_GetList();
    }


    /// <summary>
    /// 重命名宏
    /// </summary>
    /// <param name="macroId"></param>
    /// <param name="newName"></param>
    /// <param name="desc"></param>
    /// <returns></returns>
    public static JsonResult Macro_Rename(string macroId, string newName, string desc)
    {
        var macroInfo = Global.MacroData.AllMacro.GetValueOrDefault(macroId);
        if (macroInfo.IsNull())
        {
            return JsonResult.Error("Macros do not exist!");
        }
        // Only the name and description change. Bindings, state and Hash stay as they are.
        macroInfo.Name = newName;
        macroInfo.Description = desc;

        GlobalOper.SaveMacro();
        return Macro_GetList();
    }

    /// <summary>
    /// 更新宏数据
    /// </summary>
    /// <param name="macroId"></param>
    /// <param name="macroData"></param>
    /// <returns></returns>
    public static JsonResult Macro_Update(string macroId, string macroData)
    {

        var macroInfo = Global.MacroData.AllMacro.GetValueOrDefault(macroId);
        if (macroInfo.IsNull())
        {
            return JsonResult.Error("Macros do not exist!");
        }

        var tempMacroInfo = macroData.JsonDeserialize<Macro>();
        if (tempMacroInfo.IsNull())
        {
            return JsonResult.Error("Macro_UpdateData macroData is not valid", ErrorCode.Data);
        }
        tempMacroInfo.ID = macroId;

        var profiles = new List<IProfile>();

        // Existing hotkeys are unregistered, and this macro's bindings are removed from every
        // device type, before the new data is applied. Each driver that had a binding is
        // remembered, so its profile is saved even if the new data no longer binds it.
        Singleton<MacroMgr>.Instance.RemoveMacroHotKey(macroInfo.HotKeyBind);
        foreach (DeviceType deviceType in Enum.GetValues<DeviceType>())
        {
            if (RemoveMacroBind(deviceType, macroId))
            {
                profiles.Add(GetEquipment(deviceType));
            }
        }

        // Only Content and HotKeyBind are taken from the new data; the name, description, state
        // and creation time stay as stored. HotKeyBind now refers to the same list as
        // tempMacroInfo.HotKeyBind, so the MacroId assignment below also updates the stored
        // macro's bindings.
        macroInfo.Content = tempMacroInfo.Content;
        macroInfo.HotKeyBind = tempMacroInfo.HotKeyBind;
        macroInfo.Hash = EncryptionUtil.Sha256(macroInfo.Content.JsonSerialize());
        tempMacroInfo.HotKeyBind.ForEach(x =>
        {
            x.MacroId = tempMacroInfo.ID;
        });

        // New hotkeys are registered only for an enabled macro. A disabled or draft macro keeps
        // its bindings stored but unregistered.
        if (macroInfo.State == MacroState.Enable)
        {
            Singleton<MacroMgr>.Instance.RegMacroHotKey(tempMacroInfo.HotKeyBind);
        }

        foreach (var item in tempMacroInfo.DeviceBind)
        {
            item.MacroId = tempMacroInfo.ID;
            BindMacroToDeviceKey(item);
        }

        // Profiles touched by the removal and by the new bindings are saved once each after
        // Distinct, and null drivers are skipped.
        profiles.AddRange(tempMacroInfo.DeviceBind.Select(x => GetEquipment(x.DeviceType)));
        profiles = profiles.Distinct().ToList();
        foreach (var profile in profiles)
        {
            if (!profile.IsNull())
            {
                profile.SaveProfile();
            }
        }

        GlobalOper.SaveMacro();
        return Macro_GetList();
    }

    /// <summary>
    /// 删除宏
    /// </summary>
    /// <param name="macroId"></param>
    /// <returns></returns>
    public static JsonResult Macro_Del(string macroId)
    {
        // An unknown id is not an error: the current list is returned unchanged.
        if (!Global.MacroData.AllMacro.TryGetValue(macroId, out var macroInfo))
        {
            return Macro_GetList();
        }
        // The macro leaves the dictionary before its hotkeys and device bindings are cleaned up.
        // Each device profile that lost a binding is saved once.
        Global.MacroData.AllMacro.Remove(macroId);

        var profiles = new List<IProfile>();
        Singleton<MacroMgr>.Instance.RemoveMacroHotKey(macroInfo.HotKeyBind);
        foreach (DeviceType deviceType in Enum.GetValues<DeviceType>())
        {
            if (RemoveMacroBind(deviceType, macroId))
            {
                profiles.Add(GetEquipment(deviceType));
            }
        }
        profiles = profiles.Distinct().ToList();
        foreach (var profile in profiles)
        {
            if (!profile.IsNull())
            {
                profile.SaveProfile();
            }
        }
        GlobalOper.SaveMacro();
        return Macro_GetList();
    }

    /// <summary>
    /// 导入宏
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static JsonResult Macro_Import(string filePath)
    {
        try
        {
            // Same 150-macro limit as Macro_Add, checked before the file is read.
            if (Global.MacroData.AllMacro.Count() >= 150)
            {
                return JsonResult.Error("The number of macros exceeds the upper limit", ErrorCode.Hardware);
            }
            if (!File.Exists(filePath))
            {
                return JsonResult.Error("MacroImport filePath=" + filePath + " is not exit");
            }
            var macroInfo = SerializeUtil.LoadTXTConfig<Macro>(filePath);
            if (macroInfo.IsNull())
            {
                return JsonResult.Error("Macro_Import macro content is not valid", ErrorCode.Data);
            }
            // The stored Hash must equal SHA-256 of the serialized Content. Any edit to the file's
            // content makes them differ, and the import is refused.
            if (!string.Equals(EncryptionUtil.Sha256(macroInfo.Content.JsonSerialize()), macroInfo.Hash))
            {
                return JsonResult.Error("The macro content has been damaged!", ErrorCode.MacroDataIsFile);
            }
            // The imported macro gets a new id and creation time and loses its hotkey and device
            // bindings, so importing the same file twice gives two separate macros. Its State is
            // kept as read from the file.
            macroInfo.ID = ComUtil.CreateUUID();
            macroInfo.CreateTime = DateTimeOffset.Now.ToUnixTimeSeconds();
            macroInfo.HotKeyBind.Clear();
            macroInfo.DeviceBind.Clear();
            Global.MacroData.AllMacro[macroInfo.ID] = macroInfo;

            GlobalOper.SaveMacro();
            return Macro_GetList();
        }
        catch (Exception ex)
        {
            return JsonResult.Exception(ex);
        }
    }

    /// <summary>
    /// 导出宏
    /// </summary>
    /// <param name="macroId"></param>
    /// <param name="exportPath"></param>
    /// <returns></returns>
    public static JsonResult Macro_Export(string macroId, string exportPath)
    {
        // The existence check is on the directory of WorkspacePath.MacroFilePath, not on the
        // export target.
        string macroFilePath = RenmeBex.KeyLink.Entity.Lib.Define.WorkspacePath.MacroFilePath;
        if (!Directory.Exists(Path.GetDirectoryName(macroFilePath)))
        {
            return JsonResult.Error("path=" + Path.GetDirectoryName(macroFilePath) + " not exit", ErrorCode.File);
        }
        try
        {
            if (!Global.MacroData.AllMacro.TryGetValue(macroId, out var macroInfo))
            {
                return JsonResult.Error("Macros do not exist!");
            }
            // Writes the macro, Hash included, to exportPath after ChangeExtension(".macro"). A
            // false return from SaveTXTConfig becomes an error result, and exceptions become
            // exception results.
            if (SerializeUtil.SaveTXTConfig(macroInfo, exportPath.ChangeExtension(".macro")))
            {
                return JsonResult.Succ();
            }
            return JsonResult.Error("Macro_Export save file error");
        }
        catch (Exception ex)
        {
            return JsonResult.Exception(ex);
        }
    }

    /// <summary>
    /// 禁用宏
    /// </summary>
    /// <param name="macroId"></param>
    /// <param name="enable"></param>
    /// <returns></returns>
    public static JsonResult Macro_Enable(string macroId, bool enable)
    {
        if (!Global.MacroData.AllMacro.TryGetValue(macroId, out var macroInfo))
        {
            return JsonResult.Error("Macros do not exist!");
        }
        // false sets NotEnable and unregisters the hotkeys; true sets Enable and registers them.
        // The change is saved and the list is returned.
        macroInfo.State = enable == true ? MacroState.Enable : MacroState.NotEnable;
        if (enable == false)
        {
            Singleton<MacroMgr>.Instance.RemoveMacroHotKey(macroInfo.HotKeyBind);
        }
        else
        {
            Singleton<MacroMgr>.Instance.RegMacroHotKey(macroInfo.HotKeyBind);
        }

        GlobalOper.SaveMacro();
        return Macro_GetList();
    }

    /// <summary>
    /// 获取宏支持的功能菜单
    /// </summary>
    /// <returns></returns>
    public static JsonResult Macro_GetFuncMenu()
    {
        // Serves the cached menu once it has items. A null or empty cache is rebuilt from the
        // supported functions on each call.
        if (s_macroCmdMenu != null && s_macroCmdMenu.Items.Count > 0)
        {
            return JsonResult.Succ(s_macroCmdMenu);
        }
        s_macroCmdMenu = GlobalOper.MakeMacroMenuData(MacroFuncMenuMgr.Instance.GetSupportFuncs());
        return JsonResult.Succ(s_macroCmdMenu);
    }



    #region Private
    /// <summary>
    /// Writes the macro onto the matching button in the base layer of the given profile, without
    /// calling SetButton and without saving; callers save the profile afterwards. A disconnected
    /// device's profile is loaded first so it can be edited. An unsupported device type, a driver
    /// without IButton or a missing button ends the call silently. Time and UIExtStr are copied
    /// from the binding.
    /// </summary>
    private static void BindMacroToDeviceKey(DeviceKeyMacroBind data)
    {
        var equipment = GetEquipment(data.DeviceType);
        if (equipment.IsNull())
        {
            return;
        }
        if (!equipment.ConnectionState)
        {
            equipment.LoadProfile();
        }
        var buttonOperInterface = equipment as IButton;
        if (buttonOperInterface.IsNull())
        {
            return;
        }
        var targetButton = buttonOperInterface.GetButtons(data.ProfileId, ButtonLayer.LayerBase).Where(x => x.ButtonType == data.ButtonType).FirstOrDefault();
        if (targetButton.IsNull())
        {
            return;
        }
        var newButton = targetButton.ToCloning();
        newButton.Clear();
        newButton.ButtonFunc = ButtonFunc.Macro;
        newButton.ButtonMenu = ButtonMenu.Macro;
        var extMacroInfo = new ExtMacroInfo();
        extMacroInfo.MacroId = data.MacroId;
        extMacroInfo.Time = data.Time;
        extMacroInfo.UIExtStr = data.UIExtStr;
        newButton.ExtMacroInfo = extMacroInfo;

        targetButton.SetValue(newButton);
    }
    /// <summary>
    /// Returns true only when the driver exists, implements IButton and its RemoveMacroBind returns
    /// true. Callers use this to decide which profiles to save. A disconnected device's profile is
    /// loaded first.
    /// </summary>
    private static bool RemoveMacroBind(DeviceType deviceType, string macroId)
    {
        var equipment = GetEquipment(deviceType);
        if (equipment.IsNull())
        {
            return false;
        }
        if (!equipment.ConnectionState)
        {
            equipment.LoadProfile();
        }
        var buttonOperInterface = equipment as IButton;

        if (buttonOperInterface.IsNull())
        {
            return false;
        }

        return buttonOperInterface.RemoveMacroBind(macroId);
    }
    #endregion

    #endregion

    #region Mouse
    private static IMouse DeviceMouse(int device)
    {
        // Returns the driver only if it is in EquipmentDic and implements IMouse; otherwise it
        // returns null.
        return GetDeviceByType<IMouse>(device.Parse<DeviceType>());
    }
    /// <summary>
    /// 切换DPI
    /// </summary>
    /// <param name="device"></param>
    /// <param name="dpiIndex">0~4</param>
    /// <returns></returns>
    public static JsonResult Mouse_ChangeDPI(int device, string profileId, int dpiIndex)
    {
        // The Mouse_ calls forward to the driver. When the device is missing, the ?. operator
        // makes them return null instead of an error result.
        return DeviceMouse(device)?.ChangeDPI(profileId, dpiIndex);
    }

    /// <summary>
    /// 鼠标设备的操作菜单
    /// </summary>
    public static JsonResult Mouse_GetMouseMenu(int device)
    {
        return DeviceMouse(device)?.GetMouseMenu();
    }

    /// <summary>
    /// 切换某个DPI档的DPI数值
    /// </summary>
    /// <param name="device"></param>
    /// <param name="dpiLevel"></param>
    /// <param name="dpiIndex"></param>
    /// <param name="dpiValue"></param>
    /// <returns></returns>
    public static JsonResult Mouse_ChangeDPIValue(int device, string profileId, int dpiLevel, int dpiIndex, int dpiValue)
    {
        return DeviceMouse(device)?.ChangeDPIValue(profileId, dpiLevel, dpiIndex, dpiValue);
    }

    /// <summary>
    /// 切换DPI档位数
    /// </summary>
    /// <param name="device"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static JsonResult Mouse_ChangeDPILevel(int device, string profileId, int level)
    {
        return DeviceMouse(device)?.ChangeDPILevel(profileId, level);
    }

    /// <summary>
    /// 切换为智动DPI
    /// </summary>
    /// <param name="device"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static JsonResult Mouse_ChangeSmartDPI(int device, string profileId, int value)
    {
        return DeviceMouse(device)?.ChangeSmartDPI(profileId, value);
    }

    /// <summary>
    /// 切换分辨率
    /// </summary>
    /// <param name="device"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static JsonResult Mouse_ChangeLod(int device, string profileId, string value)
    {
        return DeviceMouse(device)?.ChangeLod(profileId, value);
    }

    /// <summary>
    /// 指定智动DPI绑定到设备某个按键，并且参与设备的切换DPI过程
    /// 暂不支持，本次最少有一个按键不会绑定成智动DPI，备用
    /// </summary>
    /// <param name="device"></param>
    /// <param name="profileId"></param>
    /// <param name="buttonId"></param>
    /// <param name="layer"></param>
    public static JsonResult Mouse_BindSmartDPIToButton(int device, string profileId, int buttonId, int layer)
    {
        return DeviceMouse(device)?.GetDeviceData("");
    }

    /// <summary>
    /// 获取当前鼠标设备的一些参数
    /// </summary>
    public static JsonResult Mouse_GetMouseParam(int device)
    {
        return DeviceMouse(device)?.GetMouseParam();
    }
    /// <summary>
    /// 修改鼠标双击速度
    /// </summary>
    public static JsonResult Mouse_ChangeDoubleClickSpeed(int device, string profileId, int speed)
    {
        return DeviceMouse(device)?.ChangeDoubleClickSpeed(profileId, speed);
    }

    /// <summary>
    /// 修改鼠标滚轮滚动速度
    /// </summary>
    public static JsonResult Mouse_ChangeScrollSpeed(int device, string profileId, int speed)
    {
        return DeviceMouse(device)?.ChangeScrollSpeed(profileId, speed);
    }

    /// <summary>
    /// 重置设备的驱动配置
    /// </summary>
    public static JsonResult Mouse_ResetParam(int device, string profileId)
    {
        return DeviceMouse(device)?.ResetParam(profileId);
    }

    /// <summary>
    /// 修改报告率
    /// </summary>
    public static JsonResult Mouse_ChangeRepotRate(int device, string profileId, int value)
    {
        return DeviceMouse(device)?.ChangeRepotRate(profileId, value);
    }
    #endregion

    #region Profile
    /// <summary>
    /// 获取驱动
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    private static IProfile? DeviceProfile(int device)
    {
        // Same lookup as DeviceButton, requiring IProfile. It returns null when the device is not
        // in EquipmentDic.
        return GetDeviceByType<IProfile>(device.Parse<DeviceType>());
    }
    /// <summary>
    /// 获取设备配置文件信息
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public static JsonResult GetDeviceData(int device)
    {
        // Like the Mouse_ calls, this returns null rather than an error result for a device that
        // is not found.
        return DeviceProfile(device)?.GetDeviceProfile();
    }

    /// <summary>
    /// 重置设备配置文件信息
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public static JsonResult Profile_Reset(int device)
    {
        return DeviceProfile(device)?.Reset(true);
    }

    /// <summary>
    /// 添加新的配置文件
    /// </summary>
    /// <param name="device"></param>
    /// <param name="dataStr"></param>
    /// <returns></returns>
    public static JsonResult Profile_Add(int device, string dataStr)
    {
        if (dataStr.IsNullOrEmpty())
        {
            return JsonResult.Error("It cannot be an empty string");
        }
        // dataStr must be a JSON array of application paths. An empty string or JSON that does not
        // deserialize to a list is rejected before the device is looked up.
        var list = dataStr.JsonDeserialize<List<string>>();
        if (list.IsNull())
        {
            return JsonResult.Error("Serialization failed!");
        }
        var profile = DeviceProfile(device);
        if (profile.IsNull())
        {
            return JsonResult.Error("The device does not exist.");
        }
        // Each path is checked with IsApp, resolved to a name, exe path and icon, and added as a
        // profile. Processing stops at the first invalid path or failed add, and the profiles
        // added before it remain. For example, a valid path followed by a missing one adds one
        // profile and returns 'The file does not exist.'.
        foreach (var item in list)
        {
            if (!ApplicationMgr.Instance.IsApp(item))
            {
                return JsonResult.Error("The file does not exist.");
            }

            var applicationInfo = ApplicationMgr.Instance.CheckAndGetApplication(item);

            var result = profile.AddProfile(applicationInfo.Name, applicationInfo.ExePath, applicationInfo.IconPath);

            if (!result.IsSucc)
            {
                return result;
            }
        }

        return profile.GetDeviceProfile();
    }

    /// <summary>
    /// 移除某个配置文件
    /// </summary>
    /// <param name="device"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static JsonResult Profile_Remove(int device, string id)
    {
        // The profile id "Default" is refused before any device lookup. Any other id is forwarded
        // to the driver, and the result is null if the device is missing.
        if (string.Equals(id, "Default"))
        {
            return JsonResult.Error("The default profile cannot be deleted!");
        }
        return DeviceProfile(device)?.RemoveProfile(id);
    }
    #region SwitchProfile

    /// <summary>
    /// 切换设备Profile
    /// </summary>
    /// <param name="curProcessPathObj"></param>
    public static void SwitchProfile(object curProcessPathObj)
    {
        // A null argument is ignored. Otherwise its ToString value is passed to SwitchProfile on
        // every connected driver that implements IProfile.
        if (curProcessPathObj.IsNull())
        {
            return;
        }
        string curProcess = curProcessPathObj.ToString();

        // 遍历设备字典，根据设备类型切换设备的 Profile
        foreach (var item in EquipmentDic)
        {
            DeviceType device = item.Key;

            // 使用 GetDeviceByType 方法获取指定类型的设备实例
            var deviceInstance = GetDeviceByType<IProfile>(device);

            // 如果设备实例不为空且设备已连接，则切换 Profile
            if (deviceInstance != null && deviceInstance.ConnectionState)
            {
                deviceInstance.SwitchProfile(curProcess);
            }
        }
    }

    /// <summary>
    /// 热切换Profile入口，检测当前进程
    /// </summary>
    /// <param name="str"></param>
    public static void CheckTopApp(string str)
    {
        ApplicationMgr.Instance.CheckTopApp(str);
    }
    #endregion
    #endregion
    #region GlobalSetting

    /// <summary>
    /// 设置滚轮滚动
    /// </summary>
    /// <param name="bOnePage"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    public static JsonResult System_SetMouseWheelScrollLine(bool bOnePage, int speed)
    {
        // Each System_ setter updates Global.GlobalSetting, applies the value through
        // SystemSetOper, saves the settings and returns the whole settings object. Unlike the
        // CrossGlide setters, nothing is sent to the core process.
        Global.GlobalSetting.MouseSystemSetting.OnePage = bOnePage;
        Global.GlobalSetting.MouseSystemSetting.ScrollSpeed = speed;

        SystemSetOper.Instance.SetMouseWheelScrollLine(bOnePage, speed);

        GlobalOper.SaveGlobalSetting();
        return JsonResult.Succ(Global.GlobalSetting);
    }
    /// <summary>
    /// 设置鼠标指针速度
    /// </summary>
    /// <param name="speed"></param>
    public static JsonResult System_SetMouseMoveSpeed(int speed)
    {
        Global.GlobalSetting.MouseSystemSetting.MoveSpeed = speed;

        SystemSetOper.Instance.SetMouseMoveSpeed(speed);

        GlobalOper.SaveGlobalSetting();
        return JsonResult.Succ(Global.GlobalSetting);
    }

    /// <summary>
    /// 设置左右键互换
    /// </summary>
    /// <param name="swap"></param>
    public static JsonResult System_SetSwapMouseButton(bool swap)
    {
        Global.GlobalSetting.MouseSystemSetting.SwapMouseButton = swap;

        SystemSetOper.Instance.SetSwapMouseButton(swap);

        GlobalOper.SaveGlobalSetting();
        return JsonResult.Succ(Global.GlobalSetting);
    }

    /// <summary>
    /// 获取设置
    /// </summary>
    /// <returns></returns>
    public static JsonResult GetGlobalSetting()
    {
        return JsonResult.Succ(Global.GlobalSetting);
    }
    #endregion

    /// <summary>
    /// 添加应用程序信息，兼容Save
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static JsonResult AddApplicationInfo(string path)
    {
        // Returns Global.ApplicationInfoList as success whatever AddApplication did with the path.
        ApplicationMgr.Instance.AddApplication(path);

        return JsonResult.Succ(Global.ApplicationInfoList);
    }

    /// <summary>
    /// 取应用程序信息
    /// </summary>
    /// <returns></returns>
    public static JsonResult GetApplicationInfoList()
    {
        // A null or empty list is returned as a new empty list, so the caller never receives a
        // null payload.
        if (Global.ApplicationInfoList.IsNull() || Global.ApplicationInfoList.Count < 1)
        {
            return JsonResult.Succ(new List<ApplicationInfo>());
        }
        return JsonResult.Succ(Global.ApplicationInfoList);
    }


    /// <summary>
    /// 设置辅助键监听开关
    /// </summary>
    /// <param name="isOn"></param>
    public static JsonResult ModifierKeyListenerEnable(bool isOn)
    {
        // Only the flag is set and logged; nothing is started or stopped here.
        Global.UIModifierKeyListenerState = isOn;
        ZLog.Info($"ModifierKeyListenerEnable {Global.UIModifierKeyListenerState}");
        return JsonResult.Succ(true);
    }
    /// <summary>
    /// Cache for Macro_GetFuncMenu, null until the first call builds it.
    /// </summary>
    private static MacroFunMenu s_macroCmdMenu = null;
}
