using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.KeyLink.Base.Lib.HotKey;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.Mac.Lib.Input;
using RenmeBex.Mac.Lib.Usb;
using Xunit;

namespace RenmeBex.Tests.KeyLinkBase;

/// <summary>
/// The stand-in's device file (a mouse, index 0, and a keyboard, index 1) and input file, both in a
/// folder of their own, named to the stand-in through the native environment before the hook starts.
/// </summary>
public sealed class StandInInput : IDisposable
{
    /// <summary>
    /// A new folder for each instance, so files left by an earlier run are never read.
    /// </summary>
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "rbx-devicehook-" + Guid.NewGuid().ToString("N"));
    public string Input => Path.Combine(Dir, "input");

    public StandInInput()
    {
        Directory.CreateDirectory(Dir);
        File.WriteAllLines(Path.Combine(Dir, "devices"),
        [
            "# vid pid usagePage usage product manufacturer serial",
            "0x3151 0x4011 1 2 \"Stand-in Mouse\" RenmeBex M0001",
            "0x3151 0x4015 1 6 \"Stand-in Keyboard\" RenmeBex K0001",
        ]);
        // The input file exists and is empty before the hook starts, so the reader begins with no
        // lines.
        File.WriteAllText(Input, "");
        NativeEnv.Set("RBX_STUB_DEVICES", Path.Combine(Dir, "devices"));
        NativeEnv.Set("RBX_STUB_INPUT", Input);
        DeviceHook.Instance.Start();
        HotKeyMgr.Instance.Start();
    }

    /// <summary>
    /// Appends input lines; the stand-in's reader hands them to the hook in order.
    /// </summary>
    public void Send(params string[] lines) => File.AppendAllLines(Input, lines);

    /// <summary>
    /// Sends the lines, then a sentinel key, and waits until a keyboard handler sees the sentinel:
    /// the lines before it have been through the hook by then.
    /// </summary>
    public void SendAndSettle(params string[] lines)
    {
        using var seen = new ManualResetEventSlim();
        // Index 1000 is above every handler in these tests, so this one sees the sentinel before
        // any other handler can swallow it. It returns false, so it never swallows anything
        // itself.
        var id = DeviceHook.Instance.RegKeyboardClickHandler((_, button, isPress) =>
        {
            if (button == ButtonType.F15 && isPress) seen.Set();
            return false;
        }, 1000);
        try
        {
            // The sentinel is key 0x71, which reaches handlers as F15. Its release is sent too, so
            // no key is left down.
            Send([.. lines, "key 1 0x71 down", "key 1 0x71 up"]);
            Assert.True(seen.Wait(TimeSpan.FromSeconds(10)), "the stand-in's input did not reach the hook");
        }
        finally
        {
            // Removed even after a timeout; otherwise a later F15 would call Set on the disposed
            // event and throw.
            DeviceHook.Instance.RemoveRegHandler(id);
        }
    }

    /// <summary>
    /// The lines the stand-in logged since offset.
    /// </summary>
    public static string[] OutputSince(long offset)
    {
        using var stream = new FileStream(OutputLog, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
        stream.Seek(offset, SeekOrigin.Begin);
        // A log ending in a newline leaves an empty last entry: "a\nb\n" splits into "a", "b", "".
        return new StreamReader(stream).ReadToEnd().Split('\n');
    }

    /// <summary>
    /// Returns 0 before the log exists, so a later OutputSince reads the whole log.
    /// </summary>
    public static long OutputLength => File.Exists(OutputLog) ? new FileInfo(OutputLog).Length : 0;

    /// <summary>
    /// An unset or empty RBX_STUB_OUTPUT falls back to the file in the temp folder.
    /// </summary>
    private static string OutputLog =>
        Environment.GetEnvironmentVariable("RBX_STUB_OUTPUT") is { Length: > 0 } path
            ? path
            : Path.Combine(Path.GetTempPath(), "rbx-stub-output.log");

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }
}

/// <summary>
/// One StandInInput, and so one hook start, serves every class in this collection. xUnit runs the
/// tests in a collection one at a time, so they never interleave in the shared log.
/// </summary>
[CollectionDefinition("DeviceHook")]
public class DeviceHookCollection : ICollectionFixture<StandInInput>
{
}

[Collection("DeviceHook")]
public class DeviceHookTests(StandInInput input)
{
    private const int WindowsVkS = 0x53;
    private const string MacS = "1", MacA = "0", MacB = "11", LeftControl = "0x3B", LeftShift = "0x38";


    [Fact]
    public void HotKey_FiresOnItsKeyAndModifier_NotWithAnotherModifier()
    {
        var tag = Guid.NewGuid().ToString("N");
        var fired = 0;
        Assert.True(HotKeyMgr.Instance.RegisterHotKey(tag, WindowsVkS, false, true, false, false, () => Interlocked.Increment(ref fired)));
        try
        {
            var start = StandInInput.OutputLength;
            input.SendAndSettle(
                $"key 1 {LeftControl} down", $"key 1 {MacS} down ctrl-{tag}", $"key 1 {MacS} up", $"key 1 {LeftControl} up");
            Assert.Equal(1, fired);
            // The hotkey's key is taken: no application sees it.
            Assert.Contains($"swallowed key 1 {MacS} down ctrl-{tag}", StandInInput.OutputSince(start));

            // The same key with Shift added must not fire the hotkey. It has to be delivered to
            // applications instead.
            input.SendAndSettle(
                $"key 1 {LeftControl} down", $"key 1 {LeftShift} down", $"key 1 {MacS} down shift-{tag}", $"key 1 {MacS} up",
                $"key 1 {LeftShift} up", $"key 1 {LeftControl} up");
            Assert.Equal(1, fired);
            Assert.Contains($"delivered key 1 {MacS} down shift-{tag}", StandInInput.OutputSince(start));
        }
        finally
        {
            HotKeyMgr.Instance.RemoveHotKey(tag);
        }
    }

