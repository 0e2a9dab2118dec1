using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RenmeBex.Tests.CrossGlide;

/// <summary>
/// Two machines from stubs/machines (network namespaces of this run, joined by a veth pair), each with the
/// stand-in front end, the service and KeyLinkCore, the stand-in mouse and keyboard plugged in and the service
/// started. Each is reached over its own loopback: HTTP calls and the hub, through sockets made inside its
/// namespace.
/// </summary>
public sealed class TwoMachines : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "rbx-machines-" + Guid.NewGuid().ToString("N"));
    public readonly string Ns = "rbx" + Guid.NewGuid().ToString("N")[..8];
    public readonly Machine A, B;
    private static readonly string Repo = FindRepo();

    public TwoMachines()
    {
        foreach (var m in new[] { "a", "b" })
        {
            Directory.CreateDirectory(Path.Combine(Dir, m));
            File.WriteAllLines(Path.Combine(Dir, m, "devices"),
            [
                "0x3151 0x4011 1 2 \"Stand-in Mouse\" RenmeBex M0001",
                "0x3151 0x4015 1 6 \"Stand-in Keyboard\" RenmeBex K0001",
            ]);
        }
        try
        {
            Assert.Equal(0, Script("up", Dir));
            A = new Machine(this, "a", "10.77.0.1");
            B = new Machine(this, "b", "10.77.0.2");
            Parallel.Invoke(A.Start, B.Start);
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    public int Script(params string[] args)
    {
        var info = new ProcessStartInfo(Path.Combine(Repo, "stubs", "machines")) { UseShellExecute = false };
        foreach (var arg in args) info.ArgumentList.Add(arg);
        info.Environment["RBX_MACHINES_NS"] = Ns;
        using var process = Process.Start(info)!;
        process.WaitForExit();
        return process.ExitCode;
    }

    public void Dispose()
    {
        A?.Dispose();
        B?.Dispose();
        Script("down", Dir);
        Directory.Delete(Dir, true);
    }

    private static string FindRepo()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "machines"))) dir = Path.GetDirectoryName(dir)!;
        return dir;
    }

    /// <summary>
    /// Polls until check holds or the time is up.
    /// </summary>
    public static bool Until(Func<bool> check, int seconds = 15)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!check())
        {
            if (DateTime.Now > end) return false;
            Thread.Sleep(100);
        }
        return true;
    }
}

/// <summary>
/// One machine: its files (DIR/a/...), its service over HTTP and the hub, its IP on the veth pair.
/// </summary>
public sealed class Machine : IDisposable
{
    [DllImport("libc", SetLastError = true)]
    private static extern int setns(int fd, int nstype);

    private const int CLONE_NEWNET = 0x40000000;

    public readonly string Name, Ip, Dir;
    private readonly string _ns;
    private readonly HttpClient _http;
    private readonly SocketsHttpHandler _handler;
    private ClientWebSocket _ws;
    private readonly CancellationTokenSource _stop = new();
    private readonly List<JObject> _notifications = [];
    private readonly Dictionary<string, JObject> _results = [];
    private readonly SemaphoreSlim _send = new(1, 1);

    public Machine(TwoMachines machines, string name, string ip)
    {
        Name = name;
        Ip = ip;
        Dir = Path.Combine(machines.Dir, name);
        _ns = machines.Ns + "-" + name;
        _handler = new SocketsHttpHandler
        {
            ConnectCallback = (context, _) => new ValueTask<Stream>(new NetworkStream(Connect(context.DnsEndPoint.Port), true)),
        };
        _http = new HttpClient(_handler) { BaseAddress = new Uri("http://localhost:10060/"), Timeout = TimeSpan.FromSeconds(60) };
    }

    public string Id => "RBX-TEST-MACHINE-" + Name;

    /// <summary>
    /// A TCP connection to the machine's loopback, made on a thread that entered its network namespace.
    /// </summary>
    private Socket Connect(int port)
    {
        Socket socket = null;
        Exception error = null;
        var thread = new Thread(() =>
        {
            try
            {
                using var ns = File.OpenHandle("/run/netns/" + _ns);
                if (setns((int)ns.DangerousGetHandle(), CLONE_NEWNET) != 0)
                    throw new IOException("setns " + Marshal.GetLastPInvokeError());
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(IPAddress.Loopback, port);
            }
            catch (Exception e)
            {
                socket?.Dispose();
                error = e;
            }
        });
        thread.Start();
        thread.Join();
        if (error != null) throw error;
        return socket;
    }

