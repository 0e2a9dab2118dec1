/*
 * Builds the menu trees for the button, macro and gesture function pickers from the product's
 * supported-function lists, and loads, saves and applies the global setting and macro data held in
 * Global. The load methods record the file paths that the save methods later write to, so
 * LoadGlobalSetting and LoadMacro must run before SaveGlobalSetting and SaveMacro. Gesture menus
 * reuse the button menu and keep only the keys the device defines. InitModifierKeyListener hooks
 * keyboard events and, while Global.UIModifierKeyListenerState is set, forwards modifier key
 * changes to the UI as notification events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Base.Lib.Gesture;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.KeyLink.Base.Lib.System;
using RenmeBex.KeyLink.Entity.Lib;
using RenmeBex.KeyLink.Entity.Lib.Define;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Gesture;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;
using RenmeBex.KeyLink.Entity.Lib.Notification;
using RenmeBex.KeyLink.Entity.Lib.Profile.Global;
using RenmeBex.Log.Lib;
using EVT_Com = RenmeBex.KeyLink.Entity.Lib.EVT_Def.EVT_Com;

namespace RenmeBex.KeyLink.Base.Lib;

public class GlobalOper
{
    /// <summary>
    /// Set only by LoadGlobalSetting and read by SaveGlobalSetting.
    /// </summary>
    private static string _globalSettingFilePath;

    /// <summary>
    /// Set only by LoadMacro and read by SaveMacro.
    /// </summary>
    private static string _macroFilePath;

    /// <summary>
    /// Builds one list for each button type in recommendButtonFuncs, keyed by the type's name. Each
    /// list starts with a Recommend group of that type's recommended functions. It then has one
    /// group for each distinct ButtonMenu among the supported functions, in first-seen order,
    /// holding the functions that are not already recommended. Example: A and B under M1, C under
    /// M2, with [C] recommended, gives Recommend[C] and M1[A,B]; M2 is dropped because it would be
    /// empty. A null argument returns an empty menu.
    /// </summary>
    public static ButtonFunMenu MakeButtonMenuData(List<SupportButtonFunc> supportButtonFuncs,
        Dictionary<ButtonType, List<SupportButtonFunc>> recommendButtonFuncs)
    {
        ButtonFunMenu buttonFunMenu = new();

        if (supportButtonFuncs == null || recommendButtonFuncs == null)
            return buttonFunMenu;

        foreach (var (buttonType, commonFunc) in recommendButtonFuncs)
        {
            List<EnumItem> buttonEnums = [];
            // The list is stored before it is filled, so the groups added below reach the menu
            // through this same reference.
            buttonFunMenu.Items[buttonType.ToString()] = buttonEnums;

            //常用组
            ButtonMenuItem commonMenu = new(ButtonMenu.Recommend.GetItem());
            commonMenu.AddChildMenu(commonFunc);
            buttonEnums.Add(commonMenu);

            foreach (var currentMenuEnum in supportButtonFuncs.Select(x => x.ButtonMenu).Distinct().Select(y => y.GetItem())
                         .ToList())
            {
                ButtonMenuItem parentItem = new(currentMenuEnum);
                // Converts the item's Value back into a ButtonMenu so it can be compared with each
                // function's ButtonMenu below.
                var currentMenu = currentMenuEnum.Value.Parse<ButtonMenu>();

                List<SupportButtonFunc> currentButtonFunc = [];

                foreach (var supportButtonFunc in supportButtonFuncs)
                {
                    // A function already listed in the Recommend group is left out of its ordinary
                    // group, so it is not shown twice for this button type.
                    if (supportButtonFunc.ButtonMenu == currentMenu &&
                        commonFunc.Any(x => x.ButtonFunc == supportButtonFunc.ButtonFunc) == false)
                    {
                        currentButtonFunc.Add(supportButtonFunc);
                    }
                }

                // Groups that end up empty are not added to the menu.
                if (currentButtonFunc.Count > 0)
                {
                    parentItem.AddChildMenu(currentButtonFunc);
                    buttonEnums.Add(parentItem);
                }
            }
        }

        return buttonFunMenu;
    }

    /// <summary>
    /// Groups the supported macro functions by MacroFunMenuType into one menu item per type, in
    /// first-seen order, each holding every function of that type. Unlike the button menu there is
    /// no recommended group. Null input gives an empty menu.
    /// </summary>
    public static MacroFunMenu MakeMacroMenuData(List<SupportMacroFunc> supportMacroFuncs)
    {
        MacroFunMenu macroFunMenu = new();

        if (supportMacroFuncs == null)
            return macroFunMenu;

        foreach (var menu in supportMacroFuncs.Select(x => x.MacroFunMenuType).Distinct())
        {
            var commonFunc = supportMacroFuncs.Where(x => x.MacroFunMenuType == menu).ToList();

            ButtonMenuItem commonMenu = new(menu.GetItem());
            commonMenu.AddChildMenu(commonFunc);
            macroFunMenu.Items.Add(commonMenu);
        }

        return macroFunMenu;
    }

    /// <summary>
    /// 创建手势菜单数据
    ///{手势物理键:{默认手势设置}}
    /// </summary>
    /// <param name="supportButtonFuncs">产品支持的功能列表</param>
    /// <param name="recommendButtonFuncs">常规特别推荐功能</param>
    /// <param name="buttonInfoList">物理键定义</param>
    /// <returns></returns>
    public static GestureMenu MakeGestureMenuData(List<SupportButtonFunc> supportButtonFuncs,
        Dictionary<ButtonType, List<SupportButtonFunc>> recommendButtonFuncs, List<ButtonInfo> buttonInfoList)
    {
        GestureMenu gestureMenu = new();
        // Set before the null check, so even an early return carries the default gesture.
        gestureMenu.DefaultGesture = GestureOper.GetDefault();

        if (supportButtonFuncs == null)
            return gestureMenu;

        // If recommendButtonFuncs is null, this comes back empty and FuncMenu stays empty.
        var buttonFunMenu = MakeButtonMenuData(supportButtonFuncs, recommendButtonFuncs);

        foreach (var (buttonTypeStr, buttonEnums) in buttonFunMenu.Items)
        {
            var buttonType = buttonTypeStr.Parse<ButtonType>();

            // Skips button types with no entry in buttonInfoList, so the gesture menu covers only
            // the defined physical keys.
            if (buttonInfoList.FirstOrDefault(x => x.ButtonType == buttonType).IsNull())
                continue;

            gestureMenu.FuncMenu[buttonTypeStr] = buttonEnums;
        }

        return gestureMenu;
    }

    /// <summary>
    /// 保存全局配置
    /// </summary>
    public static void SaveGlobalSetting()
    {
        try
        {
            // Errors are only logged, so the caller gets no signal when the file was not written.
            var json = Global.GlobalSetting.JsonSerialize();
            SerializeUtil.SaveTxtData(json, _globalSettingFilePath);
        }
        catch (Exception e)
        {
            ZLog.Error(e);
        }
    }

    /// <summary>
    /// 载入全局配置
    /// </summary>
    public static void LoadGlobalSetting()
    {
        // Recorded here so that later SaveGlobalSetting calls write to the same file.
        _globalSettingFilePath = WorkspacePath.GlobalSettingPath;

        try
        {
            Global.GlobalSetting = SerializeUtil.LoadTXTConfig<GlobalSetting>(_globalSettingFilePath);

            // When loading yields null, the defaults are seeded from the OS mouse settings; a
            // loaded setting keeps its stored values.
            var isInit = Global.GlobalSetting.IsNull();
            if (isInit)
            {
                //创建默认配置
                Global.GlobalSetting = new GlobalSetting();
            }

            InitGlobalSetting(isInit);
        }
        catch (Exception e)
        {
            ZLog.Error(e);
            //创建默认配置
            Global.GlobalSetting = new GlobalSetting();

            // A load failure is handled like a first run, with defaults seeded from the OS. On
            // both paths the setting is then written back, so the file also holds the derived
            // limits.
            InitGlobalSetting(true);
        }

        //储存以更新数据
        SerializeUtil.SaveTXTConfig(Global.GlobalSetting, _globalSettingFilePath);
    }

    /// <summary>
    /// 初始化全局配置
    /// </summary>
    /// <param name="isReadSystemData"></param>
    private static void InitGlobalSetting(bool isReadSystemData)
    {
        // When true, fills the mouse settings from the current OS values (wheel one-page mode,
        // scroll lines, pointer speed, button swap).
        if (isReadSystemData)
        {
            Global.GlobalSetting.MouseSystemSetting.OnePage = SystemSetOper.Instance.GetOSMouseWheelScrollOnePage();
            Global.GlobalSetting.MouseSystemSetting.ScrollSpeed = SystemSetOper.Instance.GetOSMouseWheelScrollLine();
            Global.GlobalSetting.MouseSystemSetting.MoveSpeed = SystemSetOper.Instance.GetMouseMoveSpeed();
            Global.GlobalSetting.MouseSystemSetting.SwapMouseButton = SystemSetOper.Instance.GetSwapMouseButton();
        }


        //衍生配置
        Global.GlobalSetting.MouseSystemSetting.MaxScrollSpeed = 100;
        // The limits are set on every call and replace any stored values: scroll speed runs from 1
        // to 100 and move speed from 1 to 20, both in steps of 1.
        Global.GlobalSetting.MouseSystemSetting.MinScrollSpeed = 1;
        Global.GlobalSetting.MouseSystemSetting.ScrollSpeedStep = 1;

        Global.GlobalSetting.MouseSystemSetting.MaxMoveSpeed = 20;
        Global.GlobalSetting.MouseSystemSetting.MinMoveSpeed = 1;
        Global.GlobalSetting.MouseSystemSetting.MoveSpeedStep = 1;
    }

    /// <summary>
    /// 应用系统鼠标设置配置
    /// </summary>
    public static void ApplyMouseGlobalSetting()
    {
        try
        {
            // Pushes the in-memory values to the OS, so GlobalSetting must already be loaded;
            // errors are logged, not rethrown.
            SystemSetOper.Instance.SetMouseWheelScrollLine(Global.GlobalSetting.MouseSystemSetting.OnePage,
                Global.GlobalSetting.MouseSystemSetting.ScrollSpeed);
            SystemSetOper.Instance.SetMouseMoveSpeed(Global.GlobalSetting.MouseSystemSetting.MoveSpeed);
            SystemSetOper.Instance.SetSwapMouseButton(Global.GlobalSetting.MouseSystemSetting.SwapMouseButton);
        }
        catch (Exception e)
        {
            ZLog.Exception(e);
        }
    }

    /// <summary>
    /// 保存宏数据
    /// </summary>
    public static void SaveMacro()
    {
        try
        {
            var json = Global.MacroData.JsonSerialize();
            SerializeUtil.SaveTxtData(json, _macroFilePath);
        }
        catch (Exception e)
        {
            ZLog.Error(e);
        }
    }

    /// <summary>
    /// 载入宏数据
    /// </summary>
    public static void LoadMacro()
    {
        _macroFilePath = WorkspacePath.MacroFilePath;

        try
        {
            Global.MacroData = SerializeUtil.LoadTXTConfig<MacroData>(_macroFilePath);

            var isInit = Global.MacroData.IsNull();
            // When loading yields null, the default macro data is written to disk at once. After
            // an exception only the in-memory default is created and no file is written.
            if (isInit)
            {
                //创建默认配置
                Global.MacroData = new MacroData();
                var json = Global.MacroData.JsonSerialize();
                SerializeUtil.SaveTxtData(json, _macroFilePath);
            }
        }
        catch (Exception e)
        {
            ZLog.Error(e);
            //创建默认配置
            Global.MacroData = new MacroData();
        }
    }

    //UI 修饰键映射监听
    public static void InitModifierKeyListener()
    {
        // Forwarding is switched on and off through Global.UIModifierKeyListenerState, which the
        // handler checks on each key event.
        DeviceHook.Instance.RegKeyboardClickHandler((hid, buttonType, isDown) =>
        {
            //没挂载
            if (!Global.UIModifierKeyListenerState)
                return false;

            //非修饰键不处理
            if (!ModifierKeyList.Contains(buttonType))
                return false;

            //使用跨平台的右侧映射值
            switch (buttonType)
            {
                // For example, a RightLeftCtrl press is sent as "RControlKey" with IsDown true;
                // left keys such as LControlKey or LWin pass through unchanged.
                case ButtonType.RightLeftCtrl: buttonType = ButtonType.RControlKey; break;
                case ButtonType.RightLeftAlt: buttonType = ButtonType.RAlt; break;
                case ButtonType.RightLeftCmd: buttonType = ButtonType.RCommand; break;
                case ButtonType.RightLeftDmsMaster: buttonType = ButtonType.RightDMSMaster; break;
            }
   
            // The payload names the ModifierKeyListener function and carries DeviceType.Unknown,
            // with Data as an anonymous object holding the button name as a string and the press
            // state.
            var argv = new JsonResult
            {
                FunctionName = Notification_Func.ModifierKeyListener.ToString(),
                Tag = new NotificationDataBase
                {
                    DeviceType = DeviceType.Unknown,
                    Data = new { ButtonType = buttonType.ToString(), IsDown = isDown }
                }
            };

            EventSystem.SendEvent(EVT_Com.Notification, argv);

            // Returns true only after posting the notification; both filtered cases above return
            // false.
            return true;
        }, 999);
    }

    /// <summary>
    /// 需要进行存储的修饰键
    /// </summary>
    private static readonly HashSet<ButtonType> ModifierKeyList = new()
    {
        ButtonType.LControlKey, ButtonType.LAlt,
        ButtonType.LeftDMSMaster, ButtonType.LWin,
        ButtonType.RightLeftCmd, ButtonType.RightLeftDmsMaster,

        ButtonType.RControlKey, ButtonType.RAlt,
        ButtonType.RightLeftCtrl, ButtonType.RightLeftAlt,
        ButtonType.RightLeftCmd, ButtonType.RightLeftDmsMaster
    };
}
