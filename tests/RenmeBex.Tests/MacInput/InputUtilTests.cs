using System;
using System.IO;
using System.Linq;
using RenmeBex.Mac.Lib.Input;
using Xunit;

namespace RenmeBex.Tests.MacInput;

public class InputUtilTests
{
    /// <summary>
    /// The stand-in's output log, as stubs/macos/coregraphics.c finds it.
    /// </summary>
    private static string OutputLog =>
        Environment.GetEnvironmentVariable("RBX_STUB_OUTPUT") is { Length: > 0 } path
            ? path
            : Path.Combine(Path.GetTempPath(), "rbx-stub-output.log");

    [Fact]
    public void SendShortcutKey_PostsModifierAndKeyMarkedAsOwnInput()
    {
        var log = OutputLog;
        var start = File.Exists(log) ? new FileInfo(log).Length : 0;

        InputUtil.SendShortcutKey(KeyCode.C, MacInputApi.CGEventFlags.kCGEventFlagMaskCommand);

        using var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        stream.Seek(start, SeekOrigin.Begin);
        var lines = new StreamReader(stream).ReadToEnd().Split('\n');
        string[] expected =
        [
            "key down code=55 flags=0x100000 user=0x60E0C248",
            "key down code=8 flags=0x100000 user=0x60E0C248",
            "key up code=8 flags=0x100000 user=0x60E0C248",
            "key up code=55 flags=0x0 user=0x60E0C248",
        ];
        var at = expected.Select(e => Array.IndexOf(lines, e)).ToArray();
        Assert.All(at, i => Assert.True(i >= 0, string.Join("\n", lines)));
        Assert.Equal(at.OrderBy(i => i), at);
    }
}
