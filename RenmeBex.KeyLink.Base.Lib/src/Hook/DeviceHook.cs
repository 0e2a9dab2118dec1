using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RenmeBex.KeyLink.Base.Lib.Hook.Handlers;
using RenmeBex.KeyLink.Base.Lib.Hook.Mac;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.Log.Lib;
using RenmeBex.Mac.Lib;
using RenmeBex.Mac.Lib.Input;
using RenmeBex.Mac.Lib.Usb;
using static RenmeBex.Mac.Lib.Input.MacInputApi;

namespace RenmeBex.KeyLink.Base.Lib.Hook;

/// <summary>
/// 设备输入钩子
/// A CGEventTap on its own run loop thread hands every key, mouse button, move and scroll event to
/// the registered handlers, highest Index first; the first handler returning true swallows the
/// event. An IOHIDManager on the same run loop tells which HID device produced the input, so each
/// handler gets that device's lower-case key in the format of Global.HidList. Events the program
/// posts itself (user data 0x60E0C248) go to no handler.
/// </summary>
public class DeviceHook : IDisposable
{
    /// <summary>
    /// 单例
    /// </summary>
    public static DeviceHook Instance { get; } = new();

    /// <summary>
    /// The marker InputUtil sets on the program's own events.
    /// </summary>
    private const long ExtraInfo = 0x60E0C248;

    private readonly object _lock = new();

    private enum HandlerKind
    {
        MouseClick,
        KeyboardClick,
        MouseMove,
        MouseScroll,
        MacInput,
    }

    /// <summary>
    /// Handler holders of every kind in registration order; equal Index keeps this order.
    /// </summary>
    private readonly List<(HandlerKind Kind, object Handler)> _handlers = [];

    private Action<bool> _capsLockNotice;
    private Action<bool> _numLockNotice;
    private Action<bool> _scrollLockNotice;
    private bool _capsLock;
    private bool _numLock;
    private bool _scrollLock;

    /// <summary>
    /// Modifier keys held now, to tell the press from the release in flags-changed events.
    /// </summary>
    private readonly HashSet<KeyCode> _heldModifiers = [];

    /// <summary>
    /// Device keys of the last HID input of a keyboard and of a pointing device.
    /// </summary>
    private string _keyboardPath = string.Empty;
    private string _pointerPath = string.Empty;
    private readonly Dictionary<IntPtr, string> _devicePaths = [];

    private Thread _thread;
    private IntPtr _runLoop;
    private IntPtr _tap;

    /// <summary>
    /// Kept referenced while registered, so the thunks native code calls are not collected.
    /// </summary>
    private readonly CGEventTapCallBack _tapCallback;
    private readonly IOKitApi.IOHIDValueCallback _valueCallback;

    private DeviceHook()
    {
        _tapCallback = TapCallback;
        _valueCallback = ValueCallback;
    }

    /// <summary>
    /// Ctrl 是否按下
    /// </summary>
    public bool IsPressCtrl { get; private set; }

    public void SetPressCtrl(bool isPress)
    {
        IsPressCtrl = isPress;
    }

    #region - 启动/释放 -

    /// <summary>
    /// 开始监听
    /// Starts the hook thread once; returns when its tap is in place.
    /// </summary>
    public void Start()
    {
        using var ready = new ManualResetEventSlim();
        lock (_lock)
        {
            if (_thread != null)
                return;
            _thread = new Thread(() => Run(ready)) { IsBackground = true, Name = "DeviceHook" };
            _thread.Start();
        }
        ready.Wait();
    }

