/*
 * Builds the default base-layer button table for this mouse profile in the same way as the
 * keyboard profile, but the entries depend on the device type. Each entry has ButtonMenu Preset,
 * which MouseClickHandle answers with false instead of executing it.
 */
using System.Xml.Serialization;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Profile;

namespace RenmeBex.Equipment.Option.Lib.Profiles.Mouse.Normal;

public class T_Normal_Mouse_Profile : T_MouseBaseProfile
{
    [JsonIgnoreEx(JsonIgnoreExType.Export)]
    public int MacroMaxPlayCount = 255;

    public override void InitDefData(DeviceType deviceType)
    {
        #region 按键信息

        // A fresh array replaces any existing Buttons, so calling this resets the layout.
        Buttons = GetLayerButtons(deviceType);

        #endregion
    }

    #region 获取按键信息

    public static LayerButtons[] GetLayerButtons(DeviceType deviceType)
    {
        #region 默认基础按键

        var tempLayerButtons = new LayerButtons
        {
            ButtonLayer = ButtonLayer.LayerBase
        };

        tempLayerButtons.Buttons = GetBasicButtons(deviceType);

        #endregion

        // One LayerBase layer, the only layer MouseClickHandle searches.
        return new List<LayerButtons> { tempLayerButtons }.ToArray();
    }

    public static ButtonInfo[] GetBasicButtons(DeviceType deviceType)
    {
        var lBasicButtons = new List<ButtonInfo>();
        lBasicButtons.Add(new ButtonInfo
        {
            ButtonType = ButtonType.MouseLeftClick, ButtonMenu = ButtonMenu.Preset,
            PreFunc = ButtonFunc.Mouse_LeftClick, ButtonFunc = ButtonFunc.Mouse_LeftClick
        });
        // Mouse_Hor09_Pro and Mouse_Hor09_Dual get only the left-click entry; any other type gets
        // three entries: left click, scroll click and right click, in that order.
        if (deviceType is not (DeviceType.Mouse_Hor09_Pro or DeviceType.Mouse_Hor09_Dual))
        {
            lBasicButtons.Add(new ButtonInfo
            {
                ButtonType = ButtonType.MouseScrollClick, ButtonMenu = ButtonMenu.Preset,
                PreFunc = ButtonFunc.Mouse_ScrollClick, ButtonFunc = ButtonFunc.Mouse_ScrollClick
            });
            lBasicButtons.Add(new ButtonInfo
            {
                ButtonType = ButtonType.MouseRightClick, ButtonMenu = ButtonMenu.Preset,
                PreFunc = ButtonFunc.Mouse_RightClick, ButtonFunc = ButtonFunc.Mouse_RightClick
            });
        }

        return lBasicButtons.ToArray();
    }

    #endregion
}
