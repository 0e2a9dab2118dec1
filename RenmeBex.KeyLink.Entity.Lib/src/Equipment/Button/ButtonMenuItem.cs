/*
 * Builds menu entries that can own child entries. ButtonMenuItem copies the identity fields of an
 * EnumItem and collects children from plain EnumItem lists, from SupportButtonFunc lists or from
 * SupportMacroFunc lists. Function entries are wrapped as ExtEnumItem, which also carries the
 * extra payload, the menu as an int and a default flag.
 */
using System.Collections.Generic;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button
{
    public class ButtonMenuItem : EnumItem
    {
        /// <summary>
        /// Typed as object because it holds both plain EnumItem entries and ExtEnumItem wrappers.
        /// The private setter means callers can only add to the list, not replace it.
        /// </summary>
        public List<object> ChildList { get; private set; } = new List<object>();

        public ButtonMenuItem()
        {

        }

        public ButtonMenuItem(EnumItem item)
        {
            // Copies only Name, Value and Text; ChildList starts empty.
            Name = item.Name; Value = item.Value; Text = item.Text;
        }

        public void AddChildMenu(List<EnumItem> list)
        {
            // A null list is ignored instead of throwing.
            if (list == null) return;
            ChildList.AddRange(list);
        }

        public void AddChildMenu(List<SupportButtonFunc> list)
        {
            if (list == null) return;
            foreach (var item in list)
            {
                // Each button function becomes an ExtEnumItem that keeps the item's Ext payload,
                // its ButtonMenu converted through ToInt32, and its own IsDefault flag.
                ChildList.Add(new ExtEnumItem(item.ButtonFunc.GetItem(), item.Ext, item.ButtonMenu.ToInt32(), item.IsDefault));
            }
        }

        public void AddChildMenu(List<SupportMacroFunc> list)
        {
            if (list == null) return;
            foreach (var item in list)
            {
                // Macro functions carry no default flag of their own, so each one is added with
                // IsDefault set to false.
                ChildList.Add(new ExtEnumItem(item.ButtonFunc.GetItem(), item.Ext, item.ButtonMenu.ToInt32(), false));
            }
        }
    }

    public class ExtEnumItem : EnumItem
    {
        public object ExtData { get; set; }
        public bool IsDefault { get; set; }
        public int Menu { get; set; }

        public ExtEnumItem(EnumItem item, object extData, int menu, bool isDefault)
        {
            Name = item.Name;
            Value = item.Value;
            Text = item.Text;
            Menu = menu;
            IsDefault = isDefault;

            ExtData = extData;
        }
    }
}
