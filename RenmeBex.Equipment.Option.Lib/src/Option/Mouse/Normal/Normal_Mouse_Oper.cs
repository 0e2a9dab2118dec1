/*
 * Handles normal-mouse button configuration, with one operator object per device type handed out
 * by Equipment. Button reads and resets work on the profile found by id. Supported and recommended
 * function lists come from MouseNormalMenuMgr.Instance on first request and are cached for later
 * calls. GetGestureMenu combines the gesture lists with the buttons of one layer to build the
 * gesture menu data.
 */
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.Equipment.Option.Lib.Merge;
using RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal.Menu;
using RenmeBex.Equipment.Option.Lib.Profiles.Mouse.Normal;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;

namespace RenmeBex.Equipment.Option.Lib.Option.Mouse.Normal
{
    public class Normal_Mouse_Oper : CDevice_Normal_Mouse, IMouse
    {
        /// <summary>
        /// Private, so instances come only from Equipment and each device type keeps a single
        /// shared operator.
        /// </summary>
        private Normal_Mouse_Oper(DeviceType deviceType) : base(deviceType)
        {

        }

        /// <summary>
        /// Returns the cached operator for the device type and creates and stores one on the first
        /// call. The lock keeps concurrent first calls from both calling Add, which would throw on
        /// the duplicate key.
        /// </summary>
        public static Normal_Mouse_Oper Equipment(DeviceType device)
        {
            lock (s_EquipmentsLock)
            {
                if (!s_Equipments.TryGetValue(device, out Normal_Mouse_Oper? mouse))
                {
                    mouse = new Normal_Mouse_Oper(device);
                    s_Equipments.Add(device, mouse);
                }

                return mouse;
            }
        }

        private static readonly object s_EquipmentsLock = new();
        /// <summary>
        /// Registry of operators keyed by device type. In this code it is read and written only
        /// under s_EquipmentsLock inside Equipment.
        /// </summary>
        private static Dictionary<DeviceType, Normal_Mouse_Oper> s_Equipments { get; set; } = [];

        /// <inheritdoc/>
        public override JsonResult ResetButtons(string profileId, ButtonLayer layer)
        {
            T_Normal_Mouse_Profile? profile = GetProfile(profileId);

            // A missing profile produces an error result with ResultCode.ParamError instead of an
            // exception.
            if (profile.IsNull())
            {
                return JsonResult.Error(GlobalLanguage.FormatMessage("ProfileNotFound"), (int)ResultCode.ParamError);
            }

            // Replaces the whole Buttons list with the defaults for this device type, so every
            // layer is reset, not just the one in the layer argument.
            profile.Buttons = T_Normal_Mouse_Profile.GetLayerButtons(deviceType);

            return JsonResult.Succ(profile);
        }

        /// <inheritdoc/>
        public override List<ButtonInfo> GetButtons(string profileId, ButtonLayer layer)
        {
            T_Normal_Mouse_Profile? profile = GetProfile(profileId);

            if (profile.IsNull())
            {
                return [];
            }

            List<ButtonInfo> buttons = [];

            // A missing profile or a null Buttons list gives an empty result. If several
            // LayerButtons entries match the layer, their buttons are appended in list order.
            if (profile.IsNotNull() && profile.Buttons.IsNotNull())
            {
                foreach (LayerButtons button in profile.Buttons!)
                {
                    if (layer == button.ButtonLayer)
                    {
                        buttons.AddRange(button.Buttons!);
                    }
                }
            }

            return buttons;
        }

        /// <inheritdoc/>
        public override List<SupportButtonFunc> GetSupportButtonFuncs()
        {
            // Fetched from the shared provider on the first call and cached after that. A null
            // result is not cached, so the next call asks the provider again. The other three
            // function getters follow the same pattern.
            if (_supportButtonFuncs.IsNotNull())
            {
                return _supportButtonFuncs!;
            }

            _supportButtonFuncs = MouseNormalMenuMgr.Instance.GetSupportButtonFuncs();

            return _supportButtonFuncs;
        }

        /// <inheritdoc/>
        public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendButtonFuncs()
        {
            if (_recommendButtonFuncs.IsNotNull())
            {
                return _recommendButtonFuncs!;
            }

            _recommendButtonFuncs = MouseNormalMenuMgr.Instance.GetRecommendButtonFuncs();

            return _recommendButtonFuncs;
        }

        /// <inheritdoc/>
        override public JsonResult SetButton(string profileId, ButtonLayer layer, ButtonInfo button)
        {
            return JsonResult.Succ();
        }

        /// <inheritdoc/>
        public override List<SupportButtonFunc> Gesture_GetSupportFuncs()
        {
            if (s_supportGestureFuncs.IsNotNull())
            {
                return s_supportGestureFuncs!;
            }

            s_supportGestureFuncs = MouseNormalMenuMgr.Instance.Gesture_GetSupportFuncs();

            return s_supportGestureFuncs;
        }

        /// <inheritdoc/>
        public override Dictionary<ButtonType, List<SupportButtonFunc>> GetRecommendGestureFuncs()
        {
            if (_recommendGestureFuncs.IsNotNull())
            {
                return _recommendGestureFuncs!;
            }

            _recommendGestureFuncs = MouseNormalMenuMgr.Instance.GetRecommendGestureFuncs();

            return _recommendGestureFuncs;
        }

        /// <inheritdoc/>
        public override JsonResult GetGestureMenu(string profileId, ButtonLayer layer)
        {
            // A missing profile does not produce an error here. GetButtons returns an empty list,
            // and the menu is built with no current button assignments.
            List<SupportButtonFunc> supportButtonFuncs = Gesture_GetSupportFuncs();
            Dictionary<ButtonType, List<SupportButtonFunc>> recommendFuncs = GetRecommendGestureFuncs();

            return JsonResult.Succ(GlobalOper.MakeGestureMenuData(supportButtonFuncs, recommendFuncs, GetButtons(profileId, layer)));
        }
    }
}
