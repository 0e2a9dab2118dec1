/*
 * Binds one gesture type to a button menu and function, with optional advanced-click, key or
 * string payloads, in the same way ButtonInfo binds a button. The derived Name and Text properties
 * read from the three enum values. Clear empties all three payloads but keeps the binding itself.
 */
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums;
using Extension = RenmeBex.Com.Lib.Extension;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button
{
    public class GestureInfo
    {
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string ButtonMenuName => ButtonMenu.ToString();
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string ButtonMenuText => ButtonMenu.GetText();
        public ButtonMenu ButtonMenu { get; set; } = ButtonMenu.NULL;
        /// <summary>
        /// No initializer; the constructor is the only place in this class that sets it.
        /// </summary>
        public ButtonFunc ButtonFunc { get; set; }
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string FuncName
        {
            get
            {
                // An unset function gives an empty name instead of the text "NULL"; FuncText still
                // calls GetText on the NULL value.
                if (ButtonFunc != ButtonFunc.NULL)
                {
                    return ButtonFunc.ToString();
                }
                return string.Empty;
            }
        }
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string FuncText => ButtonFunc.GetText();
        public GestureType GestureType { get; set; }
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string GestureName => GestureType.ToString();
        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string GestureText => GestureType.GetText();
        public ExtAdvancedClick ExtAdvancedClick { get; set; }
        public ExtKeyInfo ExtKeyInfo { get; set; }   //按键
        public string ExtStr { get; set; }      //其它功能数据
        /// <summary>
        /// The only constructor, so every GestureInfo is created with its gesture, menu and
        /// function given explicitly.
        /// </summary>
        public GestureInfo(GestureType gestureType, ButtonMenu menu, ButtonFunc funcType)
        {
            this.ButtonMenu = menu;
            this.ButtonFunc = funcType;
            GestureType = gestureType;
        }
        /// <summary>
        /// Unlike ButtonInfo.Clear, this also drops ExtAdvancedClick. Gesture, menu and function
        /// stay as they are.
        /// </summary>
        public void Clear()
        {
            ExtKeyInfo = default;
            ExtStr = default;
            ExtAdvancedClick = default;
        }
    }
}