    /// <summary>
    /// Waits for the service, joins the hub, then starts the service (which starts KeyLinkCore and scans).
    /// </summary>
    public void Start()
    {
        Assert.True(TwoMachines.Until(() =>
        {
            try
            {
                _ws = new ClientWebSocket();
                _ws.ConnectAsync(new Uri("ws://localhost:10060/ZentevikKeyLinkHub"), new HttpMessageInvoker(_handler, false), default)
                    .GetAwaiter().GetResult();
                return true;
            }
            catch (Exception)
            {
                _ws.Dispose();
                return false;
            }
        }, 60), $"service of machine {Name} does not answer");
        SendFrame(new JObject { ["protocol"] = "json", ["version"] = 1 });
        Task.Run(Receive);
        Task.Run(async () =>
        {
            while (!_stop.IsCancellationRequested)
            {
                await Task.Delay(5000, _stop.Token).ContinueWith(_ => { });
                if (!_stop.IsCancellationRequested) SendFrame(new JObject { ["type"] = 6 });
            }
        });
        Assert.True((bool)Get("RenmeBex/Start")["IsSucc"]);
        // KeyLinkCore answers once the service's pipe client has reached it
        Assert.True(TwoMachines.Until(() => Get("RenmeBex_CrossGlide/CrossGlide_GetSelfDeviceInfo")?["IsSucc"]?.Value<bool>() == true, 30),
            $"KeyLinkCore of machine {Name} does not answer");
    }

    /// <summary>
    /// GET on the service's HTTP API; null for an empty answer.
    /// </summary>
    public JObject Get(string path)
    {
        var text = _http.GetStringAsync(path).GetAwaiter().GetResult();
        return string.IsNullOrEmpty(text) ? null : JObject.Parse(text);
    }

    public JObject CrossGlide(string function, string query = "") => Get($"RenmeBex_CrossGlide/{function}{query}");

    /// <summary>
    /// A Bridge call through the hub's GetTaskAsync; the answer is the one carrying this call's request id.
    /// </summary>
    public JObject Hub(string function, params object[] parms)
    {
        var requestId = Guid.NewGuid().ToString("N");
        var param = new JObject { ["functionName"] = function, ["requestId"] = requestId, ["parms"] = JArray.FromObject(parms) };
        SendFrame(new JObject { ["type"] = 1, ["target"] = "GetTaskAsync", ["arguments"] = new JArray(param.ToString(Formatting.None)) });
        JObject result = null;
        Assert.True(TwoMachines.Until(() => { lock (_results) return _results.Remove(requestId, out result); }, 30),
            $"no answer to {function} on machine {Name}");
        return result;
    }

    /// <summary>
    /// The group layout KeyLinkCore keeps (null when not in a group).
    /// </summary>
    public JObject Layout() => Hub("CrossGlide_GetConfig")["Tag"] as JObject;

    public int NotificationCount
    {
        get { lock (_notifications) return _notifications.Count; }
    }

    /// <summary>
    /// The first CrossGlide notice of the given type received since mark (NotificationCount before the
    /// action), as {type, Data}; null when none came in time.
    /// </summary>
    public JObject WaitNotice(int mark, string type, Func<JObject, bool> match = null, int seconds = 15)
    {
        JObject found = null;
        TwoMachines.Until(() =>
        {
            lock (_notifications)
                found = _notifications.Skip(mark).Select(x => x["Tag"]?["Data"] as JObject)
                    .FirstOrDefault(x => x?["type"]?.ToString() == type && (match == null || match(x)));
            return found != null;
        }, seconds);
        return found;
    }

    public string Output => File.Exists(OutputPath) ? File.ReadAllText(OutputPath) : "";

    public string OutputPath => Path.Combine(Dir, "output.log");

    /// <summary>
    /// Lines of stand-in user input (the machine's input file).
    /// </summary>
    public void Input(params string[] lines) => File.AppendAllLines(Path.Combine(Dir, "input"), lines);

    public string ClipboardPath => Path.Combine(Dir, "clipboard");

    private void SendFrame(JObject message)
    {
        var bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\u001e");
        _send.Wait();
        try
        {
            _ws.SendAsync(bytes, WebSocketMessageType.Text, true, default).GetAwaiter().GetResult();
        }
        finally
        {
            _send.Release();
        }
    }

    private async Task Receive()
    {
        var buffer = new byte[1 << 20];
        var pending = new StringBuilder();
        try
        {
            while (!_stop.IsCancellationRequested)
            {
                var got = await _ws.ReceiveAsync(buffer, _stop.Token);
                if (got.MessageType == WebSocketMessageType.Close) return;
                pending.Append(Encoding.UTF8.GetString(buffer, 0, got.Count));
                var text = pending.ToString();
                var end = text.LastIndexOf('\u001e');
                if (end < 0) continue;
                pending.Clear().Append(text[(end + 1)..]);
                foreach (var frame in text[..end].Split('\u001e'))
                {
                    var message = JObject.Parse(frame);
                    if (message["type"]?.Value<int>() != 1) continue;
                    var argument = JObject.Parse(message["arguments"]![0]!.ToString());
                    if (message["target"]?.ToString() == "Notification")
                        lock (_notifications) _notifications.Add(argument);
                    else if (message["target"]?.ToString() == "GetTaskAsync")
                        lock (_results) _results[argument["RequestId"]?.ToString() ?? ""] = argument;
                }
            }
        }
        catch (Exception) when (_stop.IsCancellationRequested)
        {
        }
    }

    public void Dispose()
    {
        _stop.Cancel();
        _ws?.Dispose();
        _http.Dispose();
    }
}
