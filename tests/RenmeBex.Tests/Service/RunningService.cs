using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RenmeBex.Tests.Service;

/// <summary>
/// The service as its user starts it: the built service through stubs/KeyLink (the stand-in front end), a
/// child of the test run with its own HOME, TMPDIR and stand-in files, answering on http://localhost:10060.
/// One hub client is connected before Start, as the front end does; its "GetTaskAsync" answers are matched to
/// calls by requestId, and every "Notification" is kept.
/// </summary>
public sealed class RunningService : IAsyncLifetime
{
    public const int Mouse = 300000;    // DeviceType.SPK7858
    public const int Keyboard = 400000; // DeviceType.SPK6748

    public const string StandInDevices =
        "0x3151 0x4011 1 2 \"Stand-in Mouse\" RenmeBex M0001\n" +
        "0x3151 0x4015 1 6 \"Stand-in Keyboard\" RenmeBex K0001\n";

    public static readonly string RepoRoot = FindRepoRoot();

    public readonly string Root = Path.Combine(Path.GetTempPath(), "rbx-service-" + Guid.NewGuid().ToString("N"));
    public string Home => Path.Combine(Root, "home");
    public string Tmp => Path.Combine(Root, "tmp");
    public string Devices => Path.Combine(Root, "devices");
    public string Input => Path.Combine(Root, "input");
    public string Output => Path.Combine(Root, "output.log");
    public string Audio => Path.Combine(Root, "audio");
    public string DataPath => Path.Combine(Home, "Library", "Application Support", "KeyLinkData", "backserver");

    public readonly HttpClient Http = new() { BaseAddress = new Uri("http://localhost:10060/"), Timeout = TimeSpan.FromSeconds(60) };
    public HubConnection Hub { get; private set; }
    public readonly BlockingCollection<string> Notifications = new();

    private Process _keyLink;
    public int KeyLinkId => _keyLink.Id;
    private readonly ConcurrentDictionary<string, TaskCompletionSource<JObject>> _calls = new();

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(Home);
        Directory.CreateDirectory(Tmp);
        File.WriteAllText(Devices, StandInDevices);
        File.WriteAllText(Input, "");
        File.WriteAllText(Audio, "1 0\n");

        var start = new ProcessStartInfo(Path.Combine(RepoRoot, "stubs", "KeyLink")) { UseShellExecute = false };
        start.Environment["HOME"] = Home;
        start.Environment["TMPDIR"] = Tmp;
        start.Environment["RBX_STUB_DEVICES"] = Devices;
        start.Environment["RBX_STUB_INPUT"] = Input;
        start.Environment["RBX_STUB_OUTPUT"] = Output;
        start.Environment["RBX_STUB_AUDIO"] = Audio;
        _keyLink = Process.Start(start);

        for (var i = 0; ; i++)
        {
            try
            {
                using var probe = await Http.GetAsync("RenmeBex/Device_GetConnectList");
                break;
            }
            catch (HttpRequestException) when (i < 300)
            {
                await Task.Delay(100);
            }
        }

        Hub = new HubConnectionBuilder().WithUrl("http://localhost:10060/ZentevikKeyLinkHub").Build();
        Hub.On<string>("GetTaskAsync", reply =>
        {
            var json = JObject.Parse(reply);
            if (_calls.TryRemove((string)json["RequestId"] ?? "", out var call)) call.TrySetResult(json);
        });
        Hub.On<string>("Notification", Notifications.Add);
        await Hub.StartAsync();

        Assert.True((bool)(await Get("RenmeBex/Start"))["IsSucc"]);
    }

    /// <summary>GET on the service; the JSON it answers.</summary>
    public async Task<JObject> Get(string pathAndQuery)
    {
        using var response = await Http.GetAsync(pathAndQuery);
        Assert.True(response.IsSuccessStatusCode, pathAndQuery + " → " + response.StatusCode);
        return JObject.Parse(await response.Content.ReadAsStringAsync());
    }

    /// <summary>A Bridge method through the hub's GetTaskAsync; the reply with the same requestId.</summary>
    public Task<JObject> Call(string functionName, params object[] parms) =>
        CallRaw(JObject.FromObject(new { functionName, parms }));

    public async Task<JObject> CallRaw(JObject request)
    {
        var requestId = Guid.NewGuid().ToString("N");
        request["requestId"] = requestId;
        var call = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
        _calls[requestId] = call;
        await Hub.InvokeAsync("GetTaskAsync", request.ToString(Formatting.None));
        return await call.Task.WaitAsync(TimeSpan.FromSeconds(60));
    }

    /// <summary>Waits for a hub "Notification" whose JSON satisfies the test.</summary>
    public JObject WaitNotification(Func<JObject, bool> match, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (Notifications.TryTake(out var text, end - DateTime.UtcNow > TimeSpan.Zero ? end - DateTime.UtcNow : TimeSpan.Zero))
        {
            var json = JObject.Parse(text);
            if (match(json)) return json;
        }
        return null;
    }

    public static string Stat(int pid) => File.ReadAllText($"/proc/{pid}/stat");

    // /proc/<pid>/stat: "pid (comm) state ppid ..."
    public static IEnumerable<int> Children(int pid) =>
        Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(x => x.All(char.IsDigit)).Select(int.Parse)
            .Where(x => { try { return int.Parse(Stat(x)[(Stat(x).LastIndexOf(')') + 4)..].Split(' ')[0]) == pid; } catch (IOException) { return false; } })
            .ToList();

    public static string Name(int pid) => File.ReadAllText($"/proc/{pid}/comm").Trim();

    /// <summary>KeyLinkCore, which the service started beside itself.</summary>
    public int CoreId => Children(Children(KeyLinkId).Single()).Single(x => Name(x) == "KeyLinkCore");

    /// <summary>CPU time (user and system, in clock ticks) the process has used.</summary>
    public static long CpuTicks(int pid)
    {
        var fields = Stat(pid)[(Stat(pid).LastIndexOf(')') + 2)..].Split(' ');
        return long.Parse(fields[11]) + long.Parse(fields[12]);
    }

    public string ReadOutput() => File.Exists(Output) ? File.ReadAllText(Output) : "";

    /// <summary>
    /// Appends input lines (each tagged with a fresh word); the output log written from then until the
    /// stand-in has handled the last line, and a moment more for what the program posts in answer.
    /// </summary>
    public async Task<string> Press(params string[] lines)
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        var before = ReadOutput().Length;
        File.AppendAllText(Input, string.Concat(lines.Select(x => $"{x} {tag}\n")));
        for (var i = 0; i < 100 && !ReadOutput()[before..].Contains($"{lines[^1]} {tag}"); i++) await Task.Delay(50);
        await Task.Delay(300);
        return ReadOutput()[before..];
    }

    public async Task DisposeAsync()
    {
        if (Hub != null) await Hub.DisposeAsync();
        if (_keyLink is { HasExited: false })
        {
            _keyLink.Kill(true);
            _keyLink.WaitForExit(10000);
        }
        // the killed service may still hold the port for a moment: the next fixture must not reach it
        for (var i = 0; i < 100; i++)
        {
            try
            {
                using var probe = await Http.GetAsync("RenmeBex/Device_GetConnectList");
                await Task.Delay(100);
            }
            catch (HttpRequestException)
            {
                break;
            }
        }
        Http.Dispose();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    private static string FindRepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "RenmeBex.sln"))) dir = dir.Parent;
        return dir!.FullName;
    }
}

[CollectionDefinition("RunningService")]
public class RunningServiceCollection : ICollectionFixture<RunningService>;
