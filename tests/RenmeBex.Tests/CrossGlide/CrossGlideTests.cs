using System;
using System.IO;
using System.Linq;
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
            && (bool)layout["Connections"]!["RIGHT"]![0]!["IsActive"]!)
            return;
        Apart();
        Find();
        var mark = B.NotificationCount;
        Assert.True((bool)A.CrossGlide("CrossGlide_RequestConnection", "?id=" + B.Ip)["IsSucc"]);
        Assert.NotNull(B.WaitNotice(mark, "Request", x => x["Data"]?["ID"]?.ToString() == A.Id));
        Assert.True((bool)B.Hub("CrossGlide_AgreeConnect", A.Id, A.Ip)["IsSucc"]);
        Assert.True(TwoMachines.Until(() => Side(A.Layout(), "RIGHT").SequenceEqual([B.Id])
                                          && Side(B.Layout(), "RIGHT").SequenceEqual([B.Id])));
    }

    /// <summary>
    /// A listens for beacons; B's is found.
    /// </summary>
    private JObject Find()
    {
        var mark = A.NotificationCount;
        Assert.True((bool)A.CrossGlide("CrossGlide_StartFindDevice")["IsSucc"]);
        return A.WaitNotice(mark, "Find", x => x["Data"]?["ID"]?.ToString() == B.Id);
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
        Find();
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
}
