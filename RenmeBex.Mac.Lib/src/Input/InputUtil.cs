using System;
using System.Collections.Generic;
using System.Linq;
using static RenmeBex.Mac.Lib.Input.MacInputApi;

namespace RenmeBex.Mac.Lib.Input;

/// <summary>
/// Posts keyboard, mouse, scroll, text and gesture events through CoreGraphics. Every posted
/// CGEvent carries a user-data marker (kCGEventSourceUserData), so the event tap can tell the
/// program's own events from the user's input. Keys pressed and not yet released are remembered
/// for ReleaseAllKeys, and the modifiers among them are set as flags on every key event.
/// </summary>
public static class InputUtil
{
    /// <summary>
    /// The marker of the program's own events, for the calls that take none.
    /// </summary>
    private const long ExtraInfo = 0x60E0C248;

    private const int kCGSEventRotate = 18;
    private const int kCGSEventMagnify = 30;
    private const int kCGSEventSmartMagnify = 32;
    private const int kIOHIDEventTypeRotation = 5;
    private const int kIOHIDEventTypeZoom = 8;

    private static readonly object _lock = new();
    private static readonly HashSet<KeyCode> _pressedKeys = [];

    private static readonly Dictionary<KeyCode, CGEventFlags> _modifierKeys = new()
    {
        { KeyCode.LeftCommand, CGEventFlags.kCGEventFlagMaskCommand },
        { KeyCode.RightCommand, CGEventFlags.kCGEventFlagMaskCommand },
        { KeyCode.LeftControl, CGEventFlags.kCGEventFlagMaskControl },
        { KeyCode.RightControl, CGEventFlags.kCGEventFlagMaskControl },
        { KeyCode.LeftOption, CGEventFlags.kCGEventFlagMaskAlternate },
        { KeyCode.RightOption, CGEventFlags.kCGEventFlagMaskAlternate },
        { KeyCode.LeftShift, CGEventFlags.kCGEventFlagMaskShift },
        { KeyCode.RightShift, CGEventFlags.kCGEventFlagMaskShift },
    };

    /// <summary>
    /// Presses the modifier keys of flags, presses and releases the key, then releases the
    /// modifiers in reverse order.
    /// </summary>
    public static void SendShortcutKey(KeyCode key, CGEventFlags flags)
    {
        SendShortcutKey(key, true, flags);
        SendShortcutKey(key, false, flags);
        foreach (var modifier in ModifierKeysOf(flags).Reverse())
        {
            PostKey(modifier, false, 0, ExtraInfo);
        }
    }

    /// <summary>
    /// On down, presses the modifier keys of flags and then the key; on up, releases only the key,
    /// so the modifiers stay held (e.g. Command for the app switcher) until released on their own.
    /// </summary>
    public static void SendShortcutKey(KeyCode key, bool isDown, CGEventFlags flags)
    {
        if (isDown)
        {
            foreach (var modifier in ModifierKeysOf(flags))
            {
                PostKey(modifier, true, 0, ExtraInfo);
            }
        }
        PostKey(key, isDown, flags, ExtraInfo);
    }

    public static void SendKeyboardKey(KeyCode key, bool isDown, long extraInfo)
    {
        PostKey(key, isDown, 0, extraInfo);
    }

    /// <summary>
    /// Presses or releases a mouse button where the cursor is.
    /// </summary>
    public static void SendMouseKey(CGMouseButton button, bool isDown, long extraInfo)
    {
        PostMouse(button, isDown, 1, extraInfo);
    }

    /// <summary>
    /// Clicks clickCount times with a rising click state, so 2 is one double click and 3 one
    /// triple click.
    /// </summary>
    public static void SendMouseKey(CGMouseButton button, int clickCount)
    {
        for (var i = 1; i <= clickCount; i++)
        {
            PostMouse(button, true, i, ExtraInfo);
            PostMouse(button, false, i, ExtraInfo);
        }
    }

