using RenmeBex.Com.Lib;
using RenmeBex.Framework.Core.Lib;
using System.Xml.Serialization;
namespace Bridge.Lib;


/// <summary>
/// Static pass-through over SystemOper. Each method forwards its arguments unchanged and returns
/// the core JsonResult as is. No range, null or empty checks happen here, and no state is kept
/// between calls.
/// </summary>
public static class Bridge
{
	#region 系统
	public static JsonResult Start()
	{
		return SystemOper.Start();
	}
	public static JsonResult Quit()
	{
		return SystemOper.Quit();
	}
	public static JsonResult Button_GetFuncMenu(int device)
	{
		return SystemOper.Button_GetFuncMenu(device);
	}
	public static JsonResult Button_RestButtons(int device, string profileId, int layer)
	{
		return SystemOper.Button_RestButtons(device, profileId, layer);
	}

	public static JsonResult Button_SetGestureFunc(int device, string profileId, int layer, int buttonId, int gestureMenu)
	{
		return SystemOper.Button_SetGestureFunc(device, profileId, layer, buttonId, gestureMenu);
	}
	public static JsonResult Button_SetFunc(int device, string profileId, int layer, int buttonId, int newMenu, int newFun, string value)
	{
		return SystemOper.Button_SetFunc(device, profileId, layer, buttonId, newMenu, newFun, value);
	}
	public static JsonResult Button_SetKeyboard(int device, string profileId, int layer, int buttonId, int keyCode, bool ctrl, bool shift, bool alt, bool win)
	{
		return SystemOper.Button_SetKeyboard(device, profileId, layer, buttonId, keyCode, ctrl, shift, alt, win);
	}
	public static JsonResult Button_SetMacro(int device, string profileId, int layer, int buttonId, string macroId)
	{
		return SystemOper.Button_SetMacro(device, profileId, layer, buttonId, macroId);
	}

	/// <summary>
	/// The core method is Button_SetAdvancedClick; this entry name drops the Set. Unlike
	/// Button_SetKeyboard, it takes newFun rather than a key code.
	/// </summary>
	public static JsonResult Button_AdvancedClick(int device, string profileId, int layer, int buttonId, int newFun, bool ctrl, bool shift, bool alt, bool win)
	{
		return SystemOper.Button_SetAdvancedClick(device, profileId, layer, buttonId, newFun, ctrl, shift, alt, win);
	}
	public static JsonResult Gesture_SetFunc(int device, string profileId, int layer, int buttonId, int gesture, int newMenu, int newFun, string value)
	{
		return SystemOper.Gesture_SetFunc(device, profileId, layer, buttonId, gesture, newMenu, newFun, value);
	}
	public static JsonResult Gesture_SetKeyboard(int device, string profileId, int layer, int buttonId, int gesture, int keyCode, bool ctrl, bool shift, bool alt, bool win)
	{
		return SystemOper.Gesture_SetKeyboard(device, profileId, layer, buttonId, gesture, keyCode, ctrl, shift, alt, win);
	}
	/// <summary>
	/// Forwards to Gesture_SetAdvancedClick, the gesture counterpart of Button_AdvancedClick, with
	/// gesture inserted after buttonId.
	/// </summary>
	public static JsonResult Gesture_AdvancedClick(int device, string profileId, int layer, int buttonId, int gesture, int newFun, bool ctrl, bool shift, bool alt, bool win)
	{
		return SystemOper.Gesture_SetAdvancedClick(device, profileId, layer, buttonId, gesture, newFun, ctrl, shift, alt, win);
	}
	public static JsonResult Gesture_GetMenu(int device, string profileId, int layer)
	{
		return SystemOper.Gesture_GetMenu(device, profileId, layer);
	}

	/// <summary>
	/// No device or profile is passed, so this check cannot be scoped to either.
	/// </summary>
	public static JsonResult GetHotKeyState(int keyCode, bool ctrl, bool shift, bool alt, bool win)
	{
		return SystemOper.GetHotKeyState(keyCode, ctrl, shift, alt, win);
	}

	public static JsonResult CrossGlide_GetSelfDeviceInfo()
	{
		return SystemOper.CrossGlide_GetSelfDeviceInfo();
	}
	public static JsonResult CrossGlide_GetConfig()
	{
		return SystemOper.CrossGlide_GetConfig();
	}
	public static JsonResult CrossGlide_StartFindDevice()
	{
		return SystemOper.CrossGlide_StartFindDevice();
	}
	public static JsonResult CrossGlide_Reset()
	{
		return SystemOper.CrossGlide_Reset();
	}

