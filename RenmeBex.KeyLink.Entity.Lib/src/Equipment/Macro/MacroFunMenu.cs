/*
 * Describes the functions a macro can offer. MacroFunMenu is a flat list of EnumItem entries.
 * SupportMacroFunc places a ButtonFunc under a macro menu type and a ButtonMenu, with an optional
 * untyped payload. ButtonMenuItem.AddChildMenu turns SupportMacroFunc entries into child
 * ExtEnumItem entries.
 */
using System.Collections.Generic;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Macro
{
    public class MacroFunMenu
    {
        public List<EnumItem> Items { get; set; } = new List<EnumItem>();
    }

    public class SupportMacroFunc
    {
        public MacroFunMenuType MacroFunMenuType { get; set; } = MacroFunMenuType.NULL;
        public ButtonMenu ButtonMenu { get; set; } = ButtonMenu.NULL;
        public ButtonFunc ButtonFunc { get; set; } = ButtonFunc.NULL;
        public object Ext { get; set; }

        /// <summary>
        /// Ext stays null in this form.
        /// </summary>
        public SupportMacroFunc(MacroFunMenuType menu, ButtonMenu buttonMenu, ButtonFunc func)
        {
            MacroFunMenuType = menu;
            ButtonMenu = buttonMenu;
            ButtonFunc = func;
        }

        /// <summary>
        /// Same as the three-argument form, but Ext is also set. There is no parameterless
        /// constructor, so each instance needs a menu type, button menu and function.
        /// </summary>
        public SupportMacroFunc(MacroFunMenuType menu, ButtonMenu buttonMenu, ButtonFunc func,object ext)
        {
            MacroFunMenuType = menu;
            ButtonMenu = buttonMenu;
            ButtonFunc = func;
            Ext = ext;
        }
    }
}
