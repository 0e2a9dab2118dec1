using System;
using System.Runtime.InteropServices;

namespace RenmeBex.Mac.Lib.Input;

/// <summary>
/// CoreGraphics event entry points and the native constants they take, for reading events from the
/// event tap and for posting keyboard, mouse, scroll and gesture events on macOS.
/// </summary>
public static class MacInputApi
{
    private const string CoreGraphicsPath = "/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics";
    private const string CoreFoundationPath = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
    private const string IOKitPath = "/System/Library/Frameworks/IOKit.framework/IOKit";

    /// <summary>
    /// CGEventType. KeyDown and KeyUp are the short names the hotkey code uses.
    /// </summary>
    public enum CGEventType : uint
    {
        kCGEventNull = 0,
        kCGEventLeftMouseDown = 1,
        kCGEventLeftMouseUp = 2,
        kCGEventRightMouseDown = 3,
        kCGEventRightMouseUp = 4,
        kCGEventMouseMoved = 5,
        kCGEventLeftMouseDragged = 6,
        kCGEventRightMouseDragged = 7,
        KeyDown = 10,
        KeyUp = 11,
        kCGEventFlagsChanged = 12,
        kCGEventScrollWheel = 22,
        kCGEventOtherMouseDown = 25,
        kCGEventOtherMouseUp = 26,
        kCGEventOtherMouseDragged = 27,
        /// <summary>Sent to a tap that took too long; the tap must be enabled again.</summary>
        kCGEventTapDisabledByTimeout = 0xFFFFFFFE,
        kCGEventTapDisabledByUserInput = 0xFFFFFFFF,
    }

    /// <summary>
    /// CGEventFlags, under the CoreGraphics names and the short names the hotkey code uses (same
    /// values).
    /// </summary>
    [Flags]
    public enum CGEventFlags : ulong
    {
        kCGEventFlagMaskAlphaShift = 0x00010000,
        kCGEventFlagMaskShift = 0x00020000,
        kCGEventFlagMaskControl = 0x00040000,
        kCGEventFlagMaskAlternate = 0x00080000,
        kCGEventFlagMaskCommand = 0x00100000,
        kCGEventFlagMaskNumericPad = 0x00200000,
        kCGEventFlagMaskHelp = 0x00400000,
        kCGEventFlagMaskSecondaryFn = 0x00800000,

        AlphaShift = kCGEventFlagMaskAlphaShift,
        Shift = kCGEventFlagMaskShift,
        Control = kCGEventFlagMaskControl,
        Alternate = kCGEventFlagMaskAlternate,
        Command = kCGEventFlagMaskCommand,
        Help = kCGEventFlagMaskHelp,
        Fn = kCGEventFlagMaskSecondaryFn,
    }

    /// <summary>
    /// CGEventField. The gesture fields above 100 are undocumented fields of the window server's
    /// event record.
    /// </summary>
    public enum CGEventField : uint
    {
        kCGMouseEventClickState = 1,
        kCGMouseEventButtonNumber = 3,
        kCGMouseEventDeltaX = 4,
        kCGMouseEventDeltaY = 5,
        Keycode = 9,
        /// <summary>Vertical scroll in lines, positive up.</summary>
        kCGScrollWheelEventDeltaAxis1 = 11,
        /// <summary>Horizontal scroll in lines, positive left.</summary>
        kCGScrollWheelEventDeltaAxis2 = 12,
        kCGEventSourceUserData = 42,
        kCGSEventTypeField = 55,
        kCGEventGestureHIDType = 110,
        kCGEventGestureZoomValue = 113,
        kCGEventGestureRotationValue = 114,
        kCGEventGesturePhase = 132,
    }

    public enum CGMouseButton : uint
    {
        Left = 0,
        Right = 1,
        Middle = 2,
        kCGMouseButtonLeft = Left,
        kCGMouseButtonRight = Right,
        kCGMouseButtonCenter = Middle,
        /// <summary>Back (other button 3).</summary>
        kCGMouseButtonLeft1 = 3,
        /// <summary>Forward (other button 4).</summary>
        kCGMouseButtonRight1 = 4,
    }

    /// <summary>
    /// Phase of a pinch or rotation sequence; each begun sequence must get an End.
    /// </summary>
    public enum PhaseEventType
    {
        Begin,
        Changed,
        End,
    }

    /// <summary>
    /// NX_KEYTYPE_* codes of the media and brightness keys, sent as system-defined events.
    /// </summary>
    public enum MacSpecialKeyType
    {
        SoundUp = 0,
        SoundDown = 1,
        BrightnessUp = 2,
        BrightnessDown = 3,
        Mute = 7,
        Play = 16,
        Next = 17,
        Previous = 18,
    }

    /// <summary>kCGHIDEventTap: events posted here pass through every event tap.</summary>
    internal const uint kCGHIDEventTap = 0;
    /// <summary>kCGScrollEventUnitLine.</summary>
    internal const uint kCGScrollEventUnitLine = 1;

    /// <summary>kCGSessionEventTap: where the tap sits (events of the login session).</summary>
    public const uint kCGSessionEventTap = 1;
    /// <summary>kCGHeadInsertEventTap: the new tap sees events before the taps already there.</summary>
    public const uint kCGHeadInsertEventTap = 0;
    /// <summary>kCGEventTapOptionDefault: an active tap, which may change or swallow events.</summary>
    public const uint kCGEventTapOptionDefault = 0;
    /// <summary>kCGEventMaskForAllEvents.</summary>
    public const ulong kCGEventMaskForAllEvents = ulong.MaxValue;

