/*
 * Runs the button function assigned to each key of a normal keyboard while it is connected, and
 * keeps one operator object per DeviceType that reads and resets button layouts from the stored
 * profile. OnConnect registers KeyboardClickHandle with DeviceHook and keeps the returned id, and
 * OnDisconnect removes it, so keys are handled only between the two calls. ConnectionCkecked
 * decides the link by matching the device's USB, BLE and 2.4G identifiers against Global.HidList.
 * The click handler finds buttons through the virtual GetButtons, which Normal_Keyboard_Oper
 * overrides to read the profile.
 */
using System.Linq;
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Base.Lib.CDeviceBase;
using RenmeBex.Equipment.Option.Lib.Merge;
using RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal.Menu;
using RenmeBex.Equipment.Option.Lib.Profiles.Keyboard.Normal;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.KeyLink.Base.Lib.Button;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.KeyLink.Base.Lib.MacroMgr;
using RenmeBex.KeyLink.Base.Lib.Tools;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;

namespace RenmeBex.Equipment.Option.Lib.Option.Keyboard.Normal
{
    public class CDevice_Normal_Keyboard : CDeviceKeyboardBase<T_Normal_Keyboard_Profile>
    {
        public CDevice_Normal_Keyboard(DeviceType deviceType) : base(deviceType)
        { }

        /// <summary>
        /// Id returned by DeviceHook when the click handler is registered; it is the key used to
        /// remove that same handler later.
        /// </summary>
        string _clickPredicateUUID;
      
        #region Override
        /// <summary>
        /// Hook callback for each key press or release. It returns false when the firmware is
        /// unsupported and this is not the global keyboard type, when the device is disconnected,
        /// when no base-layer button matches, or when the button is NoAction or FN2; otherwise it
        /// returns true.
        /// </summary>
        bool KeyboardClickHandle(string path, ButtonType buttonType, bool isPress)
        {
            if (!DeviceInfo.IsFirmwareSupported && Global.GlobalKeyboardType != DeviceType)
                return false;
            if (!ConnectionState)
                return false;
            // Takes the first base-layer button whose ButtonType equals the reported key.
            var kbButton = this.GetButtons(DeviceData.ID, ButtonLayer.LayerBase).Where(x => x.ButtonType == buttonType).FirstOrDefault();
            if (kbButton.IsNull())
                return false;
            if (kbButton.ButtonFunc == ButtonFunc.NoAction || kbButton.ButtonMenu == ButtonMenu.FN2)
                return false;
            var action = isPress ? ButtonAction.Down : ButtonAction.Up;

            // For a Macro button, key down and a missing, disabled or empty macro all do nothing,
            // yet still reach the final return true.
            if (kbButton.ButtonFunc == ButtonFunc.Macro)
            {
                if (action == ButtonAction.Up && kbButton.ExtMacroInfo.IsNotNull() &&
                   Global.MacroData.AllMacro.TryGetValue(kbButton.ExtMacroInfo.MacroId, out KeyLink.Entity.Lib.Equipment.Macro.Macro macro) &&
                   macro.State == MacroState.Enable && macro.Content.Count > 0)
                {
                    Singleton<MacroMgr>.Instance.FuncExecuteMacro(deviceType, kbButton.ExtMacroInfo.MacroId, kbButton);
                    return true;
                }
            }
            else
            {
                // Non-macro functions receive both the Down and the Up action, so one keystroke
                // makes two calls.
                ButtonFuncOper.Instance.Execution(kbButton, action);
            }

            return true;
        }     
        /// <summary>
        /// 获取设备信息
        /// </summary>
        public override DeviceInfo GetDeviceInfo(DeviceType device)
        {
            // Cached after the first lookup, so later calls return it even when a different device
            // is passed.
            if (DeviceInfo != null)
                return DeviceInfo;

            DeviceInfo = Singleton<DictMgr>.Instance.GetDeviceInfoItem(device);

            return DeviceInfo;
        }
        /// <summary>
        /// 检查连接
        /// </summary>
        public override bool ConnectionCkecked()
        {
            // Reads DeviceInfo directly, so it must already be set, for example by GetDeviceInfo,
            // or these reads throw.
            string usbStr = string.Empty;
            string mac24GStr = string.Empty;
            string macbleStr = string.Empty;
            usbStr = DeviceInfo.MacUSBStr;
            mac24GStr = DeviceInfo.Mac24GStr;
            macbleStr = DeviceInfo.MacBLEStr;

            // Checked in the order USB, BLE, then 2.4G, and the first match wins, so a keyboard
            // seen on USB and a wireless link reports USB. A match means the identifier appears as
            // a substring of a HID entry.
            if (!usbStr.IsNullOrEmpty() && Global.HidList.Any(o => o.Contains(usbStr)))
            {
                bConnectExtStr = usbStr;
                DeviceInfo.ConnectMode = ConnectMode.USB;
                this.bConnection = true;
                return true;
            }

            if (!macbleStr.IsNullOrEmpty())
            {
                // The BLE and 2.4G strings may hold several identifiers split by '‖'; each is
                // tried in order.
                string[] devlist = macbleStr.Split('‖');
                for (int i = 0; i < devlist.Length; i++)
                {
                    string key = devlist[i];
                    if (Global.HidList.Any(o => o.Contains(key)))
                    {
                        bConnectExtStr = key;
                        DeviceInfo.ConnectMode = ConnectMode.BLE;
                        bConnection = true;
                        return true;
                    }
                }
            }

            if (!mac24GStr.IsNullOrEmpty())
            {
                string[] devlist = mac24GStr.Split('‖');
                for (int i = 0; i < devlist.Length; i++)
                {
                    string key = devlist[i];
                    if (Global.HidList.Any(o => o.Contains(key)))
                    {
                        bConnectExtStr = key;
                        DeviceInfo.ConnectMode = ConnectMode.Dongle;
                        bConnection = true;
                        return true;
                    }
                }
            }

            // With no match only bConnection is cleared; bConnectExtStr and ConnectMode keep their
            // previous values.
            this.bConnection = false;
            return false;
        }
        /// <summary>
        /// 设备断开
        /// </summary>
        public override void OnDisconnect()
        {
            // The hook handler is removed before the base disconnect logic runs.
            ClearKeyboardHandle();
            base.OnDisconnect();
        }
        /// <summary>
        /// 设备连接
        /// </summary>
        public override void OnConnect()
        {
            RegKeyboardHandle();
            base.OnConnect();
        }


