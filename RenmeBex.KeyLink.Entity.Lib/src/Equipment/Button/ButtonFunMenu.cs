/*
 * Groups EnumItem lists under string keys in a dictionary that starts empty, so callers can add or
 * look up without a null check.
 */
using System.Collections.Generic;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button
{
    public class ButtonFunMenu
    {
        public Dictionary<string, List<EnumItem>> Items { get; set; } = new Dictionary<string, List<EnumItem>>();
    }
}