    private void Run(ManualResetEventSlim ready)
    {
        try
        {
            _runLoop = IOKitApi.CFRunLoopGetCurrent();
            var mode = IOKitApi.CFStringCreate("kCFRunLoopCommonModes");

            // The HID manager only tells the device of the input; the tap sees and swallows it.
            var manager = IOKitApi.IOHIDManagerCreate(IntPtr.Zero, 0);
            IOKitApi.IOHIDManagerSetDeviceMatching(manager, IntPtr.Zero);
            IOKitApi.IOHIDManagerRegisterInputValueCallback(manager, _valueCallback, IntPtr.Zero);
            IOKitApi.IOHIDManagerScheduleWithRunLoop(manager, _runLoop, mode);
            IOKitApi.IOHIDManagerOpen(manager, 0);

            _tap = CGEventTapCreate(kCGSessionEventTap, kCGHeadInsertEventTap, kCGEventTapOptionDefault,
                kCGEventMaskForAllEvents, _tapCallback, IntPtr.Zero);
            if (_tap == IntPtr.Zero)
            {
                // No accessibility permission: nothing can be watched.
                ZLog.Error("DeviceHook: CGEventTapCreate failed");
                ready.Set();
                return;
            }

            var source = CFMachPortCreateRunLoopSource(IntPtr.Zero, _tap, 0);
            CFRunLoopAddSource(_runLoop, source, mode);
            CGEventTapEnable(_tap, true);
            ready.Set();
            IOKitApi.CFRunLoopRun();
        }
        catch (Exception ex)
        {
            ZLog.Error(ex);
            ready.Set();
        }
    }

    /// <summary>
    /// 释放
    /// Stops the tap and its run loop; the handlers stay registered.
    /// </summary>
    public void Dispose()
    {
        lock (_lock)
        {
            if (_tap != IntPtr.Zero)
                CGEventTapEnable(_tap, false);
            if (_runLoop != IntPtr.Zero)
                CFRunLoopStop(_runLoop);
            _tap = IntPtr.Zero;
            _runLoop = IntPtr.Zero;
            _thread = null;
        }
    }

    #endregion

    #region - 注册 -

    public string RegMouseClickHandler(Func<string, ButtonType, bool, bool> func, int index)
    {
        var handler = new DeviceClickHandler(index, func) { UUID = Guid.NewGuid().ToString() };
        Add(HandlerKind.MouseClick, handler);
        return handler.UUID;
    }

    public string RegKeyboardClickHandler(Func<string, ButtonType, bool, bool> func, int index)
    {
        var handler = new DeviceClickHandler(index, func) { UUID = Guid.NewGuid().ToString() };
        Add(HandlerKind.KeyboardClick, handler);
        return handler.UUID;
    }

    public string RegMouseMoveHandler(Func<string, int, int, int, int, bool, bool> func, int index)
    {
        var handler = new MouseMoveHandler(index, func) { UUID = Guid.NewGuid().ToString() };
        Add(HandlerKind.MouseMove, handler);
        return handler.UUID;
    }

    public string RegMouseScrollHandler(Func<string, int, bool, bool> func, int index)
    {
        var handler = new MouseScrollHandler(index, func) { UUID = Guid.NewGuid().ToString() };
        Add(HandlerKind.MouseScroll, handler);
        return handler.UUID;
    }

    public string RegMacInputEventHandler(Func<string, nint, CGEventType, nint, nint, bool> func, int index)
    {
        var handler = new MacInputEventHandler(index, func) { UUID = Guid.NewGuid().ToString() };
        Add(HandlerKind.MacInput, handler);
        return handler.UUID;
    }

    private void Add(HandlerKind kind, object handler)
    {
        lock (_lock)
        {
            _handlers.Add((kind, handler));
        }
    }

    /// <summary>
    /// 移除监听; null or an unknown id removes nothing.
    /// </summary>
    public void RemoveRegHandler(string uuid)
    {
        if (uuid == null)
            return;
        lock (_lock)
        {
            _handlers.RemoveAll(x => UUIDOf(x.Handler) == uuid);
        }
    }

    public void RegCapsLockNotice(Action<bool> action)
    {
        _capsLockNotice += action;
    }

    public void RegNumLockNotice(Action<bool> action)
    {
        _numLockNotice += action;
    }

    public void RegScrollLockNotice(Action<bool> action)
    {
        _scrollLockNotice += action;
    }

    #endregion

    #region - 事件分发 -

    private static string UUIDOf(object handler) => handler switch
    {
        DeviceClickHandler h => h.UUID,
        MouseMoveHandler h => h.UUID,
        MouseScrollHandler h => h.UUID,
        MacInputEventHandler h => h.UUID,
        _ => null,
    };

