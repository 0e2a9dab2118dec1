using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using Xunit;

namespace RenmeBex.Tests.Service;

/// <summary>
/// Quit on a service of its own (it ends what the service started, so it cannot share one).
/// </summary>
public class QuitTests(RunningService service) : IClassFixture<RunningService>
{
    [Fact]
    public async Task Quit_EndsKeyLinkCoreAndTheHook()
    {
        var serviceId = Assert.Single(RunningService.Children(service.KeyLinkId));
        var core = Assert.Single(RunningService.Children(serviceId), x => RunningService.Name(x) == "KeyLinkCore");
        // the hook at work: the right button types Ctrl+C
        await service.Get($"RenmeBex_Button/Button_SetKeyboard?device={RunningService.Mouse}&profileId=Default&layer=1" +
                          $"&buttonId={(int)ButtonType.MouseRightClick}&keyCode=67&ctrl=true&shift=false&alt=false&win=false");
        Assert.Contains("key down code=8 flags=0x40000", await service.Press("button 3151:4011 right down", "button 3151:4011 right up"));

        var quit = await service.Call("Quit");

        Assert.True((bool)quit["IsSucc"]);
        for (var i = 0; i < 50 && Alive(core); i++) await Task.Delay(100);
        Assert.False(Alive(core));
        var after = await service.Press("button 3151:4011 right down", "button 3151:4011 right up");
        Assert.DoesNotContain("swallowed", after);
        Assert.DoesNotContain("code=8", after);
    }

    private static bool Alive(int pid)
    {
        try { return RunningService.Stat(pid)[(RunningService.Stat(pid).LastIndexOf(')') + 2)] != 'Z'; }
        catch (IOException) { return false; }
    }
}
