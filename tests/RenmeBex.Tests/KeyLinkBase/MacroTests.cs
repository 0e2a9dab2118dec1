using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro.Enums;
using RenmeBex.Tests.Server;
using Xunit;

namespace RenmeBex.Tests.KeyLinkBase;

/// <summary>
/// Macros through Bridge: copy, and the test run (Macro_Run) on the stand-in output log.
/// </summary>
[Collection("WorkspacePath")]
public class MacroTests : IClassFixture<BridgeStandIn>, IDisposable
{
    private readonly BridgeStandIn _standIn;

    public MacroTests(BridgeStandIn standIn)
    {
        _standIn = standIn;
        // Unlike ButtonTests, no Replug: these tests do not touch button settings.
        _standIn.Enter();
    }

    public void Dispose() => _standIn.Leave();

    [Fact]
    public void Macro_Copy_TakesTheGivenName()
    {
        // The suffix keeps the name unique among macros added by earlier tests through the shared
        // fixture.
        var name = "Original" + Guid.NewGuid().ToString("N")[..8];
        var macro = new Macro { Name = name };
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.Text, ExtStr = "hi" });
        // Macro_Add returns all macros and the new one was given no ID, so its ID is found by its
        // unique name.
        var id = Assert.IsType<MacroData>(Bridge.Lib.Bridge.Macro_Add(macro.JsonSerialize()).Tag)
            .AllMacro.Values.Single(x => x.Name == name).ID;

        var copied = Assert.IsType<MacroData>(Bridge.Lib.Bridge.Macro_Copy(id, "Copy of " + name).Tag);

        Assert.Single(copied.AllMacro.Values, x => x.ID != id && x.Name == "Copy of " + name);
        // The source macro keeps its own name.
        Assert.Equal(name, copied.AllMacro[id].Name);
    }

    [Fact]
    public void TestRun_RecordedKeyAndMouseSteps_PressBeforeRelease()
    {
        var keys = new ExtMacroKey();
        // Each step holds one action. 0x41 on the keyboard is key A; 0 with IsKeyboard false is
        // the left button.
        foreach (var (key, isKeyboard, action) in new[]
                 { (0x41, true, MacroAction.Down), (0x41, true, MacroAction.Up), (0, false, MacroAction.Down), (0, false, MacroAction.Up) })
        {
            var step = new MacroKeyDetailData();
            step.Content.Add(new MacroKeyDetailInfo { Key = key, IsKeyboard = isKeyboard, MacroAction = action });
            keys.KeyList.Add(step);
        }
        var macro = new Macro { Name = "Keys" };
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.Key, ExtKey = keys });
        var start = StandInInput.OutputLength;

        AssertRunSucceeds(macro);

        var lines = StandInInput.OutputSince(start);
        // key A is mac key code 0; the left button is "mouse left"
        Assert.Equal(["key down", "key up"], lines.Where(x => x.Contains(" code=0 ")).Take(2).Select(x => x[..x.IndexOf(" code")]));
        Assert.Equal(["mouse left down", "mouse left up"],
            lines.Where(x => x.StartsWith("mouse left")).Take(2).Select(x => x[..x.IndexOf(" x=")]));
    }

    [Fact]
    public void TestRun_ApplicationSteps_OpenTheApplication()
    {
        var app = MakeApp("Runner" + Guid.NewGuid().ToString("N")[..8]);
        var macro = new Macro { Name = "App" };
        macro.Content.Add(new MacroCard
        {
            MacroCardType = MacroCardType.App,
            ExtAppInfo = new AppMacroInfo { AppOperation = AppOperationType.Open, AppPath = app },
        });
        // Two ways to open the same app. The App card is expected to log "open path" and the
        // OpenApp step "open -a path".
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.System, SystemFunc = ButtonFunc.OpenApp, ExtStr = app });
        var start = StandInInput.OutputLength;

        AssertRunSucceeds(macro);

        WaitForOutput(start, $"open {app}");
        WaitForOutput(start, $"open -a {app}");
    }

    [Fact]
    public void TestRun_OpenFileStep_OpensTheFile()
    {
        var file = Path.Combine(_standIn.Root, "notes-" + Guid.NewGuid().ToString("N")[..8] + ".txt");
        File.WriteAllText(file, "notes");
        var macro = new Macro { Name = "File" };
        macro.Content.Add(new MacroCard { MacroCardType = MacroCardType.System, SystemFunc = ButtonFunc.OpenFile, ExtStr = file });
        var start = StandInInput.OutputLength;

        AssertRunSucceeds(macro);

        WaitForOutput(start, $"open {file}");
    }

    private static void AssertRunSucceeds(Macro macro)
    {
        var run = Bridge.Lib.Bridge.Macro_Run(macro.JsonSerialize());
        Assert.True(run.IsSucc, run.err_msg);
        // Both the call and the run's own IsSuccess, read from the Tag through JSON, must be true.
        var outcome = JObject.FromObject(run.Tag);
        Assert.True((bool)outcome["IsSuccess"]!, outcome.ToString());
    }

    /// <summary>
    /// The open stand-in runs in a process of its own started from a worker thread.
    /// </summary>
    internal static void WaitForOutput(long start, string line)
    {
        // Polls at most 100 × 50 ms, so it waits up to 5 seconds.
        for (var i = 0; i < 100 && !StandInInput.OutputSince(start).Contains(line); i++) Thread.Sleep(50);
        Assert.Contains(line, StandInInput.OutputSince(start));
    }

    private string MakeApp(string name)
    {
        // The app is built under the fixture's Root, in an Applications folder.
        var app = Path.Combine(_standIn.Root, "Applications", name + ".app");
        Directory.CreateDirectory(Path.Combine(app, "Contents", "MacOS"));
        // A file under Contents/MacOS with the app's name gives the folder the shape of an app
        // bundle.
        File.WriteAllText(Path.Combine(app, "Contents", "MacOS", name), "#!/bin/sh\n");
        return app;
    }
}
