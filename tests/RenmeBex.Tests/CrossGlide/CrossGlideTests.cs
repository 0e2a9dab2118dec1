using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RenmeBex.Tests.CrossGlide;

/// <summary>
/// CrossGlide between two machines, each in network namespaces this class makes (stubs/machines), through the
/// service's HTTP calls and hub. A is the one that asks; B agrees and joins on A's right.
/// </summary>
public class CrossGlideTests : IClassFixture<TwoMachines>
{
    private readonly Machine A, B;

    public CrossGlideTests(TwoMachines machines)
    {
        A = machines.A;
        B = machines.B;
    }

    /// <summary>
    /// The devices on one side of a layout, as their ids.
    /// </summary>
    private static string[] Side(JObject layout, string side) =>
        (layout?["Connections"]?[side] as JArray ?? []).Select(x => x["ID"]!.ToString()).ToArray();

    private void Apart()
    {
        foreach (var m in new[] { A, B })
            if (m.Layout() != null) m.Hub("CrossGlide_Reset");
        Assert.True(TwoMachines.Until(() => A.Layout() == null && B.Layout() == null));
    }

    /// <summary>
    /// A finds B, asks, B agrees: A serves the group with B on its right.
    /// </summary>
    private void Together()
    {
        var layout = A.Layout();
        if (layout != null && Side(layout, "RIGHT").SequenceEqual([B.Id]) && B.Layout()?["ID"]?.ToString() == A.Id
            && (bool)layout["Connections"]!["RIGHT"]![0]!["IsActive"]! && layout["MouseLocatedDeviceID"]!.ToString() == A.Id)
            return;
        Apart();
        Assert.NotNull(Find());
        var mark = B.NotificationCount;
        Assert.True((bool)A.CrossGlide("CrossGlide_RequestConnection", "?id=" + B.Ip)["IsSucc"]);
        Assert.NotNull(B.WaitNotice(mark, "Request", x => x["Data"]?["ID"]?.ToString() == A.Id));
        Assert.True((bool)B.Hub("CrossGlide_AgreeConnect", A.Id, A.Ip)["IsSucc"]);
        Assert.True(TwoMachines.Until(() => Side(A.Layout(), "RIGHT").SequenceEqual([B.Id])
                                          && Side(B.Layout(), "RIGHT").SequenceEqual([B.Id])));
    }

    /// <summary>
    /// A listens for beacons; B's is found. A search asked for in the last moment of a running 30 s window
    /// ends with it, before the next beacon: then it is asked for again.
    /// </summary>
    private JObject Find()
    {
        JObject found = null;
        for (var i = 0; i < 3 && found == null; i++)
        {
            var mark = A.NotificationCount;
            Assert.True((bool)A.CrossGlide("CrossGlide_StartFindDevice")["IsSucc"]);
            found = A.WaitNotice(mark, "Find", x => x["Data"]?["ID"]?.ToString() == B.Id, 3);
        }
        return found;
    }

    [Fact]
    public void Discovery_FindsThePeerByItsBeacon()
    {
        Apart();

        var found = Find();

        Assert.NotNull(found);
        Assert.Equal(B.Ip, found["Data"]!["IP"]!.ToString());
        Assert.Equal(A.Id, A.CrossGlide("CrossGlide_GetSelfDeviceInfo")["Tag"]!["CrossGlideDevice"]!["ID"]!.ToString());
    }

    [Fact]
    public void RequestAndAgree_MakeAGroupServedByTheAsker()
    {
        Apart();
        Assert.NotNull(Find());
        var markA = A.NotificationCount;
        var markB = B.NotificationCount;

        Assert.True((bool)A.CrossGlide("CrossGlide_RequestConnection", "?id=" + B.Ip)["IsSucc"]);
        var request = B.WaitNotice(markB, "Request");
        Assert.Equal(A.Ip, request["Data"]!["IP"]!.ToString());
        Assert.True((bool)B.Hub("CrossGlide_AgreeConnect", A.Id, A.Ip)["IsSucc"]);

        Assert.NotNull(A.WaitNotice(markA, "Response_Success"));
        Assert.True(TwoMachines.Until(() => Side(A.Layout(), "RIGHT").SequenceEqual([B.Id])
                                          && Side(B.Layout(), "RIGHT").SequenceEqual([B.Id])));
        Assert.Equal(A.Id, B.Layout()["ID"]!.ToString());
        Assert.True((bool)A.CrossGlide("CrossGlide_GetSelfDeviceInfo")["Tag"]!["IsServer"]!);
        Assert.False((bool)B.CrossGlide("CrossGlide_GetSelfDeviceInfo")["Tag"]!["IsServer"]!);
    }

