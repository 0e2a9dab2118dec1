/*
 * Adds button handling to a profile-backed device. Menu function lists come from protected fields
 * read through virtual getters, and GetButtonFuncMenu builds the menu from them once and then
 * reuses it. Per-profile button reads and writes are left to overrides. The macro-binding methods
 * walk every profile's base-layer buttons through the overridable GetButtons, loading the profile
 * file first if it has not been loaded.
 */
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.KeyLink.Entity.Lib.Profile;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Base.Lib.Tools;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;

namespace RenmeBex.Equipment.Base.Lib.CDeviceBase
{
    public class CDeviceButtonBase<T> : CDeviceEffectBase<T>, IButton where T : T_Profile_Base, new()
    {
        /// <summary>
        /// Menu cache; stays null until GetButtonFuncMenu first builds it.
        /// </summary>
        private ButtonFunMenu _buttonMenuData;
        /// <summary>
        /// Returned as-is by the getters below; nothing in this class assigns these, so they stay
        /// null unless a derived class sets them.
        /// </summary>
        protected List<SupportButtonFunc> _supportButtonFuncs;
        protected Dictionary<ButtonType, List<SupportButtonFunc>> _recommendButtonFuncs;

        protected List<SupportButtonFunc> s_supportGestureFuncs; //手势动作功能列表
        protected Dictionary<ButtonType, List<SupportButtonFunc>> _recommendGestureFuncs;

        public CDeviceButtonBase(DeviceType device) : base(device)
        {
        }     
        public JsonResult GetButtonFuncMenu()
        {
            // A cached menu with no items counts as absent, so an empty menu is rebuilt on every
            // call rather than kept.
            if (_buttonMenuData != null && _buttonMenuData.Items.Count > 0)
            {
                return JsonResult.Succ(_buttonMenuData);
            }
            // Goes through the virtual getters, so an override that builds the lists itself feeds
            // the menu without using the fields.
            List<SupportButtonFunc> supportFuncs = GetSupportButtonFuncs();
            Dictionary<ButtonType, List<SupportButtonFunc>> recommendFuncs = GetRecommendButtonFuncs();
            _buttonMenuData = GlobalOper.MakeButtonMenuData(supportFuncs, recommendFuncs);
            return JsonResult.Succ(_buttonMenuData);
        }
        virtual public JsonResult GetGestureMenu(string profileId, ButtonLayer layer)
        {
            return Notimplemented();
        }
        virtual public List<SupportButtonFunc> GetSupportButtonFuncs()
        {
            return _supportButtonFuncs;
        }
        virtual public Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs()
        {
            return _recommendButtonFuncs;
        }
        virtual public Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendGestureFuncs()
        {
            return _recommendGestureFuncs;
        }
        virtual public List<SupportButtonFunc> Gesture_GetSupportFuncs()
        { 
            return s_supportGestureFuncs;
        }
        virtual public List<ButtonInfo> GetButtons(string profileId, ButtonLayer layer)
        {
            // The base returns null and the macro methods check for that, so a device without
            // button data yields no bindings.
            return null;
        }
        virtual public JsonResult ResetButtons(string profileId, ButtonLayer layer)
        {
            return Notimplemented();
        }
        virtual public JsonResult SetButton(string profileId, ButtonLayer layer, ButtonInfo button)
        {
            return Notimplemented();
        }

        public override List<DeviceKeyMacroBind> GetDeviceMacroBind()
        {
            // Loads the profile file lazily, because the loop below reads
            // DeviceProfile.ProfileData and would fail on a null profile set.
            if (DeviceProfile.IsNull())
            {
                LoadProfile();
            }
            //查找按键功能绑定宏
            DeviceInfo deviceInfo = Singleton<DictMgr>.Instance.GetDeviceInfoItem(deviceType);
            // The model name comes from the DictMgr lookup for this device type, not from this
            // object's DeviceInfo.
            List<DeviceKeyMacroBind> list = new List<DeviceKeyMacroBind>();
            foreach (var (id, profile) in DeviceProfile.ProfileData)
            {
                // Only the base layer is scanned. Example: two profiles that each have one Macro
                // button with ExtMacroInfo give two entries, while a Macro button whose
                // ExtMacroInfo is null is skipped.
                var buttons = GetButtons(id, ButtonLayer.LayerBase);
                if (!buttons.IsNull())
                {
                    foreach (var button in buttons)
                    {
                        if (button.ButtonFunc == ButtonFunc.Macro && !button.ExtMacroInfo.IsNull())
                        {
                            DeviceKeyMacroBind dkm = new DeviceKeyMacroBind();
                            dkm.ProfileId = profile.ID;
                            dkm.MacroId = button.ExtMacroInfo.MacroId;
                            dkm.Time = button.ExtMacroInfo.Time;
                            dkm.UIExtStr = button.ExtMacroInfo.UIExtStr;
                            dkm.DeviceType = deviceType;
                            dkm.IconPath = profile.ExeIcon;
                            dkm.ButtonType = button.ButtonType;
                            dkm.ModelName = deviceInfo.ModelName;
                            list.Add(dkm);
                        }
                    }
                }
            }
            return list;
        }
        //移除宏与按键的绑定关系
        public override bool RemoveMacroBind(string macroId)
        {
            if (DeviceProfile.IsNull())
            {
                LoadProfile();
            }
            bool modifed = false;
            foreach (var (id, profile) in DeviceProfile.ProfileData)
            {
                var buttons = GetButtons(profile.ID, ButtonLayer.LayerBase);
                if (!buttons.IsNull())
                {
                    foreach (var button in buttons)
                    {
                        if (button.ButtonFunc == ButtonFunc.Macro)
                        {
                            // Matches a Macro button when its macro info is missing or when its
                            // MacroId equals macroId exactly (case-sensitive), so any call also
                            // resets Macro buttons that have no macro info.
                            if (button.ExtMacroInfo.IsNotNull() == false || string.Equals(button.ExtMacroInfo.MacroId, macroId))
                            {
                                button.Clear();
                                //清除按键缓存，恢复默认键值
                                button.ButtonMenu = ButtonMenu.Preset;
                                // Restores the function kept in PreFunc. The edits land on the
                                // ButtonInfo objects that GetButtons returned, and this method
                                // does not call SaveProfile; the result only reports whether any
                                // button changed.
                                button.ButtonFunc = button.PreFunc;
                                modifed = true;
                            }
                        }
                    }
                }
            }
            return modifed;
        }
    }
}