    private static int IndexOf(object handler) => handler switch
    {
        DeviceClickHandler h => h.Index,
        MouseMoveHandler h => h.Index,
        MouseScrollHandler h => h.Index,
        MacInputEventHandler h => h.Index,
        _ => 0,
    };

    /// <summary>
    /// Calls the handlers call takes (it answers null for the others), highest Index first, until
    /// one returns true.
    /// </summary>
    private bool Dispatch(Func<HandlerKind, object, bool?> call)
    {
        (HandlerKind Kind, object Handler)[] handlers;
        lock (_lock)
        {
            handlers = _handlers.ToArray();
        }
        foreach (var (kind, handler) in handlers.OrderByDescending(x => IndexOf(x.Handler)))
        {
            if (call(kind, handler) == true)
                return true;
        }
        return false;
    }

    private IntPtr TapCallback(IntPtr proxy, CGEventType type, IntPtr evt, IntPtr refcon)
    {
        try
        {
            if (type is CGEventType.kCGEventTapDisabledByTimeout or CGEventType.kCGEventTapDisabledByUserInput)
            {
                CGEventTapEnable(_tap, true);
                return evt;
            }
            if (CGEventGetIntegerValueField(evt, CGEventField.kCGEventSourceUserData) == ExtraInfo)
                return evt;
            return Handle(proxy, type, evt, refcon) ? IntPtr.Zero : evt;
        }
        catch (Exception ex)
        {
            ZLog.Error(ex);
            return evt;
        }
    }

