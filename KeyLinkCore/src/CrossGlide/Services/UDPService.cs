/*
 * Finds peers on the local network and exchanges encrypted text with them over UDP. Init fills the
 * device record with the machine UUID, host name and first suitable IPv4 address, binds two
 * clients to that address and starts the background sender. StartBroadcast then sends the record
 * as a JSON beacon on every pass and rebinds both clients when the address changes.
 * StartListeningBroadcast reports other devices' beacons during a limited search window, and
 * StartListeningMessage decrypts incoming messages. SendMessage only queues, and only Init starts
 * the loop that drains the queue, so Init must run before anything is sent.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using KeyLinkCore.CrossGlide.Models;
using Newtonsoft.Json;
using RenmeBex.Com.Lib;
using RenmeBex.Log.Lib;

namespace KeyLinkCore.CrossGlide.Services;

public class UDPService
{
    /// <summary>
    /// Read once when the service is constructed. It is empty when ioreg fails or prints no UUID
    /// entry. It serves as this device's ID and is used to skip its own beacons during discovery.
    /// </summary>
    private readonly string _uuid = GetDeviceUUID();
    public CrossGlideDevice device = new();
    public event Action<CrossGlideDevice> OnDeviceDiscovered = null!;
    public event Action<string, string> OnMessageReceived = null!;
    public event Action OnDeviceSearchEnd = null!;
    public event Action OnIPChanged = null!;
    private UdpClient? _udpClient;
    private UdpClient? _broadcastUdpClient;
    private static IPEndPoint? _selfLocalIPv4;
    private bool _listening;
    private record SendItem(byte[] Data, string Ip);
    private readonly ConcurrentQueue<SendItem> _queue = new();
    /// <summary>
    /// A Set made while the sender is still draining stays signalled, so the next WaitOne returns
    /// at once and the queue is checked again.
    /// </summary>
    private readonly AutoResetEvent _queueEvent = new(false);
    private readonly Lock writeLockObj = new();
    /// <summary>
    /// Cuts out the text between the quotes that follow the IOPlatformUUID key. Example: if the
    /// 20-character keyword starts at index 10, start becomes 30, and a closing quote at index 66
    /// gives a 36-character result.
    /// </summary>
    private static string GetDeviceUUID()
    {
        try
        {
            // 使用 ioreg 执行 shell 命令来读取 IOPlatformUUID
            var startInfo = new ProcessStartInfo
            {
                FileName = "/usr/sbin/ioreg",
                Arguments = "-rd1 -c IOPlatformExpertDevice",
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            using var process = Process.Start(startInfo)!;

            string output = process.StandardOutput.ReadToEnd();

            // 查找 IOPlatformUUID
            string keyword = "\"IOPlatformUUID\" = \"";
            int start = output.IndexOf(keyword);
            if (start >= 0)
            {
                start += keyword.Length;
                int end = output.IndexOf("\"", start);
                if (end > start)
                {
                    return output.Substring(start, end - start);
                }
            }

            return "";
        }
        catch
        {
            return "";
        }
    }
    
    /// <summary>
    /// Returns the first IPv4 unicast address of the first interface, in enumeration order, that is
    /// up, is Ethernet or Wi-Fi, and has none of the listed virtualization words in its name or
    /// description. Returns an empty string if none qualifies.
    /// </summary>
    private static string GetLocalIPv4()
    {
        var interfaces = NetworkInterface.GetAllNetworkInterfaces();

        foreach (var ni in interfaces)
        {
            // 只考虑已连接的网络接口
            if (ni.OperationalStatus != OperationalStatus.Up)
                continue;

            // 仅有效类型：Ethernet / Wi-Fi
            if (ni.NetworkInterfaceType != NetworkInterfaceType.Ethernet &&
                ni.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
                continue;

            // 排除虚拟适配器（Hyper-V、VMware、VirtualBox、Docker、WSL 等）
            string name = ni.Name.ToLowerInvariant();
            string desc = ni.Description.ToLowerInvariant();

            if (name.Contains("vethernet") ||   // ★ Hyper-V
                desc.Contains("vethernet") ||   // ★ Hyper-V
                desc.Contains("hyper-v") ||
                desc.Contains("virtual") ||
                desc.Contains("docker") ||
                desc.Contains("wsl") ||
                desc.Contains("vmware") ||
                desc.Contains("virtualbox"))
            {
                continue;
            }

            // 获取该网卡的 IP 地址
            var ipProps = ni.GetIPProperties();
            var addresses = ipProps.UnicastAddresses;

            foreach (var addr in addresses)
            {
                // 只考虑 IPv4
                if (addr.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return addr.Address.ToString();
                }
            }
        }

        return string.Empty;
    }


    /// <summary>
    /// Without a usable address both clients stay null and the device is marked offline. Port 0
    /// lets the OS pick a separate local port for each client.
    /// </summary>
    public void Init()
    {
        device.ID = _uuid;
        ZLog.Debug("Device UUID = " + device.ID);
        device.Name = Dns.GetHostName();
        ZLog.Debug("Device Host Name = " + device.Name);
        ZLog.Debug("Environment.MachineName = " + Environment.MachineName);
        device.IP = GetLocalIPv4();
        if (!device.IP.IsNullOrEmpty())
        {
            _selfLocalIPv4 = new IPEndPoint(IPAddress.Parse(device.IP), 0);
        }
        else
        {
            device.IsOnline = false;
        }

        if (_selfLocalIPv4.IsNotNull())
        {
            _udpClient = new UdpClient(_selfLocalIPv4);
            _udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
            _broadcastUdpClient = new UdpClient(_selfLocalIPv4);
            _broadcastUdpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
        }

        StartSendLoop();
        OnIPChanged?.Invoke();
    }

    private void StartSendLoop()
    {
        Task.Run(() =>
        {
            while (true)
            {
                // While there is no client, the queue is left as it is. Items wait until a later
                // SendMessage signals the event after a client exists.
                if (!_udpClient.IsNull())
                {
                    while (_queue.TryDequeue(out var item))
                    {
                        // The lock is taken per item, so a rebind in StartBroadcast can happen
                        // between two sends but not during one.
                        using var _ = writeLockObj.EnterScope();
                        try
                        {
                            // Errors are swallowed so that one bad address or closed socket does
                            // not end the loop. The failed item is dropped, not requeued.
                            _udpClient.Send(item.Data, item.Data.Length, item.Ip, Constant.UDP__MESSAGE_PORT);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Waits for the next queued message, also while there is no address to send from.
                _queueEvent.WaitOne();
            }
        });
    }

    /// <summary>
    /// An exception outside the send, such as one from binding a new address, is logged and ends
    /// both polling and beaconing.
    /// </summary>
    public void StartBroadcast()
    {
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    var ip = GetLocalIPv4();
                    if (device.IP != ip)
                    {
                        ZLog.Debug($"IP Changed From [{device.IP}] To [{ip}]");
                        device.IP = ip;
                        // If the address disappears, only device.IP is cleared. The old clients
                        // are kept, and OnIPChanged still fires.
                        if (!ip.IsNullOrEmpty())
                        {
                            _selfLocalIPv4 = new IPEndPoint(IPAddress.Parse(ip), 0);
                            _broadcastUdpClient?.Close();
                            _broadcastUdpClient?.Dispose();
                            _broadcastUdpClient = new UdpClient(_selfLocalIPv4);
                            _broadcastUdpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
                            // The lock lasts to the end of this if block, so it covers closing and
                            // recreating _udpClient but not OnIPChanged.
                            using var _ = writeLockObj.EnterScope();
                            _udpClient?.Close();
                            _udpClient?.Dispose();
                            _udpClient = new UdpClient(_selfLocalIPv4);
                            _udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
                        }

                        OnIPChanged?.Invoke();
                    }

                    if (!_broadcastUdpClient.IsNull())
                    {
                        var jsonString = JsonConvert.SerializeObject(device);
                        byte[] data = Encoding.UTF8.GetBytes(jsonString);
                        var broadcastEndPoint = new IPEndPoint(IPAddress.Broadcast, Constant.UDP__BROADCAST_PORT);
                        try
                        {
                            _broadcastUdpClient.SendAsync(data, data.Length, broadcastEndPoint);
                        }
                        catch
                        {
                        }
                    }

                    // One beacon (or one look for an address) every 500 ms.
                    Thread.Sleep(Constant.SLEEP_TIME_MS);
                }
            }
            catch (Exception e)
            {
                ZLog.Error(e);
            }
        });
    }

    public void StartListeningBroadcast()
    {
        Task.Run(async () =>
        {
            // A second call returns here while a search is running. The flag is cleared only after
            // the window ends.
            if (_listening)
            {
                return;
            }

            using var listener = new UdpClient(Constant.UDP__BROADCAST_PORT);
            listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
            var time = DateTime.Now;
            _listening = true;
            // The token cancels a receive still waiting when the window closes, because the time
            // check runs only between datagrams.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(Constant.SEARCH_SECONDS));
            while ((DateTime.Now - time).TotalSeconds <= Constant.SEARCH_SECONDS)
            {
                UdpReceiveResult result;
                try
                {
                    result = await listener.ReceiveAsync(cts.Token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                var jsonString = Encoding.UTF8.GetString(result.Buffer);
                try
                {
                    var foundDevice = JsonConvert.DeserializeObject<CrossGlideDevice>(jsonString);
                    // A beacon carrying this device's own UUID is skipped, and unparseable
                    // datagrams are ignored. The packet's source address replaces the IP from the
                    // JSON.
                    if (foundDevice != null && foundDevice.ID != _uuid)
                    {
                        foundDevice.IP = result.RemoteEndPoint.Address.ToString();
                        OnDeviceDiscovered?.Invoke(foundDevice);
                    }
                }
                catch
                {
                }
            }

            _listening = false;
            OnDeviceSearchEnd?.Invoke();
        });
    }

    public void StartListeningMessage()
    {
        Task.Run(async () =>
        {
            using var listener = new UdpClient(Constant.UDP__MESSAGE_PORT);
            listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
            while (true)
            {
                // Until a handler is attached, the loop only rechecks this condition and leaves
                // datagrams unread in the socket buffer.
                if (OnMessageReceived == null)
                {
                    continue;
                }

                var received = await listener.ReceiveAsync();
                var jsonString = Encoding.UTF8.GetString(received.Buffer);
                // This reverses SendMessage: the bytes become UTF-8 text, which is then decrypted.
                // An exception here or in the handler is not caught, so it ends this task and
                // message listening with it.
                var realText = StringEncryption.Decrypt(jsonString);
                var ip = received.RemoteEndPoint.Address.ToString();
                OnMessageReceived.Invoke(ip, realText);
            }
        });
    }

    /// <summary>
    /// Encrypts the message and queues it. The send loop later sends it to the message port of ip,
    /// where failures are silent. Only encryption or encoding errors reach the log here.
    /// </summary>
    public void SendMessage(string ip, string message)
    {
        try
        {
            var text = StringEncryption.Encrypt(message);
            var data = Encoding.UTF8.GetBytes(text);
            _queue.Enqueue(new SendItem(data, ip));
            _queueEvent.Set();
        }
        catch (Exception e)
        {
            ZLog.Error(e);
        }
    }
}