    [Fact]
    public void DeviceEvent_ReachesHandlerWithItsDeviceKey_HigherPriorityHandlerSwallowsFirst()
    {
        // The keys as the service lists them (Global.HidList: UsbOper's paths, lower case).
        var hidList = IOKitHelper.GetUsbDevicePaths().Select(x => x.ToLower()).ToList();
        // Single also checks that each device is listed under exactly one path.
        var keyboard = Assert.Single(hidList, x => x.Contains("vid_3151&pid_4015"));
        var mouse = Assert.Single(hidList, x => x.Contains("vid_3151&pid_4011"));

        var keys = new ConcurrentQueue<(string Path, ButtonType Button, bool IsPress)>();
        var clicks = new ConcurrentQueue<(string Path, ButtonType Button, bool IsPress)>();
        var lowKeys = new ConcurrentQueue<ButtonType>();
        // As a device driver does: only its own device's input.
        var keyboardId = DeviceHook.Instance.RegKeyboardClickHandler((path, button, isPress) =>
        {
            // Returning false for anything else passes it on to lower handlers.
            if (!path.Contains("vid_3151&pid_4015") || button is not (ButtonType.A or ButtonType.B)) return false;
            keys.Enqueue((path, button, isPress));
            // Only A is swallowed; B goes on to the handler of index 1.
            return button == ButtonType.A;
        }, 50);
        var lowId = DeviceHook.Instance.RegKeyboardClickHandler((_, button, _) =>
        {
            if (button is ButtonType.A or ButtonType.B) lowKeys.Enqueue(button);
            return false;
        }, 1);
        var mouseId = DeviceHook.Instance.RegMouseClickHandler((path, button, isPress) =>
        {
            clicks.Enqueue((path, button, isPress));
            return false;
        }, 50);
        try
        {
            var tag = Guid.NewGuid().ToString("N");
            var start = StandInInput.OutputLength;
            input.SendAndSettle($"key 1 {MacA} down {tag}", $"key 1 {MacA} up", "button 0 right down", "button 0 right up",
                $"key 1 {MacB} down", $"key 1 {MacB} up");

            // Each press comes before its release, in the order the lines were sent.
            Assert.Equal(
                [(keyboard, ButtonType.A, true), (keyboard, ButtonType.A, false), (keyboard, ButtonType.B, true), (keyboard, ButtonType.B, false)],
                keys.ToArray());
            Assert.Equal([(mouse, ButtonType.MouseRightClick, true), (mouse, ButtonType.MouseRightClick, false)], clicks.ToArray());
            // A was taken by the handler of index 50, so the one of index 1 saw only B.
            Assert.DoesNotContain(ButtonType.A, lowKeys);
            Assert.Contains(ButtonType.B, lowKeys);
            Assert.Contains($"swallowed key 1 {MacA} down {tag}", StandInInput.OutputSince(start));
        }
        finally
        {
            DeviceHook.Instance.RemoveRegHandler(keyboardId);
            DeviceHook.Instance.RemoveRegHandler(lowId);
            DeviceHook.Instance.RemoveRegHandler(mouseId);
        }
    }

    [Fact]
    public void OwnMarkedEvents_ReachNoHandler()
    {
        var keys = new ConcurrentQueue<(ButtonType Button, bool IsPress)>();
        var raw = 0;
        var keyboardId = DeviceHook.Instance.RegKeyboardClickHandler((_, button, isPress) =>
        {
            if (button == ButtonType.B) keys.Enqueue((button, isPress));
            return false;
        }, 999);
        // This handler sees the raw events. With the marker, not even these reach it.
        var rawId = DeviceHook.Instance.RegMacInputEventHandler((_, _, type, evt, _) =>
        {
            if (type is MacInputApi.CGEventType.KeyDown or MacInputApi.CGEventType.KeyUp
                && MacInputApi.CGEventGetIntegerValueField(evt, MacInputApi.CGEventField.Keycode) == (long)KeyCode.B)
                Interlocked.Increment(ref raw);
            return false;
        }, 999);
        try
        {
            // Posted events pass the taps before CGEventPost returns.
            InputUtil.SendKeyboardKey(KeyCode.B, true, 0x60E0C248);
            InputUtil.SendKeyboardKey(KeyCode.B, false, 0x60E0C248);
            Assert.Empty(keys);
            Assert.Equal(0, raw);

            // The same keys without the marker are input like any other.
            InputUtil.SendKeyboardKey(KeyCode.B, true, 0);
            InputUtil.SendKeyboardKey(KeyCode.B, false, 0);
            Assert.Equal([(ButtonType.B, true), (ButtonType.B, false)], keys.ToArray());
            // 2 is the down and the up of the unmarked B.
            Assert.Equal(2, raw);
        }
        finally
        {
            DeviceHook.Instance.RemoveRegHandler(keyboardId);
            DeviceHook.Instance.RemoveRegHandler(rawId);
        }
    }
}