    /// <summary>
    /// Returning the event passes it on, returning IntPtr.Zero swallows it. Runs on the thread of the
    /// run loop the tap's source was added to; the delegate must stay referenced while the tap exists.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate IntPtr CGEventTapCallBack(IntPtr proxy, CGEventType type, IntPtr evt, IntPtr refcon);

    /// <summary>
    /// Null when the process may not watch input (no accessibility permission).
    /// </summary>
    [DllImport(CoreGraphicsPath)]
    public static extern IntPtr CGEventTapCreate(uint tap, uint place, uint options, ulong eventsOfInterest, CGEventTapCallBack callback, IntPtr userInfo);

    [DllImport(CoreGraphicsPath)]
    public static extern void CGEventTapEnable(IntPtr tap, [MarshalAs(UnmanagedType.I1)] bool enable);

    [DllImport(CoreFoundationPath)]
    public static extern IntPtr CFMachPortCreateRunLoopSource(IntPtr allocator, IntPtr port, nint order);

    [DllImport(CoreFoundationPath)]
    public static extern void CFRunLoopAddSource(IntPtr runLoop, IntPtr source, IntPtr mode);

    [DllImport(CoreFoundationPath)]
    public static extern void CFRunLoopStop(IntPtr runLoop);

    /// <summary>
    /// Moves the cursor without making an event.
    /// </summary>
    [DllImport(CoreGraphicsPath)]
    public static extern int CGWarpMouseCursorPosition(AppKitApi.CGPoint newCursorPosition);

    [DllImport(CoreGraphicsPath)]
    public static extern long CGEventGetIntegerValueField(IntPtr evt, CGEventField field);

    [DllImport(CoreGraphicsPath)]
    public static extern CGEventFlags CGEventGetFlags(IntPtr evt);

    [DllImport(CoreGraphicsPath)]
    public static extern AppKitApi.CGPoint CGEventGetLocation(IntPtr evt);

    /// <summary>
    /// With a null source the event carries the current cursor location.
    /// </summary>
    [DllImport(CoreGraphicsPath)]
    public static extern IntPtr CGEventCreate(IntPtr source);

    [DllImport(CoreGraphicsPath)]
    internal static extern IntPtr CGEventCreateKeyboardEvent(IntPtr source, KeyCode virtualKey, [MarshalAs(UnmanagedType.I1)] bool keyDown);

    [DllImport(CoreGraphicsPath)]
    internal static extern IntPtr CGEventCreateMouseEvent(IntPtr source, CGEventType mouseType, AppKitApi.CGPoint mouseCursorPosition, CGMouseButton mouseButton);

    /// <summary>
    /// The non-variadic form of CGEventCreateScrollWheelEvent (macOS 10.13). wheel1 is the
    /// vertical axis (positive scrolls up), wheel2 the horizontal one (positive scrolls left).
    /// </summary>
    [DllImport(CoreGraphicsPath)]
    internal static extern IntPtr CGEventCreateScrollWheelEvent2(IntPtr source, uint units, uint wheelCount, int wheel1, int wheel2, int wheel3);

    [DllImport(CoreGraphicsPath)]
    internal static extern void CGEventSetType(IntPtr evt, CGEventType type);

    [DllImport(CoreGraphicsPath)]
    internal static extern void CGEventSetFlags(IntPtr evt, CGEventFlags flags);

    [DllImport(CoreGraphicsPath)]
    internal static extern void CGEventSetIntegerValueField(IntPtr evt, CGEventField field, long value);

    [DllImport(CoreGraphicsPath)]
    internal static extern void CGEventSetDoubleValueField(IntPtr evt, CGEventField field, double value);

    [DllImport(CoreGraphicsPath)]
    internal static extern void CGEventKeyboardSetUnicodeString(IntPtr evt, nuint stringLength, [MarshalAs(UnmanagedType.LPWStr)] string unicodeString);

    [DllImport(CoreGraphicsPath)]
    internal static extern void CGEventPost(uint tap, IntPtr evt);

    [DllImport(CoreFoundationPath)]
    internal static extern void CFRelease(IntPtr cf);

    #region - 系统定义事件 (媒体键) -

    /// <summary>NX_SYSDEFINED event type.</summary>
    internal const uint NX_SYSDEFINED = 14;
    /// <summary>NX_SUBTYPE_AUX_CONTROL_BUTTONS: media and brightness keys.</summary>
    internal const short NX_SUBTYPE_AUX_CONTROL_BUTTONS = 8;
    internal const int NX_KEYDOWN = 10;
    internal const int NX_KEYUP = 11;
    /// <summary>kNXEventDataVersion.</summary>
    internal const uint kNXEventDataVersion = 2;

    /// <summary>
    /// The compound member of NXEventData: subtype, then misc.L[0] = key type &lt;&lt; 16 | key
    /// state &lt;&lt; 8. Padded past the size of the whole union.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    internal struct NXEventDataCompound
    {
        public short reserved;
        public short subType;
        public int misc0;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct IOGPoint
    {
        public short x;
        public short y;
    }

    /// <summary>Connection to the HID system for IOHIDPostEvent.</summary>
    [DllImport(IOKitPath)]
    internal static extern uint NXOpenEventStatus();

    [DllImport(IOKitPath)]
    internal static extern int IOHIDPostEvent(uint connect, uint eventType, IOGPoint location, ref NXEventDataCompound eventData, uint eventDataVersion, uint eventFlags, uint options);

    #endregion
}