    private bool Handle(IntPtr proxy, CGEventType type, IntPtr evt, IntPtr refcon)
    {
        switch (type)
        {
            case CGEventType.KeyDown:
            case CGEventType.KeyUp:
            {
                var code = (KeyCode)CGEventGetIntegerValueField(evt, CGEventField.Keycode);
                var isPress = type == CGEventType.KeyDown;
                if (isPress)
                    NoticeLock(MacButtonTypeConvert.ToButtonType(code));
                return DispatchKey(_keyboardPath, code, isPress, proxy, type, evt, refcon);
            }
            case CGEventType.kCGEventFlagsChanged:
            {
                var code = (KeyCode)CGEventGetIntegerValueField(evt, CGEventField.Keycode);
                var flags = CGEventGetFlags(evt);
                IsPressCtrl = flags.HasFlag(CGEventFlags.Control);
                if (code == KeyCode.CapsLock)
                {
                    // One flags-changed event a press, carrying the new lock state.
                    var isOn = flags.HasFlag(CGEventFlags.AlphaShift);
                    if (isOn != _capsLock)
                    {
                        _capsLock = isOn;
                        _capsLockNotice?.Invoke(isOn);
                    }
                    var pressed = DispatchKey(_keyboardPath, code, true, proxy, type, evt, refcon);
                    return DispatchKey(_keyboardPath, code, false, proxy, type, evt, refcon) || pressed;
                }
                var isPress = ModifierFlagOf(code) is { } flag && flags.HasFlag(flag) && !_heldModifiers.Contains(code);
                if (isPress)
                    _heldModifiers.Add(code);
                else
                    _heldModifiers.Remove(code);
                return DispatchKey(_keyboardPath, code, isPress, proxy, type, evt, refcon);
            }
            case CGEventType.kCGEventLeftMouseDown:
            case CGEventType.kCGEventLeftMouseUp:
            case CGEventType.kCGEventRightMouseDown:
            case CGEventType.kCGEventRightMouseUp:
            case CGEventType.kCGEventOtherMouseDown:
            case CGEventType.kCGEventOtherMouseUp:
            {
                var button = type switch
                {
                    CGEventType.kCGEventLeftMouseDown or CGEventType.kCGEventLeftMouseUp => ButtonType.MouseLeftClick,
                    CGEventType.kCGEventRightMouseDown or CGEventType.kCGEventRightMouseUp => ButtonType.MouseRightClick,
                    _ => CGEventGetIntegerValueField(evt, CGEventField.kCGMouseEventButtonNumber) switch
                    {
                        2 => ButtonType.MouseScrollClick,
                        3 => ButtonType.MouseBackward,
                        4 => ButtonType.MouseForward,
                        _ => (ButtonType)(-1),
                    },
                };
                var isPress = type is CGEventType.kCGEventLeftMouseDown or CGEventType.kCGEventRightMouseDown
                    or CGEventType.kCGEventOtherMouseDown;
                var path = _pointerPath;
                return Dispatch((kind, h) => h switch
                {
                    DeviceClickHandler c when kind == HandlerKind.MouseClick && (int)button >= 0 => c.Predicate(path, button, isPress),
                    MacInputEventHandler m => m.Predicate(path, proxy, type, evt, refcon),
                    _ => null,
                });
            }
            case CGEventType.kCGEventMouseMoved:
            case CGEventType.kCGEventLeftMouseDragged:
            case CGEventType.kCGEventRightMouseDragged:
            case CGEventType.kCGEventOtherMouseDragged:
            {
                var p = CGEventGetLocation(evt);
                var dx = (int)CGEventGetIntegerValueField(evt, CGEventField.kCGMouseEventDeltaX);
                var dy = (int)CGEventGetIntegerValueField(evt, CGEventField.kCGMouseEventDeltaY);
                var path = _pointerPath;
                // The tap's deltas are the device's own movement, so they count as raw data.
                return Dispatch((_, h) => h switch
                {
                    MouseMoveHandler m => m.Predicate(path, (int)p.x, (int)p.y, dx, dy, true),
                    MacInputEventHandler m => m.Predicate(path, proxy, type, evt, refcon),
                    _ => null,
                });
            }
            case CGEventType.kCGEventScrollWheel:
            {
                // One line is 120, positive up or right, as the handlers expect.
                var vertical = (int)CGEventGetIntegerValueField(evt, CGEventField.kCGScrollWheelEventDeltaAxis1);
                var horizontal = -(int)CGEventGetIntegerValueField(evt, CGEventField.kCGScrollWheelEventDeltaAxis2);
                var isHorizontal = vertical == 0 && horizontal != 0;
                var delta = (isHorizontal ? horizontal : vertical) * 120;
                var path = _pointerPath;
                return Dispatch((_, h) => h switch
                {
                    MouseScrollHandler s => s.Predicate(path, delta, isHorizontal),
                    MacInputEventHandler m => m.Predicate(path, proxy, type, evt, refcon),
                    _ => null,
                });
            }
            default:
            {
                var path = _pointerPath;
                return Dispatch((_, h) => h is MacInputEventHandler m ? m.Predicate(path, proxy, type, evt, refcon) : null);
            }
        }
    }

    private bool DispatchKey(string path, KeyCode code, bool isPress, IntPtr proxy, CGEventType type, IntPtr evt, IntPtr refcon)
    {
        var button = MacButtonTypeConvert.ToButtonType(code);
        return Dispatch((kind, h) => h switch
        {
            DeviceClickHandler c when kind == HandlerKind.KeyboardClick && (int)button >= 0 => c.Predicate(path, button, isPress),
            MacInputEventHandler m => m.Predicate(path, proxy, type, evt, refcon),
            _ => null,
        });
    }

    private static CGEventFlags? ModifierFlagOf(KeyCode code) => code switch
    {
        KeyCode.LeftShift or KeyCode.RightShift => CGEventFlags.Shift,
        KeyCode.LeftControl or KeyCode.RightControl => CGEventFlags.Control,
        KeyCode.LeftOption or KeyCode.RightOption => CGEventFlags.Alternate,
        KeyCode.LeftCommand or KeyCode.RightCommand => CGEventFlags.Command,
        KeyCode.ControlD => CGEventFlags.Fn,
        _ => null,
    };

    /// <summary>
    /// Num Lock (the Clear key on a Mac keyboard) and Scroll Lock toggle on each press.
    /// </summary>
    private void NoticeLock(ButtonType button)
    {
        if (button == ButtonType.NumLock)
        {
            _numLock = !_numLock;
            _numLockNotice?.Invoke(_numLock);
        }
        else if (button == ButtonType.Scroll)
        {
            _scrollLock = !_scrollLock;
            _scrollLockNotice?.Invoke(_scrollLock);
        }
    }