        void ClearKeyboardHandle()
        {
            DeviceHook.Instance.RemoveRegHandler(_clickPredicateUUID);
        }
        void RegKeyboardHandle()
        {
            // Removing any earlier registration first means repeated OnConnect calls leave only
            // one active handler.
            ClearKeyboardHandle();
            _clickPredicateUUID = DeviceHook.Instance.RegKeyboardClickHandler(KeyboardClickHandle, 1);
        }
        #endregion  
    }
    public class Normal_Keyboard_Oper : CDevice_Normal_Keyboard, Base.Lib.Interface.IKeyboard
    {
        /// <summary>
        /// Guards the dictionary so concurrent requests for the same DeviceType get one shared
        /// instance.
        /// </summary>
        private static readonly object s_EquipmentsLock = new();
        private static Dictionary<DeviceType, Normal_Keyboard_Oper> s_Equipments { get; set; } = new Dictionary<DeviceType, Normal_Keyboard_Oper>();
        private Normal_Keyboard_Oper(DeviceType deviceType) : base(deviceType)
        {
        }
        /// <summary>
        /// Returns the single instance for this DeviceType, creating and storing it on the first
        /// request.
        /// </summary>
        public static Normal_Keyboard_Oper Equipment(DeviceType device)
        {
            lock (s_EquipmentsLock)
            {
                if (s_Equipments.TryGetValue(device, out Normal_Keyboard_Oper data))
                {

                }
                else
                {
                    data = new Normal_Keyboard_Oper(device);
                    s_Equipments.Add(device, data);
                }
                return data;
            }
        }
        /// <summary>
        /// Replaces the buttons of every layer with the defaults for deviceType, whatever layer is
        /// passed, and returns the updated profile.
        /// </summary>
        public override JsonResult ResetButtons(string profileId, ButtonLayer layer)
        {
            var profile = GetProfile(profileId);
            if (profile.IsNull())
                return JsonResult.Error("The profile does not exist!", (int)ResultCode.ParamError);
            profile.Buttons = T_Normal_Keyboard_Profile.GetLayerButtons(deviceType);
            return JsonResult.Succ(profile);
        }
        /// <summary>
        /// Gathers the buttons of each profile entry whose layer matches; a missing profile or null
        /// button list gives an empty list.
        /// </summary>
        public override List<ButtonInfo> GetButtons(string profileId, ButtonLayer layer)
        {
            var profile = GetProfile(profileId);
            if (profile.IsNull())
                return new List<ButtonInfo>();
            List<ButtonInfo> buttons = new List<ButtonInfo>();

            if (profile.IsNotNull() && profile.Buttons.IsNotNull())
            {
                foreach (var item in profile.Buttons)
                {
                    if (layer == item.ButtonLayer)
                        buttons.AddRange(item.Buttons);
                }
            }
            return buttons;
        }
        public override List<SupportButtonFunc> GetSupportButtonFuncs()
        {
            // Loaded from the menu manager on the first call and returned from the cache after
            // that.
            if (_supportButtonFuncs.IsNotNull())
                return _supportButtonFuncs;
            _supportButtonFuncs = KeyboardNormalMenuMgr.Instance.GetSupportButtonFuncs();

            return _supportButtonFuncs;
        }
        public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs()
        {
            if (_recommendButtonFuncs.IsNotNull())
                return _recommendButtonFuncs;
            _recommendButtonFuncs = KeyboardNormalMenuMgr.Instance.GetRecommendButtonFuncs();

            return _recommendButtonFuncs;
        }

        /// <summary>
        /// Reports success without storing the button or changing the profile.
        /// </summary>
        public override JsonResult SetButton(string profileId, ButtonLayer layer, ButtonInfo button)
        {
            return JsonResult.Succ();
        }
    }
}
