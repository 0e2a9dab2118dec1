/*
 * Supplies the default button layout for this keyboard profile. InitDefData sets Buttons to the
 * result of GetLayerButtons, which wraps the list from GetBasicButtons in a single base-layer
 * LayerButtons. The twelve entries map Multimedia1 through Multimedia12 each onto the multimedia
 * function of the same number. PreFunc and ButtonFunc are set alike, so each button's current
 * function starts out equal to its preset one.
 */
using System.Xml.Serialization;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Profile;

namespace RenmeBex.Equipment.Option.Lib.Profiles.Keyboard.Normal;

public class T_Normal_Keyboard_Profile : T_KeyboardBaseProfile
{
    /// <summary>
    /// Every new profile starts with 255 here; the attribute marks it with JsonIgnoreEx of type
    /// Export.
    /// </summary>
    [JsonIgnoreEx(JsonIgnoreExType.Export)]
    public int MacroMaxPlayCount = 255;

    public override void InitDefData(DeviceType deviceType)
    {
        #region 按键信息

        // A fresh array replaces any buttons already held, so calling this resets the layout to
        // the defaults.
        Buttons = GetLayerButtons(deviceType);

        #endregion
    }

    #region 获取按键信息

    public static LayerButtons[] GetLayerButtons(DeviceType deviceType)
    {
        #region 默认基础按键

        // Only LayerBase is created; the default data holds no other layer.
        var tempLayerButtons = new LayerButtons
        {
            ButtonLayer = ButtonLayer.LayerBase
        };

        tempLayerButtons.Buttons = GetBasicButtons(deviceType);

        #endregion

        // The returned array always has exactly one element.
        return new List<LayerButtons> { tempLayerButtons }.ToArray();
    }

    public static ButtonInfo[] GetBasicButtons(DeviceType deviceType)
    {
        // deviceType is not read, so every keyboard type gets the same twelve entries; each call
        // builds new ButtonInfo objects, so changing one profile's buttons leaves other profiles
        // untouched.
        return new List<ButtonInfo>
        {
            new ButtonInfo { ButtonType = ButtonType.Multimedia1, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton1, ButtonFunc = ButtonFunc.MultimediaButton1 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia2, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton2, ButtonFunc = ButtonFunc.MultimediaButton2 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia3, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton3, ButtonFunc = ButtonFunc.MultimediaButton3 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia4, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton4, ButtonFunc = ButtonFunc.MultimediaButton4 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia5, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton5, ButtonFunc = ButtonFunc.MultimediaButton5 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia6, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton6, ButtonFunc = ButtonFunc.MultimediaButton6 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia7, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton7, ButtonFunc = ButtonFunc.MultimediaButton7 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia8, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton8, ButtonFunc = ButtonFunc.MultimediaButton8 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia9, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton9, ButtonFunc = ButtonFunc.MultimediaButton9 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia10, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton10, ButtonFunc = ButtonFunc.MultimediaButton10 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia11, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton11, ButtonFunc = ButtonFunc.MultimediaButton11 },
            new ButtonInfo { ButtonType = ButtonType.Multimedia12, ButtonMenu = ButtonMenu.Preset, PreFunc = ButtonFunc.MultimediaButton12, ButtonFunc = ButtonFunc.MultimediaButton12 }
        }.ToArray();
    }

    #endregion
}