    [Fact]
    public void Refuse_TellsTheAskerAndDropsTheRequest()
    {
        Apart();
        Assert.NotNull(Find());
        var markA = A.NotificationCount;
        var markB = B.NotificationCount;
        A.CrossGlide("CrossGlide_RequestConnection", "?id=" + B.Ip);
        Assert.NotNull(B.WaitNotice(markB, "Request"));

        Assert.True((bool)B.CrossGlide("CrossGlide_RefuseConnect", "?ip=" + A.Ip)["IsSucc"]);

        Assert.NotNull(A.WaitNotice(markA, "Response_ConnectionRejected"));
        // the refused request is gone: agreeing to it now makes no group
        B.Hub("CrossGlide_AgreeConnect", A.Id, A.Ip);
        Assert.False(TwoMachines.Until(() => A.Layout() != null || B.Layout() != null, 2));
    }

    [Fact]
    public void Cancel_WithdrawsTheRequestAtThePeer()
    {
        Apart();
        Assert.NotNull(Find());
        var markB = B.NotificationCount;
        A.CrossGlide("CrossGlide_RequestConnection", "?id=" + B.Ip);
        Assert.NotNull(B.WaitNotice(markB, "Request"));

        Assert.True((bool)A.CrossGlide("CrossGlide_CancelCreateRequest", "?id=" + B.Ip)["IsSucc"]);

        Assert.NotNull(B.WaitNotice(markB, "CancelRequest"));
        B.Hub("CrossGlide_AgreeConnect", A.Id, A.Ip);
        Assert.False(TwoMachines.Until(() => A.Layout() != null || B.Layout() != null, 2));
    }

    [Fact]
    public void DirectionChange_FromTheMember_MovesItInBothLayouts()
    {
        Together();

        // LEFT = 2; the member asks the server, which moves it and sends the layout to all
        Assert.True((bool)B.Hub("CrossGlide_ChangeConnectionDirection", B.Id, B.Ip, 2, 0)["IsSucc"]);

        Assert.True(TwoMachines.Until(() => Side(A.Layout(), "LEFT").SequenceEqual([B.Id]) && Side(B.Layout(), "LEFT").SequenceEqual([B.Id])));
        Assert.Empty(Side(A.Layout(), "RIGHT"));
        Assert.Empty(Side(B.Layout(), "RIGHT"));

        // TOP = 0 holds no device: index 1 there puts it first
        Assert.True((bool)B.Hub("CrossGlide_ChangeConnectionDirection", B.Id, B.Ip, 0, 1)["IsSucc"]);

        Assert.True(TwoMachines.Until(() => Side(A.Layout(), "TOP").SequenceEqual([B.Id]) && Side(B.Layout(), "TOP").SequenceEqual([B.Id])));
        Assert.Empty(Side(A.Layout(), "LEFT"));
    }

    [Fact]
    public void StateChange_DisablesTheMemberInBothLayouts()
    {
        Together();

        Assert.True((bool)A.Hub("CrossGlide_ChangeConnectionState", B.Id, B.Ip, false)["IsSucc"]);

        static bool Inactive(JObject layout) => layout?["Connections"]?["RIGHT"]?[0]?["IsActive"]?.Value<bool>() == false;
        Assert.True(TwoMachines.Until(() => Inactive(A.Layout()) && Inactive(B.Layout())));
    }

    [Fact]
    public void Delete_OfTheOnlyMember_EndsTheGroupOnBoth()
    {
        Together();

        Assert.True((bool)A.Hub("CrossGlide_DeleteConnection", B.Id, B.Ip)["IsSucc"]);

        Assert.True(TwoMachines.Until(() => A.Layout() == null && B.Layout() == null));
    }

