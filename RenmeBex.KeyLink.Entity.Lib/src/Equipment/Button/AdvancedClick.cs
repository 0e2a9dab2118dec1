/*
 * Holds one modifier-key combination as four flags (Shift, Ctrl, Alt, Win) together with a list of
 * click options as EnumItem entries; the list starts empty rather than null.
 */
using System.Collections.Generic;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button
{
    public class AdvancedClick
    {
        public bool Shift { get; set; }
        public bool Ctrl { get; set; }
        public bool Alt { get; set; }
        public bool Win { get; set; }
        public List<EnumItem> Click { get; set; } = new List<EnumItem>();
    }
}
