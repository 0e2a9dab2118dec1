using System;
using System.Collections.Generic;
using System.Linq;

using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.Mac.Lib.Input;
using static RenmeBex.Mac.Lib.Input.MacInputApi;

namespace RenmeBex.KeyLink.Base.Lib.HotKey;

/// <summary>
/// Holds hotkeys keyed by string id. Matching happens inside a Mac input event handler rather than
/// through system-level hotkey registration.
/// </summary>
public class MacHotKeyMgr : HotKeyMgr
{
    /// <summary>
    /// A string id is unique in this dictionary, and registration also refuses a key and modifier
    /// combination that is already taken.
    /// </summary>
    private readonly Dictionary<string, HotKeyRecord> _hotKeyRecordDic = [];
    public override void Start()
    {
        // Registration order matters here: hotkeys are matched only after this handler has been
        // registered with DeviceHook.
        DeviceHook.Instance.RegMacInputEventHandler(KeyHandler, 1);
    }

    /// <summary>
    /// Returning true marks the event as handled by a hotkey, and returning false lets it pass on.
    /// </summary>
    private bool KeyHandler(string path, IntPtr proxy, CGEventType type, IntPtr evt, IntPtr refcon)
    {
        // Only key events are considered. Mouse and other event types always pass on.
        if (type != CGEventType.KeyDown && type != CGEventType.KeyUp)
            return false;
        var down = type == CGEventType.KeyDown;
        var key = CGEventGetIntegerValueField(evt, CGEventField.Keycode).Parse<KeyCode>();
        var modify = CGEventGetFlags(evt);

        // A key press matches only when its modifier set is the same as the hotkey's. For example,
        // Cmd+Shift+S does not trigger a hotkey registered as Cmd+S.
        var find = _hotKeyRecordDic.Values.FirstOrDefault(x => x.Key == key && EqualsModifiers(x.Modifiers, modify));

        if (find.IsNull())
            return false;

        // Both the key-down and key-up of a matched combination are reported as handled, but the
        // action runs only on key-down. Each press fires the action once.
        if (down)
        {
            find.Action?.Invoke();
        }

        return true;
    }

    public override void RemoveHotKey(string strId)
    {
        _hotKeyRecordDic.Remove(strId);
    }


    /// <summary>
    /// Compares the modifiers by exact value. This is stricter than the key handler, which compares
    /// only the listed modifier bits.
    /// </summary>
    public override bool IsHotkeyRegistered(int keyValue, bool command, bool ctrl, bool shift, bool option)
    {
        var keyCode = KeyCodeConvert.Convert(keyValue);
        var modifiers = GetCGEventFlags(option, ctrl, shift, command);
        
        return _hotKeyRecordDic.Values.Any(x => x.Key == keyCode && x.Modifiers == modifiers);
    }

    public override bool RegisterHotKey(string strId, int keyValue, bool option, bool ctrl, bool shift, bool command, Action action)
    {
        // Refuses duplicates before storing anything, so a failed call leaves the existing records
        // unchanged.
        if (IsHotkeyRegistered(keyValue, command, ctrl, shift, option))
            return false;

        if (_hotKeyRecordDic.ContainsKey(strId))
            return false;


        var keyCode = KeyCodeConvert.Convert(keyValue);
        var modifiers = GetCGEventFlags(option, ctrl, shift, command);
        var record = new HotKeyRecord
                     {
                         Key = keyCode,
                         Modifiers = modifiers,

                         Action = action,
                     };
        _hotKeyRecordDic[strId] = record;
        return true;
    }

    /// <summary>
    /// Registers each entry in turn and skips any whose combination or id is already taken. It
    /// returns only the ids that were actually added, so the caller can tell which ones were
    /// skipped.
    /// </summary>
    public override List<string> RegisterHotKey(List<HotKeyReg> list)
    {
        List<string> addedIds = [];
        foreach (var reg in list)
        {
            if (IsHotkeyRegistered(reg.KeyValue, reg.Alt, reg.Ctrl, reg.Shift, reg.Win))
                continue;
            var strId = reg.StrId;
            if (_hotKeyRecordDic.ContainsKey(strId))
                continue;
            var keyCode = KeyCodeConvert.Convert(reg.KeyValue);
            var modifiers = GetCGEventFlags(reg.Win, reg.Ctrl, reg.Shift, reg.Alt);
            var record = new HotKeyRecord
                         {
                             Key = keyCode,
                             Modifiers = modifiers,
                             
                             Action = reg.Action,
                         };
            _hotKeyRecordDic[strId] = record;

            addedIds.Add(strId);
        }
        return addedIds;
    }

    public override void RemoveHotKey(List<string> strIdList)
    {
        strIdList.ForEach(x => _hotKeyRecordDic.Remove(x));
    }
    /// <summary>
    /// Builds only the Option, Control, Shift and Command bits. No other flag is ever set on a
    /// stored record.
    /// </summary>
    private static CGEventFlags GetCGEventFlags(bool option, bool ctrl, bool shift, bool command)
    {
        var flag = (CGEventFlags)0;
        if (option)
        {
            flag |= CGEventFlags.Alternate;
        }

        if (ctrl)
        {
            flag |= CGEventFlags.Control;
        }

        if (shift)
        {
            flag |= CGEventFlags.Shift;
        }

        if (command)
        {
            flag |= CGEventFlags.Command;
        }
        return flag;
    }
    /// <summary>
    /// Also compares the Help, Fn and Caps Lock (AlphaShift) bits. Stored records never carry these
    /// bits, so a key pressed while any of them is set matches no hotkey. For example, a hotkey
    /// does not fire while Caps Lock is on.
    /// </summary>
    private static bool EqualsModifiers(CGEventFlags a, CGEventFlags b)
    {
        if (a.HasFlag(CGEventFlags.Alternate) != b.HasFlag(CGEventFlags.Alternate)) return false;
        if (a.HasFlag(CGEventFlags.Command) != b.HasFlag(CGEventFlags.Command)) return false;
        if (a.HasFlag(CGEventFlags.Control) != b.HasFlag(CGEventFlags.Control)) return false;
        if (a.HasFlag(CGEventFlags.Shift) != b.HasFlag(CGEventFlags.Shift)) return false;
        if (a.HasFlag(CGEventFlags.Help) != b.HasFlag(CGEventFlags.Help)) return false;
        if (a.HasFlag(CGEventFlags.Fn) != b.HasFlag(CGEventFlags.Fn)) return false;

        if (a.HasFlag(CGEventFlags.AlphaShift) != b.HasFlag(CGEventFlags.AlphaShift)) return false;
        return true;
    }
}

public class HotKeyRecord
{
    public Action Action { get; set; }
    public KeyCode Key { get; set; }
    public CGEventFlags Modifiers { get; set; }
}