    /// <summary>
    /// Presses and releases a media or brightness key as a system-defined event. These go through
    /// the HID system (IOHIDPostEvent), which has no user-data field.
    /// </summary>
    public static void SendSpecialKey(MacSpecialKeyType type)
    {
        var connect = NXOpenEventStatus();
        foreach (var state in new[] { NX_KEYDOWN, NX_KEYUP })
        {
            var data = new NXEventDataCompound
            {
                subType = NX_SUBTYPE_AUX_CONTROL_BUTTONS,
                misc0 = ((int)type << 16) | (state << 8),
            };
            IOHIDPostEvent(connect, NX_SYSDEFINED, default, ref data, kNXEventDataVersion, 0, 0);
        }
    }

    /// <summary>
    /// Types the text as key events carrying the characters, 20 UTF-16 units per event.
    /// </summary>
    public static void SendUnicode(string text)
    {
        for (var i = 0; i < text.Length; i += 20)
        {
            var part = text.Substring(i, Math.Min(20, text.Length - i));
            foreach (var down in new[] { true, false })
            {
                var evt = CGEventCreateKeyboardEvent(IntPtr.Zero, 0, down);
                CGEventKeyboardSetUnicodeString(evt, (nuint)part.Length, part);
                Post(evt, ExtraInfo);
            }
        }
    }

    /// <summary>
    /// Scrolls by lines: negative vertical scrolls up, positive horizontal scrolls right.
    /// </summary>
    public static void SendInputMouseWheelEvent(int vertical, int horizontal)
    {
        Post(CGEventCreateScrollWheelEvent2(IntPtr.Zero, kCGScrollEventUnitLine, 2, -vertical, -horizontal, 0), ExtraInfo);
    }

    /// <summary>
    /// Posts one step of a pinch (trackpad magnify gesture); magnification is the change of scale.
    /// </summary>
    public static void PostMagnificationEventWithMagnification(PhaseEventType phase, double magnification)
    {
        PostGesture(kCGSEventMagnify, kIOHIDEventTypeZoom, phase, CGEventField.kCGEventGestureZoomValue, magnification);
    }

    /// <summary>
    /// Posts one step of a two-finger rotation; rotation is in degrees, positive counter-clockwise.
    /// </summary>
    public static void PostRotationEventWithRotation(PhaseEventType phase, double rotation)
    {
        PostGesture(kCGSEventRotate, kIOHIDEventTypeRotation, phase, CGEventField.kCGEventGestureRotationValue, rotation);
    }

    /// <summary>
    /// Posts a smart zoom (two-finger double tap).
    /// </summary>
    public static void PostSmartZoomEvent()
    {
        var evt = CGEventCreate(IntPtr.Zero);
        CGEventSetIntegerValueField(evt, CGEventField.kCGSEventTypeField, kCGSEventSmartMagnify);
        CGEventSetIntegerValueField(evt, CGEventField.kCGEventGestureHIDType, kIOHIDEventTypeZoom);
        Post(evt, ExtraInfo);
    }

    /// <summary>
    /// Posts a flags-changed event with no modifier set, so no modifier stays in effect.
    /// </summary>
    public static void ClearModifiersFlags()
    {
        var evt = CGEventCreate(IntPtr.Zero);
        CGEventSetType(evt, CGEventType.kCGEventFlagsChanged);
        CGEventSetFlags(evt, 0);
        Post(evt, ExtraInfo);
    }

    /// <summary>
    /// Releases every key and modifier pressed through this class and not released yet.
    /// </summary>
    public static void ReleaseAllKeys()
    {
        List<KeyCode> keys;
        lock (_lock)
        {
            keys = _pressedKeys.ToList();
        }
        foreach (var key in keys)
        {
            PostKey(key, false, 0, ExtraInfo);
        }
    }