	public static JsonResult CrossGlide_RequestConnection(string id)
	{
		return SystemOper.CrossGlide_RequestConnection(id);
	}
	public static JsonResult CrossGlide_ChangeConnectionDirection(string id, string ip, int direction, int index)
	{
		return SystemOper.CrossGlide_ChangeConnectionDirection(id, ip, direction, index);
	}
	public static JsonResult CrossGlide_DeleteConnection(string id, string ip)
	{
		return SystemOper.CrossGlide_DeleteConnection(id, ip);
	}
	public static JsonResult CrossGlide_ChangeConnectionState(string id, string ip, bool isActive)
	{
		return SystemOper.CrossGlide_ChangeConnectionState(id, ip, isActive);
	}


	public static JsonResult CrossGlide_AgreeConnect(string id, string ip)
	{
		return SystemOper.CrossGlide_AgreeConnect(id, ip);
	}

	/// <summary>
	/// Refusing and cancelling identify the peer by ip alone, whereas agreeing passes both id and
	/// ip.
	/// </summary>
	public static JsonResult CrossGlide_RefuseConnect(string ip)
	{
		return SystemOper.CrossGlide_RefuseConnect(ip);
	}

	public static JsonResult CrossGlide_CancelCreateRequest(string ip)
	{
		return SystemOper.CrossGlide_CancelCreateRequest(ip);
	}

	public static JsonResult CrossGlide_EnableCtrlLimit(bool isOn)
	{
		return SystemOper.CrossGlide_EnableCtrlLimit(isOn);
	}

	public static JsonResult CrossGlide_EnableCopyAndPaste(bool isOn)
	{
		return SystemOper.CrossGlide_EnableCopyAndPaste(isOn);
	}

	/// <summary>
	/// Entry names in this block differ from the core names they call, which are
	/// GetConnectionDevice and Rescan.
	/// </summary>
	public static JsonResult Device_GetConnectList()
	{
		return SystemOper.GetConnectionDevice();
	}
	public static JsonResult Device_Rescan()
	{
		return SystemOper.Rescan();
	}
	public static JsonResult UsbDeviceChange()
	{
		return SystemOper.UsbDeviceChange();
	}
	public static JsonResult OtherDeviceChange()
	{
		return SystemOper.OtherDeviceChange();
	}

	public static JsonResult Macro_GetList()
	{
		return SystemOper.Macro_GetList();
	}
	public static JsonResult Macro_Add(string macroData)
	{
		return SystemOper.Macro_Add(macroData);
	}
	public static JsonResult Macro_Run(string macroData)
	{
		return SystemOper.Macro_Run(macroData);
	}
	public static JsonResult Macro_Copy(string macroId, string copyName)
	{
		return SystemOper.Macro_Copy(macroId, copyName);
	}
	public static JsonResult Macro_Rename(string macroId, string newName, string desc)
	{
		return SystemOper.Macro_Rename(macroId, newName, desc);
	}
	public static JsonResult Macro_Update(string macroId, string macroData)
	{
		return SystemOper.Macro_Update(macroId, macroData);
	}
	public static JsonResult Macro_Del(string macroId)
	{
		return SystemOper.Macro_Del(macroId);
	}
	public static JsonResult Macro_Import(string filePath)
	{
		return SystemOper.Macro_Import(filePath);
	}
	public static JsonResult Macro_Export(string macroId, string exportPath)
	{
		return SystemOper.Macro_Export(macroId, exportPath);
	}

	public static JsonResult Macro_Enable(string macroId, bool enable)
	{
		return SystemOper.Macro_Enable(macroId, enable);
	}
	public static JsonResult Macro_GetFuncMenu()
	{
		return SystemOper.Macro_GetFuncMenu();
	}


