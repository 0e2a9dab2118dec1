/*
 * Connects a mouse to the global input hook. ConnectionCkecked finds the device's USB, BLE or 2.4G
 * identifier in Global.HidList and stores it in bConnectExtStr. OnConnect registers the click and
 * move handlers, and OnDisconnect removes them. Each handler ignores events whose path lacks
 * bConnectExtStr, so only events from the detected connection reach the base-layer button table or
 * gesture handling.
 */
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Base.Lib.CDeviceBase;
using RenmeBex.Equipment.Option.Lib.Profiles.Mouse.Normal;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.KeyLink.Base.Lib.Button;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.KeyLink.Base.Lib.MacroMgr;
using RenmeBex.KeyLink.Base.Lib.Tools;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;

namespace RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal;

public class CDevice_Normal_Mouse : CDeviceMouseBase<T_Normal_Mouse_Profile>
{
    public CDevice_Normal_Mouse(DeviceType deviceType) : base(deviceType)
    {
    }

    #region 鼠标回调处理程序

    /// <summary>
    /// 鼠标按键回调
    /// </summary>
    private bool MouseClickHandle(string path, ButtonType buttonType, bool isPress)
    {
        #region 判断路径是否为当前设备

        // bConnectExtStr is set by ConnectionCkecked, and a path without it belongs to another
        // device, so false is returned at once.
        if (!path.Contains(bConnectExtStr))
            return false;

        #endregion

        #region 判断当前按键是否可以使用

        // Only the base layer is searched, and the first entry with the matching button type is
        // taken; with no entry the result is null, which the next line rejects.
        var buttonInfo =
            GetButtons(DeviceData.ID, ButtonLayer.LayerBase).Where(x => x.ButtonType == buttonType).FirstOrDefault();

        if (buttonInfo.IsNull()) return false;
        // NoAction buttons and buttons still on their Preset menu return false instead of being
        // executed here.
        if (buttonInfo.ButtonFunc == ButtonFunc.NoAction || buttonInfo.ButtonMenu == ButtonMenu.Preset)
            return false;

        var action = isPress ? ButtonAction.Down : ButtonAction.Up;
        
        // Macro buttons act only on release; a press, or a missing, disabled or empty macro, still
        // returns true without calling ButtonFuncOper.
        if (buttonInfo.ButtonFunc == ButtonFunc.Macro)
        {
            if (action == ButtonAction.Up && buttonInfo.ExtMacroInfo.IsNotNull() &&
                Global.MacroData.AllMacro.TryGetValue(buttonInfo.ExtMacroInfo.MacroId, out var macro) &&
                macro.State == MacroState.Enable && macro.Content.Count > 0)
            {
                Singleton<MacroMgr>.Instance.FuncExecuteMacro(deviceType, buttonInfo.ExtMacroInfo.MacroId, buttonInfo);
                return true;
            }

            return true;
        }

        ButtonFuncOper.Instance.Execution(buttonInfo, action);

        #endregion

        return true;
    }

    /// <summary>
    /// 鼠标移动回调
    /// </summary>
    private bool MouseMoveHandle(string path, int x, int y, int offsetX, int offsetY, bool isRawData)
    {
        if (!path.Contains(bConnectExtStr))
            return false;

        // The gesture handler's result is returned unchanged.
        return ButtonFuncOper.Instance.MouseGestureHandle(x, y, offsetX, offsetY);
    }

    #endregion

    #region 抽象函数实现

    public override DeviceInfo GetDeviceInfo(DeviceType device)
    {
        // The first lookup is cached, so later calls return it whatever device type is passed.
        if (DeviceInfo is not null)
            return DeviceInfo;

        DeviceInfo =
            Singleton<DictMgr>.Instance.GetDeviceInfoItem(device);
        return DeviceInfo;
    }

    public override bool ConnectionCkecked()
    {
        // DeviceInfo must already be assigned, for example by GetDeviceInfo.
        var lUsbStr = string.Empty;
        var lMac24GStr = string.Empty;
        var lMacBleStr = string.Empty;
        lUsbStr = DeviceInfo.MacUSBStr;
        lMac24GStr = DeviceInfo.Mac24GStr;
        lMacBleStr = DeviceInfo.MacBLEStr;

        // USB is tried first, then BLE, then 2.4G, and the first match wins; the empty check
        // matters because every string contains the empty string, so an empty identifier would
        // match any HID entry.
        if (!lUsbStr.IsNullOrEmpty() && Global.HidList.Any(o => o.Contains(lUsbStr)))
        {
            bConnectExtStr = lUsbStr;
            DeviceInfo.ConnectMode = ConnectMode.USB;
            bConnection = true;
            return true;
        }

        if (!lMacBleStr.IsNullOrEmpty())
        {
            // The field may hold several identifiers split by '‖': with "A‖B" and a HidList entry
            // containing B, bConnectExtStr becomes B and the mode BLE.
            string[] sArray = lMacBleStr.Split('‖');
            foreach (var str in sArray.Where(str => Global.HidList.Any(o => o.Contains(str))))
            {
                bConnectExtStr = str;
                DeviceInfo.ConnectMode = ConnectMode.BLE;
                bConnection = true;
                return true;
            }
        }

        if (!lMac24GStr.IsNullOrEmpty())
        {
            string[] sArray = lMac24GStr.Split('‖');
            foreach (var str in sArray.Where(str => Global.HidList.Any(o => o.Contains(str))))
            {
                bConnectExtStr = str;
                DeviceInfo.ConnectMode = ConnectMode.Dongle;
                bConnection = true;
                return true;
            }
        }

        // With no match bConnectExtStr keeps its last value, but the device is marked
        // disconnected.
        bConnection = false;
        return false;
    }

    #region 设备插拔处理

    /// <summary>
    /// 取消鼠标监听
    /// </summary>
    public override void OnDisconnect()
    {
        ClearMouseHandle();
        base.OnDisconnect();
    }

    /// <summary>
    /// 初始化鼠标监听
    /// </summary>
    public override void OnConnect()
    {
        RegMouseHandle();
        base.OnConnect();
    }

    #endregion

    #region 鼠标事件处理

    /// <summary>
    /// IDs returned by DeviceHook registration, which ClearMouseHandle needs to remove the
    /// handlers.
    /// </summary>
    private string _mouseClickPredicateUUID;
    private string _MouseMovePredicate;

    /// <summary>
    /// 清除鼠标事件
    /// </summary>
    private void ClearMouseHandle()
    {
        //取消鼠标监听
        DeviceHook.Instance.RemoveRegHandler(_mouseClickPredicateUUID);
        DeviceHook.Instance.RemoveRegHandler(_MouseMovePredicate);
    }

    /// <summary>
    /// 初始化鼠标事件
    /// </summary>
    private void RegMouseHandle()
    {
        // Clearing first keeps a repeated OnConnect from leaving the earlier pair of handlers
        // registered.
        ClearMouseHandle();
        //注册鼠标监听
        _mouseClickPredicateUUID =
            DeviceHook.Instance.RegMouseClickHandler(MouseClickHandle, 1);
        _MouseMovePredicate = DeviceHook.Instance.RegMouseMoveHandler(MouseMoveHandle, 1);
    }

    #endregion

    #endregion
}
