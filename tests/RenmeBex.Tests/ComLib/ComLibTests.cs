using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Profile.Global;
using Xunit;

namespace RenmeBex.Tests.ComLib;

public class ComLibTests
{
    private enum TestEvent { First, Second }

    [Fact]
    public void EventSystem_DeliversSentEventToItsHandlerOnly()
    {
        object got = null;
        int count = 0;
        OnEventFunc handler = (e, p) => { got = p; count++; };
        EventSystem.Register(TestEvent.Second, handler);
        // The same handler registered twice still runs only once per event, as count shows.
        EventSystem.Register(TestEvent.Second, handler);

        // An event of another type must not reach the handler.
        EventSystem.SendEvent(TestEvent.First, "other");
        EventSystem.SendEvent(TestEvent.Second, "payload");

        Assert.Equal("payload", got);
        Assert.Equal(1, count);
    }

    private class Saved
    {
        public string Kept { get; set; } = "kept";

        [JsonIgnoreEx(JsonIgnoreExType.Write)]
        public string Derived => "derived";

        [JsonIgnoreEx(JsonIgnoreExType.Export)]
        public int ExportOnly { get; set; } = 5;
    }

    [Fact]
    public void JsonSerialize_DefaultModeLeavesOutWhatWriteMarks()
    {
        var json = new Saved().JsonSerialize(JsonIgnoreExType.Default, useFormat: true);

        Assert.Contains("\"Kept\"", json);
        Assert.Contains("\"ExportOnly\"", json);
        Assert.DoesNotContain("Derived", json);
        Assert.Contains("\n", json);
        // Called without arguments, JsonSerialize keeps what Write marks, while Default mode drops
        // it.
        Assert.Contains("Derived", new Saved().JsonSerialize());
    }

    [Fact]
    public void SerializeUtil_RoundTripsASettingFileInANewFolder()
    {
        // None of the folders in this path exist yet, so saving has to create them.
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "sub", "global.json");
        var setting = new GlobalSetting { CrossGlideCtrlLimit = true };

        Assert.True(SerializeUtil.SaveTXTConfig(setting, path));
        var back = SerializeUtil.LoadTXTConfig<GlobalSetting>(path);

        Assert.True(back.CrossGlideCtrlLimit);
        // A missing file and malformed JSON both load as null rather than throwing.
        Assert.Null(SerializeUtil.LoadTXTConfig<GlobalSetting>(path + ".missing"));
        File.WriteAllText(path, "{ not json");
        Assert.Null(SerializeUtil.LoadTXTConfig<GlobalSetting>(path));
    }
}