	public static JsonResult Mouse_ChangeDPI(int device, string profileId, int dpiIndex)
	{
		return SystemOper.Mouse_ChangeDPI(device, profileId, dpiIndex);
	}
	public static JsonResult Mouse_GetMouseMenu(int device)
	{
		return SystemOper.Mouse_GetMouseMenu(device);
	}
	/// <summary>
	/// Takes both dpiLevel and dpiIndex, passed to the core in the same order.
	/// </summary>
	public static JsonResult Mouse_ChangeDPIValue(int device, string profileId, int dpiLevel, int dpiIndex, int dpiValue)
	{
		return SystemOper.Mouse_ChangeDPIValue(device, profileId, dpiLevel, dpiIndex, dpiValue);
	}
	public static JsonResult Mouse_ChangeDPILevel(int device, string profileId, int level)
	{
		return SystemOper.Mouse_ChangeDPILevel(device, profileId, level);
	}
	public static JsonResult Mouse_ChangeSmartDPI(int device, string profileId, int value)
	{
		return SystemOper.Mouse_ChangeSmartDPI(device, profileId, value);
	}
	/// <summary>
	/// Unlike the other Mouse_Change methods, value here is a string and is passed on untouched.
	/// </summary>
	public static JsonResult Mouse_ChangeLod(int device, string profileId, string value)
	{
		return SystemOper.Mouse_ChangeLod(device, profileId, value);
	}
	/// <summary>
	/// The argument order here is buttonId then layer, the reverse of the Button_ methods, and it
	/// is forwarded in that same order.
	/// </summary>
	public static JsonResult Mouse_BindSmartDPIToButton(int device, string profileId, int buttonId, int layer)
	{
		return SystemOper.Mouse_BindSmartDPIToButton(device, profileId, buttonId, layer);
	}
	public static JsonResult Mouse_GetMouseParam(int device)
	{
		return SystemOper.Mouse_GetMouseParam(device);
	}
	public static JsonResult Mouse_ChangeDoubleClickSpeed(int device, string profileId, int speed)
	{
		return SystemOper.Mouse_ChangeDoubleClickSpeed(device, profileId, speed);
	}
	public static JsonResult Mouse_ChangeScrollSpeed(int device, string profileId, int speed)
	{
		return SystemOper.Mouse_ChangeScrollSpeed(device, profileId, speed);
	}
	public static JsonResult Mouse_ResetParam(int device, string profileId)
	{
		return SystemOper.Mouse_ResetParam(device, profileId);
	}
	public static JsonResult Mouse_ChangeRepotRate(int device, string profileId, int value)
	{
		return SystemOper.Mouse_ChangeRepotRate(device, profileId, value);
	}

	/// <summary>
	/// Forwards to GetDeviceData, not to a Profile_ prefixed core method.
	/// </summary>
	public static JsonResult Profile_GetDeviceData(int device)
	{
		return SystemOper.GetDeviceData(device);
	}

	public static JsonResult Profile_Reset(int device)
	{
		return SystemOper.Profile_Reset(device);
	}
	public static JsonResult Profile_Add(int device, string dataStr)
	{
		return SystemOper.Profile_Add(device, dataStr);
	}
	public static JsonResult Profile_Remove(int device, string id)
	{
		return SystemOper.Profile_Remove(device, id);
	}

	/// <summary>
	/// This is the only method that does not return the core result.
	/// </summary>
	public static JsonResult CheckTopApp(string data)
	{
        // Whatever this call returns is discarded, and the method then always reports success with
        // null data and an empty message. An exception thrown by the call still propagates, so
        // that is the only way a failure shows up.
        RenmeBex.Framework.Core.Lib.SystemOper.CheckTopApp(data);
		return JsonResult.Succ(null,"");
	
	}
	/// <summary>
	/// bOnePage and speed are always forwarded together; this layer does not drop speed when
	/// bOnePage is true.
	/// </summary>
	public static JsonResult System_SetMouseWheelScrollLine(bool bOnePage, int speed)
	{
		return SystemOper.System_SetMouseWheelScrollLine(bOnePage, speed);
	}
	public static JsonResult System_SetMouseMoveSpeed(int speed)
	{
		return SystemOper.System_SetMouseMoveSpeed(speed);
	}
	public static JsonResult System_SetSwapMouseButton(bool swap)
	{
		return SystemOper.System_SetSwapMouseButton(swap);
	}
	public static JsonResult GetGlobalSetting()
	{
		return SystemOper.GetGlobalSetting();
	}
	public static JsonResult AddApplicationInfo(string path)
	{
		return SystemOper.AddApplicationInfo(path);
	}
    public static JsonResult GetApplicationInfoList()
    {
        return SystemOper.GetApplicationInfoList();
    }

    public static JsonResult ModifierKeyListenerEnable(bool isOn)
    {
        return SystemOper.ModifierKeyListenerEnable(isOn);
    }
	#endregion
}