    /// <summary>
    /// Moves the cursor to (x, y) with a mouse event of the given type (moved or dragged).
    /// </summary>
    public static void MoveMouse(double x, double y, CGEventType type)
    {
        var button = type switch
        {
            CGEventType.kCGEventRightMouseDragged => CGMouseButton.Right,
            CGEventType.kCGEventOtherMouseDragged => CGMouseButton.Middle,
            _ => CGMouseButton.Left,
        };
        Post(CGEventCreateMouseEvent(IntPtr.Zero, type, new AppKitApi.CGPoint { x = x, y = y }, button), ExtraInfo);
    }

    private static IEnumerable<KeyCode> ModifierKeysOf(CGEventFlags flags)
    {
        if (flags.HasFlag(CGEventFlags.kCGEventFlagMaskCommand)) yield return KeyCode.Command;
        if (flags.HasFlag(CGEventFlags.kCGEventFlagMaskControl)) yield return KeyCode.Control;
        if (flags.HasFlag(CGEventFlags.kCGEventFlagMaskAlternate)) yield return KeyCode.Option;
        if (flags.HasFlag(CGEventFlags.kCGEventFlagMaskShift)) yield return KeyCode.Shift;
    }

    /// <summary>
    /// Posts one key event whose flags are the given ones plus those of the modifiers held after it.
    /// </summary>
    private static void PostKey(KeyCode key, bool isDown, CGEventFlags flags, long extraInfo)
    {
        lock (_lock)
        {
            if (isDown)
                _pressedKeys.Add(key);
            else
                _pressedKeys.Remove(key);
            foreach (var held in _pressedKeys)
            {
                if (_modifierKeys.TryGetValue(held, out var flag))
                    flags |= flag;
            }
        }
        var evt = CGEventCreateKeyboardEvent(IntPtr.Zero, key, isDown);
        CGEventSetFlags(evt, flags);
        Post(evt, extraInfo);
    }

    private static void PostMouse(CGMouseButton button, bool isDown, int clickState, long extraInfo)
    {
        var type = button switch
        {
            CGMouseButton.Left => isDown ? CGEventType.kCGEventLeftMouseDown : CGEventType.kCGEventLeftMouseUp,
            CGMouseButton.Right => isDown ? CGEventType.kCGEventRightMouseDown : CGEventType.kCGEventRightMouseUp,
            _ => isDown ? CGEventType.kCGEventOtherMouseDown : CGEventType.kCGEventOtherMouseUp,
        };
        var current = CGEventCreate(IntPtr.Zero);
        var location = CGEventGetLocation(current);
        CFRelease(current);
        var evt = CGEventCreateMouseEvent(IntPtr.Zero, type, location, button);
        CGEventSetIntegerValueField(evt, CGEventField.kCGMouseEventClickState, clickState);
        Post(evt, extraInfo);
    }

    private static void PostGesture(int eventType, int hidType, PhaseEventType phase, CGEventField valueField, double value)
    {
        var evt = CGEventCreate(IntPtr.Zero);
        CGEventSetIntegerValueField(evt, CGEventField.kCGSEventTypeField, eventType);
        CGEventSetIntegerValueField(evt, CGEventField.kCGEventGestureHIDType, hidType);
        // kCGSGesturePhaseBegan, Changed and Ended.
        CGEventSetIntegerValueField(evt, CGEventField.kCGEventGesturePhase, phase switch
        {
            PhaseEventType.Begin => 1,
            PhaseEventType.Changed => 2,
            _ => 4,
        });
        CGEventSetDoubleValueField(evt, valueField, value);
        Post(evt, ExtraInfo);
    }

    /// <summary>
    /// Marks the event with extraInfo, posts it at the HID level and releases it.
    /// </summary>
    private static void Post(IntPtr evt, long extraInfo)
    {
        CGEventSetIntegerValueField(evt, CGEventField.kCGEventSourceUserData, extraInfo);
        CGEventPost(kCGHIDEventTap, evt);
        CFRelease(evt);
    }
}
