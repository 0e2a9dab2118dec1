/*
 * Holds one hotkey registration: a string id, a key value, four modifier flags, and the Action to
 * run when it fires.
 */
using System;

namespace RenmeBex.KeyLink.Base.Lib.HotKey
{
    public class HotKeyReg
    {
        public string StrId { get; set; } = null!;
        public int KeyValue { get; set; }
        public bool Alt { get; set; }
        public bool Ctrl { get; set; }
        public bool Shift { get; set; }
        public bool Win { get; set; }

        public Action Action { get; set; } = null!;
    }
}