    /// <summary>
    /// Notes the device of each HID input: keyboard keys (page 7) for key events, buttons (page 9),
    /// X/Y/wheel (page 1) and AC Pan (page 0x0C) for mouse events.
    /// </summary>
    private void ValueCallback(IntPtr context, int result, IntPtr sender, IntPtr value)
    {
        try
        {
            var element = IOKitApi.IOHIDValueGetElement(value);
            var page = IOKitApi.IOHIDElementGetUsagePage(element);
            var usage = IOKitApi.IOHIDElementGetUsage(element);
            var device = IOKitApi.IOHIDElementGetDevice(element);
            if (page == 0x07)
                _keyboardPath = DevicePath(device);
            else if (page == 0x09 || (page == 0x01 && usage is 0x30 or 0x31 or 0x38) || (page == 0x0C && usage == 0x238))
                _pointerPath = DevicePath(device);
        }
        catch (Exception ex)
        {
            ZLog.Error(ex);
        }
    }

    /// <summary>
    /// The device's key as IOKitHelper lists it (so as Global.HidList holds it), lower case.
    /// </summary>
    private string DevicePath(IntPtr device)
    {
        if (_devicePaths.TryGetValue(device, out var path))
            return path;
        path = new HIDDevice
        {
            vid = IOKitApi.GetIntProperty(device, "VendorID"),
            pid = IOKitApi.GetIntProperty(device, "ProductID"),
            usagePage = IOKitApi.GetIntProperty(device, "PrimaryUsagePage"),
            usage = IOKitApi.GetIntProperty(device, "PrimaryUsage"),
        }.UniqueKey.ToLower();
        _devicePaths[device] = path;
        return path;
    }

    #endregion

    #region - 模拟输入 -

    /// <summary>
    /// Moves the cursor by (dx, dy), kept on the screens; x, y is where it ends.
    /// </summary>
    public void MouseMove(int dx, int dy, out int x, out int y)
    {
        var current = CGEventCreate(IntPtr.Zero);
        var p = CGEventGetLocation(current);
        IOKitApi.CFRelease(current);
        var (left, top, right, bottom) = DisplayUtil.GetScreenEdge();
        x = Math.Clamp((int)p.x + dx, left, right - 1);
        y = Math.Clamp((int)p.y + dy, top, bottom - 1);
        InputUtil.MoveMouse(x, y, CGEventType.kCGEventMouseMoved);
    }

    public void MouseClick(ButtonType button, bool isPress)
    {
        CGMouseButton? mouseButton = button switch
        {
            ButtonType.MouseLeftClick => CGMouseButton.Left,
            ButtonType.MouseRightClick => CGMouseButton.Right,
            ButtonType.MouseScrollClick => CGMouseButton.Middle,
            ButtonType.MouseBackward => CGMouseButton.kCGMouseButtonLeft1,
            ButtonType.MouseForward => CGMouseButton.kCGMouseButtonRight1,
            _ => null,
        };
        if (mouseButton.HasValue)
            InputUtil.SendMouseKey(mouseButton.Value, isPress, ExtraInfo);
    }

    /// <summary>
    /// Scrolls x / delta lines horizontally (positive right) and y / delta lines vertically
    /// (positive up); delta is one notch, 120.
    /// </summary>
    public void MouseWheel(int x, int y, int delta)
    {
        InputUtil.SendInputMouseWheelEvent(-y / delta, x / delta);
    }

    public void SetPosition(int x, int y)
    {
        CGWarpMouseCursorPosition(new AppKitApi.CGPoint { x = x, y = y });
    }

    public void KeyboardClick(ButtonType button, bool isPress)
    {
        var key = MacButtonTypeConvert.ToKeyCode(button);
        if (key != KeyCode.None)
            InputUtil.SendKeyboardKey(key, isPress, ExtraInfo);
    }

    #endregion
}
