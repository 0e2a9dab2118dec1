/*
 * Describes what a single button does and the data it needs: its type, the function and menu it is
 * bound to, a gesture setup, and optional key, string, advanced-click or macro payloads. The
 * NULL-valued function and menu defaults mean "unassigned" until something sets them. Reset and
 * Clear empty a binding, and SetValue copies another binding into this one. LayerButtons groups
 * these bindings per layer; ExtKeyInfo, ExtAdvancedClick and ExtMacroInfo are the payload types.
 */
using Newtonsoft.Json;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums;
using Extension = RenmeBex.Com.Lib.Extension;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button
{
    public class ButtonInfo
    {
        public ButtonType ButtonType { get; set; }
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string ButtonName => ButtonType.ToString();
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string ButtonText => ButtonType.GetText();
        public ButtonFunc PreFunc { get; set; } = ButtonFunc.NULL;
        /// <summary>
        /// PreFuncName gives an empty string for an unset PreFunc rather than the text "NULL",
        /// while PreFuncText still calls GetText on the NULL value.
        /// </summary>
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string PreFuncName
        {
            get
            {
                if (PreFunc != ButtonFunc.NULL)
                {
                    return PreFunc.ToString();
                }
                return string.Empty;
            }
        }
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string PreFuncText => PreFunc.GetText();
        public ButtonFunc ButtonFunc { get; set; } = ButtonFunc.NULL;
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string FuncName => ButtonFunc.ToString();
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string FuncText => ButtonFunc.GetText();
        public ButtonMenu ButtonMenu { get; set; } = ButtonMenu.NULL;
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string ButtonMenuName =>ButtonMenu.ToString();
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string ButtonMenuText =>ButtonMenu.GetText();
        public GestureMenuType GestureMenu { get; set; }
        /// <summary>
        /// With ObjectCreationHandling.Replace, Newtonsoft.Json builds a new GestureListInfo from
        /// the JSON instead of filling in the one from GetCustomDefault. Without it, deserialized
        /// values would be merged into the default gesture list.
        /// </summary>
        [JsonProperty(ObjectCreationHandling=ObjectCreationHandling.Replace)]
        public GestureListInfo CustomGestureInfo { get; set; } = GestureListInfo.GetCustomDefault();//自定义手势时
        public ExtAdvancedClick ExtAdvancedClick { get; set; }
        public ExtKeyInfo ExtKeyInfo { get; set; }   //按键
        public string ExtStr { get; set; }      //其它功能数据
        public ExtMacroInfo ExtMacroInfo { get; set; }     //宏数据
        /// <summary>
        /// Returns the button to its preset state: the menu becomes Preset and the function falls
        /// back to PreFunc. Clear then drops the key, string and macro payloads. ExtAdvancedClick,
        /// GestureMenu and CustomGestureInfo are left untouched.
        /// </summary>
        public void Reset()
        {
            ButtonMenu = ButtonMenu.Preset;
            ButtonFunc = PreFunc; 
            Clear();
        }
        /// <summary>
        /// Sets the three payloads to null. ExtAdvancedClick is not included here, unlike
        /// GestureInfo.Clear.
        /// </summary>
        public void Clear()
        {
            ExtKeyInfo = default;
            ExtStr = default;
            ExtMacroInfo = default;
        }

        /// <summary>
        /// Copies menu, function and gesture menu from buttonInfo. ExtAdvancedClick changes only
        /// when the incoming function is AdvancedClick; for any other function this instance keeps
        /// its current ExtAdvancedClick. ExtAdvancedClick and ExtMacroInfo are assigned as
        /// references, so later edits made through the source's objects also show up here.
        /// CustomGestureInfo and ExtKeyInfo go through Extension.ToCloning instead.
        /// </summary>
        public void SetValue(ButtonInfo buttonInfo)
        {
            ButtonMenu = buttonInfo.ButtonMenu;
            ButtonFunc = buttonInfo.ButtonFunc;
            GestureMenu = buttonInfo.GestureMenu;
            if (buttonInfo.ButtonFunc == ButtonFunc.AdvancedClick)
            {
                if (buttonInfo.ExtAdvancedClick.IsNotNull())
                {
                    this.ExtAdvancedClick = buttonInfo.ExtAdvancedClick;
                }
                else if (buttonInfo.ExtAdvancedClick.IsNull())
                {
                    // In the IsNull case a new ExtAdvancedClick is created, whose defaults are a
                    // left click with no modifier flags set.
                    this.ExtAdvancedClick = new ExtAdvancedClick();
                }
            }
            CustomGestureInfo = Extension.ToCloning(buttonInfo.CustomGestureInfo);
            ExtKeyInfo = Extension.ToCloning(buttonInfo.ExtKeyInfo);
            ExtStr = buttonInfo.ExtStr;
            ExtMacroInfo = buttonInfo.ExtMacroInfo;
        }
    }

    /// <summary>
    /// One key code plus the modifier flags to combine with it.
    /// </summary>
    public class ExtKeyInfo
    {
        public int Code { get; set; }
        public bool Ctrl { get; set; }
        public bool Shift { get; set; }
        public bool Alt { get; set; }
        public bool Win { get; set; }
    }

    /// <summary>
    /// The button bindings of one layer. Buttons has no initializer, so it is null until assigned.
    /// </summary>
    public class LayerButtons
    {
        public ButtonLayer ButtonLayer { get; set; }
        public ButtonInfo[] Buttons { get; set; }
    }

    //主编辑高级104功能
    public class ExtAdvancedClick
    {
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string FuncName => ButtonFunc.ToString();
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string FuncText => ButtonFunc.GetText();

        public bool Shift { get; set; }
        public bool Ctrl { get; set; }
        public bool Alt { get; set; }
        public bool Win { get; set; }
        /// <summary>
        /// A new advanced click starts as a left mouse click with no modifiers.
        /// </summary>
        public ButtonFunc ButtonFunc { get; set; } = ButtonFunc.Mouse_LeftClick;
    }

    //宏功能包含信息
    public class ExtMacroInfo
    {
        public string MacroId { get; set; }
        public long Time { get; set; }      //绑定时间戳
        public string UIExtStr { get; set; }            //额外数据
    }
}