    /// <summary>
    /// Pushes A's pointer over its right edge; B then holds the pointer.
    /// </summary>
    private void CrossToB()
    {
        Assert.Equal(A.Id, A.Layout()["MouseLocatedDeviceID"]!.ToString());
        A.Input("move 0 4000 0");
        Assert.True(TwoMachines.Until(() => A.Layout()?["MouseLocatedDeviceID"]?.ToString() == B.Id
                                          && B.Layout()?["MouseLocatedDeviceID"]?.ToString() == B.Id));
    }

    /// <summary>
    /// Pushes the pointer (on B) back over B's left edge to A.
    /// </summary>
    private void BackToA()
    {
        A.Input("move 0 -4000 0");
        Assert.True(TwoMachines.Until(() => A.Layout()?["MouseLocatedDeviceID"]?.ToString() == A.Id
                                          && B.Layout()?["MouseLocatedDeviceID"]?.ToString() == A.Id));
    }

    [Fact]
    public void Pointer_OverTheSharedEdge_MovesToThePeer_WhereKeysAndClicksFollow()
    {
        Together();
        var mark = B.Output.Length;

        CrossToB();
        // B takes the pointer 3 px inside its left edge, at the height it left A (the centre of 1920x1080)
        Assert.Contains("mouse warp x=3 y=540", B.Output[mark..]);
        A.Input("move 0 10 5", "key 1 0x00 down", "key 1 0x00 up", "button 0 left down", "button 0 left up");

        Assert.True(TwoMachines.Until(() => B.Output[mark..].Contains("mouse left up")), B.Output[mark..]);
        var injected = B.Output[mark..].Split('\n').Where(x => !x.StartsWith("swallowed posted")).ToArray();
        Assert.Contains(injected, x => x.StartsWith("mouse move x=13 y=545"));
        var keyDown = Array.FindIndex(injected, x => x.StartsWith("key down code=0 "));
        var keyUp = Array.FindIndex(injected, x => x.StartsWith("key up code=0 "));
        var down = Array.FindIndex(injected, x => x.StartsWith("mouse left down x=13 y=545"));
        var up = Array.FindIndex(injected, x => x.StartsWith("mouse left up x=13 y=545"));
        Assert.True(keyDown >= 0 && keyDown < keyUp && keyUp < down && down < up, string.Join("\n", injected));
        // A let none of them through
        Assert.Contains("swallowed key 1 0x00 down", A.Output);
        Assert.Contains("swallowed button 0 left up", A.Output);

        BackToA();
    }

    [Fact]
    public void CopiedText_ArrivesInThePeersClipboard_WhenThePointerCrosses()
    {
        Together();
        var text = "copied on A " + Guid.NewGuid();
        File.WriteAllText(A.ClipboardPath, "text\n" + text);
        Thread.Sleep(1500);   // the pasteboard watcher reads twice a second

        CrossToB();

        Assert.True(TwoMachines.Until(() => File.Exists(B.ClipboardPath) && File.ReadAllText(B.ClipboardPath) == "text\n" + text));
        BackToA();
    }

    [Fact]
    public void CopiedFile_ArrivesInThePeersClipboard_WhenThePointerCrosses()
    {
        Together();
        var file = Path.Combine(A.Dir, "copied-" + Guid.NewGuid().ToString("N")[..8] + ".bin");
        var bytes = new byte[200_000];
        Random.Shared.NextBytes(bytes);
        File.WriteAllBytes(file, bytes);
        // a text copied before the file: the file copy is still a file copy
        File.WriteAllText(A.ClipboardPath, "text\ncopied on A before the file");
        Thread.Sleep(1500);
        File.WriteAllText(A.ClipboardPath, "files\n" + file);
        Thread.Sleep(1500);

        CrossToB();

        string arrived = null;
        Assert.True(TwoMachines.Until(() =>
        {
            var clip = File.Exists(B.ClipboardPath) ? File.ReadAllText(B.ClipboardPath).Split('\n') : [];
            arrived = clip.Length == 2 && clip[0] == "files" && Path.GetFileName(clip[1]) == Path.GetFileName(file) ? clip[1] : null;
            return arrived != null;
        }), File.Exists(B.ClipboardPath) ? File.ReadAllText(B.ClipboardPath) : "no clipboard");
        Assert.StartsWith(B.Dir, arrived);
        Assert.Equal(bytes, File.ReadAllBytes(arrived));
        BackToA();
    }
}
