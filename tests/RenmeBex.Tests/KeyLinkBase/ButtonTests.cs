using System;
using System.Linq;
using System.Threading;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.KeyLink.Base.Lib.System;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.Tests.Server;
using Xunit;

namespace RenmeBex.Tests.KeyLinkBase;

/// <summary>
/// The stand-in mouse's buttons through Bridge and the hook: a function set with Button_SetFunc runs
/// when the stand-in's input presses the button; what it posts lands in the stand-in output log.
/// </summary>
[Collection("DeviceHook")]
public class ButtonTests : IClassFixture<BridgeStandIn>, IDisposable
{
    private readonly BridgeStandIn _standIn;
    private readonly StandInInput _input;

    public ButtonTests(BridgeStandIn standIn, StandInInput input)
    {
        _standIn = standIn;
        _input = input;
        _standIn.Enter();
        _standIn.Replug();
    }

    public void Dispose()
    {
        SetRightButton(ButtonMenu.Preset, ButtonFunc.Preset);
        _standIn.Leave();
    }

    [Fact]
    public void Button_Reset_IsKeptAfterReplug()
    {
        SetRightButton(ButtonMenu.Media, ButtonFunc.Media_Mute);

        Assert.True(Bridge.Lib.Bridge.Button_RestButtons(BridgeStandIn.Mouse, "Default", (int)ButtonLayer.LayerBase).IsSucc);

        _standIn.Replug();
        Assert.Equal(ButtonFunc.Mouse_RightClick, BridgeStandIn.MouseButton("Default", ButtonType.MouseRightClick).ButtonFunc);
    }

    [Fact]
    public void Button_DeleteFunction_SendsForwardDelete()
    {
        SetRightButton(ButtonMenu.KeyboardFunc, ButtonFunc.Delete);
        var start = StandInInput.OutputLength;

        ClickRight();

        // mac key code 0x75 is forward delete, 0x33 is backspace
        MacroTests.WaitForOutput(start, "key up code=117 flags=0x0 user=0x60E0C248");
        Assert.Contains("key down code=117 flags=0x0 user=0x60E0C248", StandInInput.OutputSince(start));
        Assert.DoesNotContain(StandInInput.OutputSince(start), x => x.Contains("code=51 "));
    }

    [Fact]
    public void Button_BackFunction_NavigatesOncePerPress()
    {
        SetRightButton(ButtonMenu.MouseFunc, ButtonFunc.Mouse_Backward);
        var start = StandInInput.OutputLength;

        ClickRight();

        // Command+[ : key code 33 with the Command flag
        MacroTests.WaitForOutput(start, "key down code=33 flags=0x100000 user=0x60E0C248");
        Thread.Sleep(500);
        Assert.Single(StandInInput.OutputSince(start), x => x.StartsWith("key down code=33 "));
    }

    private static readonly Lazy<bool> SystemSetStarted = new(() =>
    {
        // the step of SystemOper.InitEnviroment that the tests' process does not reach: it stops at
        // starting KeyLinkCore, which is not beside the tests
        SystemSetOper.Instance.Init();
        return true;
    });

    [Fact]
    public void SwapMouseButton_LeftClickPostsRight()
    {
        Assert.True(SystemSetStarted.Value);
        Assert.True(Bridge.Lib.Bridge.System_SetSwapMouseButton(true).IsSucc);
        try
        {
            var start = StandInInput.OutputLength;
            var tag = Guid.NewGuid().ToString("N");

            _input.SendAndSettle($"button 0 left down {tag}", "button 0 left up");

            var lines = StandInInput.OutputSince(start);
            Assert.Contains($"swallowed button 0 left down {tag}", lines);
            Assert.Equal(["mouse right down", "mouse right up"],
                lines.Where(x => x.StartsWith("mouse ")).Select(x => x[..x.IndexOf(" x=")]));
        }
        finally
        {
            Bridge.Lib.Bridge.System_SetSwapMouseButton(false);
        }
    }

    private static void SetRightButton(ButtonMenu menu, ButtonFunc func) =>
        Assert.True(Bridge.Lib.Bridge.Button_SetFunc(BridgeStandIn.Mouse, "Default", (int)ButtonLayer.LayerBase,
            (int)ButtonType.MouseRightClick, (int)menu, (int)func, "").IsSucc);

    private void ClickRight() => _input.SendAndSettle("button 0 right down", "button 0 right up");

}
