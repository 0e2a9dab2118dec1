using KeyLinkCore.Clipboard;
using KeyLinkCore.CrossGlide.Models;
using KeyLinkCore.CrossGlide.Services;
using KeyLinkCore.Define;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.KeyLink.Entity.Lib.EVT_Def;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Notification;
using RenmeBex.Log.Lib;
using RenmeBex.Mac.Lib;
using RenmeBex.Mac.Lib.Input;
using static KeyLinkCore.CrossGlide.Models.Constant;

namespace KeyLinkCore.CrossGlide
{
    public class CrossGlideMgr
    {
        private readonly UDPService _udpService = new UDPService();
        private readonly TCPService _tcpService = new TCPService();

        private readonly List<CrossGlideDevice> _foundDeviceList = new List<CrossGlideDevice>();
        private readonly List<CrossGlideServerDevice> _connectRequestList = new List<CrossGlideServerDevice>();
        private CrossGlideServerDevice _serverDevice = null;

        private static readonly CrossGlideMgr _instance = new CrossGlideMgr();
        public static CrossGlideMgr Instance => _instance;
        public List<CrossGlideDevice> FoundDeviceList => _foundDeviceList;

        public CrossGlideDevice CurrentDevice => _udpService.device;
        public CrossGlideServerDevice ServerDevice => _serverDevice;
        public bool IsServer => (_serverDevice != null && CurrentDevice.ID == _serverDevice.ID);

        public void Start()
        {
            _udpService.Init();
            _udpService.OnDeviceDiscovered += OnDeviceDiscovered;
            _udpService.OnDeviceSearchEnd += OnDeviceSearchEnd;
            _udpService.OnMessageReceived += OnMessageReceived;
            _udpService.OnIPChanged += OnIPChanged;
            _tcpService.OnSendError += OnFileSendError;
            _tcpService.OnReceiveError += OnFileReceiveError;
            LoadConfig();
            StartNetService();
            StartCheckOnline();

            DeviceHook.Instance.RegMouseMoveHandler(MouseMovePredicate, 100);
            DeviceHook.Instance.RegMouseClickHandler(MousePredicate, 100);
            DeviceHook.Instance.RegMouseScrollHandler(MouseScrollPredicate, 100);
            DeviceHook.Instance.RegKeyboardClickHandler(KeyboardPredicate, 100);
        }

        public void ServerInit()
        {
            SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
        }

        private void StartNetService()
        {
            _udpService.StartBroadcast();
            _udpService.StartListeningMessage();
            _tcpService.StartFileServer();
        }

        private void StartCheckOnline()
        {
            Task.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        if (IsServer)
                        {
                            BroadcastMessage($"#Beat|{EVENT_TYPE.REQUEST}|{CurrentDevice.ID}");
                        }

                        if (_serverDevice != null)
                        {
                            if (IsServer)
                            {
                                bool update = false;
                                DateTime now = DateTime.Now;
                                foreach (List<CrossGlideDevice> devices in _serverDevice.Connections.Values)
                                {
                                    foreach (CrossGlideDevice device in devices)
                                    {
                                        double pass = (now - device.LastUpdateTime).TotalSeconds;
                                        if (device.IsOnline)
                                        {
                                            if (pass > OFFLINE_SECONDS)
                                            {
                                                if (!update)
                                                {
                                                    update = true;
                                                }
                                                device.IsOnline = false;
                                            }
                                        }
                                        else
                                        {
                                            if (pass < OFFLINE_SECONDS)
                                            {
                                                if (!update)
                                                {
                                                    update = true;
                                                }
                                                device.IsOnline = true;
                                            }
                                        }
                                    }
                                }

                                if (update)
                                {
                                    UpdateConnection();
                                    SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
                                }
                            }
                            else
                            {
                                double pass = (DateTime.Now - _serverDevice.LastUpdateTime).TotalSeconds;
                                if (_serverDevice.IsOnline)
                                {
                                    if (pass > OFFLINE_SECONDS)
                                    {
                                        _serverDevice.IsOnline = false;
                                        SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
                                    }
                                }
                                else
                                {
                                    if (pass < OFFLINE_SECONDS)
                                    {
                                        _serverDevice.IsOnline = true;
                                        SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
                                    }
                                    else
                                    {
                                        SendMessage(_serverDevice.IP, "#CheckConnection|" + CurrentDevice.ID);
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        ZLog.Error(e);
                    }
                    Thread.Sleep(SLEEP_TIME_MS);
                }
            });
        }

        private string SaveConfig()
        {
            if (_serverDevice == null)
            {
                File.WriteAllTextAsync(UserWorkspacePath.CrossGlideConfigPath, string.Empty);
                return string.Empty;
            }

            if(string.IsNullOrEmpty(_serverDevice.IP))
            {
                ZLog.Info("Save Config Failed！Server Is Vaild But IP Is Null");
                return string.Empty;
            }
            string serverStr = _serverDevice.JsonSerialize();
            File.WriteAllTextAsync(UserWorkspacePath.CrossGlideConfigPath, serverStr);
            ZLog.Info("Save Config！Sever = " + _serverDevice.Display);
            return serverStr;
        }

        private void LoadConfig()
        {
            if (File.Exists(UserWorkspacePath.CrossGlideConfigPath))
            {
                string serverStr = File.ReadAllText(UserWorkspacePath.CrossGlideConfigPath);
                SetServer(serverStr.JsonDeserialize<CrossGlideServerDevice>());

                BroadcastReliableMessage("#UpdateConnection|" + serverStr);

                if (_serverDevice != null)
                {
                    _serverDevice.LastUpdateTime = DateTime.MinValue;
                    if (IsServer)
                    {
                        _serverDevice.IP = CurrentDevice.IP;
                        _serverDevice.IsOnline = CurrentDevice.IsOnline;
                        CurrentDevice.IsActive = _serverDevice.IsActive;
                    }
                    else
                    {
                        _serverDevice.GetDevice(CurrentDevice.ID, CurrentDevice.IP, out CrossGlideDevice self);
                        if (self.IsNotNull())
                        {
                            CurrentDevice.IsActive = self.IsActive;
                        }
                    }
                }
            }
        }

        private void SetServer(CrossGlideServerDevice server)
        {
            _serverDevice = server;
            if (_serverDevice != null)
            {
                _serverDevice.MouseLocatedDeviceID = _serverDevice.ID;
                _serverDevice.LastUpdateTime = DateTime.Now;
            }
        }

        private void UpdateConnection()
        {
            if (!IsServer)
            {
                return;
            }

            Task.Run(() =>
            {
                if (!_serverDevice.IsValid)
                {
                    _tcpService.ForceStopTranserfer();
                }

                var mouseDevice = _serverDevice.GetMouseLocatedDevice();
                if (mouseDevice == null || !mouseDevice.IsValid)
                {
                    _serverDevice.MouseLocatedDeviceID = _serverDevice.ID;
                }

                string serverStr = SaveConfig();
                BroadcastReliableMessage("#UpdateConnection|" + serverStr);

                SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
            });
        }

        private void DeleteConnection()
        {
            _tcpService.ForceStopTranserfer();
            SetServer(null);
            SaveConfig();
            SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
            CurrentDevice.IsActive = true;
        }

        private void AddDevice(CrossGlideDevice device)
        {
            if (!IsServer)
            {
                return;
            }

            DIRECTION direction = _serverDevice.IdleDirection;
            if (direction == DIRECTION.NONE)
            {
                ZLog.Debug("当前连接数量已达到最大值");
                SendMSGToUIBeforeConnect(CrossGlideEventType.Response_ConnectionCountMax, "超过最大连接数");
                SendMessage(device.IP,"#DeleteConnection");
                return;
            }

            device.LastUpdateTime = DateTime.Now; 
            _serverDevice.Connections[direction].Add(device);
            SendMSGToUIBeforeConnect(CrossGlideEventType.Response_Success, _serverDevice);
            UpdateConnection();
        }

        private void SendClipboard(string ip)
        {
            if (Global.GlobalSetting.CrossCopyAndPaste)
            {
                ZLog.Debug($"当前剪切板的状态为: {ClipboardHelper.Instance.TransferState}");
                if (ClipboardHelper.Instance.TransferState == CLIPBOARD_TRANSFER_STATE.OVERSIZE)
                {
                    SendMSGToUIAfterConnect(CrossGlideEventType.FileTooLarge, null);
                    return;
                }

                if (ClipboardHelper.Instance.TransferState == CLIPBOARD_TRANSFER_STATE.COPIED)
                {
                    if (string.IsNullOrEmpty(ClipboardHelper.Instance.cache.HashValue))
                    {
                        SendMessage(ip, $"#ClipboardEvent|{CLIPBOARD_EVENT.TEXT_UPDATE}|{ClipboardHelper.Instance.cache.Content}");
                    }
                    else
                    {
                        string[] filePaths = ClipboardHelper.Instance.cache.Content.Split('\n');
                        SendMessage(ip, $"#ClipboardEvent|{CLIPBOARD_EVENT.FILE_TRANSFER_START}|{EVENT_TYPE.REQUEST}|{filePaths.Length}|{ClipboardHelper.Instance.cache.HashValue}");
                    }
                }
            }
            else
            {
                ZLog.Debug("复制选项未开启");
            }
        }

        public void SendMessage(string ip, string msg)
        {
            _udpService.SendMessage(ip, msg);
        }

        public void BroadcastMessage(string msg)
        {
            if (IsServer)
            {
                foreach (var devices in _serverDevice.Connections.Values)
                {
                    foreach (var device in devices)
                    {
                        SendMessage(device.IP,msg);
                    }
                }
            }
        }

        public void BroadcastReliableMessage(string msg)
        {
            if (IsServer)
            {
                foreach (var devices in _serverDevice.Connections.Values)
                {
                    foreach (var device in devices)
                    {
                        if (device.IsOnline)
                        {
                            SendMessage(device.IP,msg);
                        }
                        else
                        {
                            SendMessage(device.IP,msg);
                        }
                    }
                }
            }
        }

        private void OnDeviceDiscovered(CrossGlideDevice device)
        {
            if (_serverDevice != null)
            {
                if (_serverDevice.Equals(device) || _serverDevice.GetDevice(device.ID, device.IP, out CrossGlideDevice _) != DIRECTION.NONE)
                {
                    ZLog.Debug($"{device.Display}设备已在当前连接中！");
                    return;
                }
            }

            if (!_foundDeviceList.Any(d => d.ID == device.ID))
            {
                device.IsActive = true;
                _foundDeviceList.Add(device);
                SendMSGToUIBeforeConnect(CrossGlideEventType.Find, device);
            }
        }

        private void OnDeviceSearchEnd()
        {
            ZLog.Debug("检索完成");
        }

        private void OnIPChanged()
        {
            if (_serverDevice != null)
            {
                _tcpService.ForceStopTranserfer();
                _serverDevice.MouseLocatedDeviceID = String.Empty;
                CurrentDevice.IsOnline = CurrentDevice.IsNetConnected;
                if (IsServer)
                {
                    _serverDevice.IP = CurrentDevice.IP;
                    _serverDevice.IsOnline = CurrentDevice.IsOnline;
                }
            }
        }

        private void OnFileSendError(string error)
        {
            ZLog.Debug(error);
            _tcpService.StopSendClient();
            _tcpService.fileCount = 0;
            ClipboardHelper.Instance.TransferState = CLIPBOARD_TRANSFER_STATE.COPIED;
            SendMSGToUIAfterConnect(CrossGlideEventType.FileTransform, false);
        }

        private void OnFileReceiveError(string error)
        {
            ZLog.Debug(error);
            _tcpService.StopReciveClient();
            ClipboardHelper.Instance.TransferState = CLIPBOARD_TRANSFER_STATE.COPIED;
            ClipboardHelper.Instance.ClearReceiveFiles();
            SendMSGToUIAfterConnect(CrossGlideEventType.FileTransform, false);
        }

        private void OnMessageReceived(string ip, string msg)
        {
            try
            {
                bool IsFromServer(string ip)
                {
                    if (_serverDevice == null)
                    {
                        ZLog.Debug($"Error: No Connection!!");
                        return false;
                    }
                    if (ip != _serverDevice.IP)
                    {
                        ZLog.Debug($"Error: Message Is Not Send From Current Server {msg}!!");
                        ZLog.Debug($"Current Server IP: {_serverDevice.IP}");
                        ZLog.Debug($"Message Sender IP: {ip}");
                        return false;
                    }
                    return true;
                }

                if (msg.StartsWith("#Beat"))
                {
                    var parts = msg.Split('|');
                    if (Enum.TryParse(parts[1],true, out EVENT_TYPE type))
                    {
                        switch (type)
                        {
                            case EVENT_TYPE.REQUEST:
                                if (IsFromServer(ip) && parts[2] == _serverDevice.ID)
                                {
                                    _serverDevice.LastUpdateTime = DateTime.Now;
                                    SendMessage(ip,$"#Beat|{EVENT_TYPE.RESPONSE}|{CurrentDevice.ID}");
                                }
                                else
                                {
                                    ZLog.Debug("Error: Beat Is Not Send By Current Server!!");
                                    ZLog.Debug("Current Server ID: " + _serverDevice?.ID + ", IP: " + _serverDevice?.IP);
                                    ZLog.Debug("Received From ID: " + parts[2] + ", IP: " + ip);
                                    SendMessage(ip,$"#DeleteDevice|{CurrentDevice.ID}|{CurrentDevice.IP}");
                                }
                                break;
                            case EVENT_TYPE.RESPONSE:
                                if (IsServer)
                                {
                                    if (_serverDevice.GetDevice(parts[2], ip, out CrossGlideDevice origin) != DIRECTION.NONE)
                                    {
                                        origin.LastUpdateTime = DateTime.Now;
                                    }
                                    else
                                    {
                                        ZLog.Debug("Error: Not Found Beat Response Sender In Current Connection!!");
                                        ZLog.Debug("IP: " + ip + " ID: " + parts[2]);
                                    }
                                }
                                else
                                {
                                    ZLog.Debug("Error: Current Device Is Not Server Device!!");
                                }
                                break;
                        }
                    }
                }
                else if (msg.StartsWith("#AddDevice"))
                {
                    var parts = msg.Split('|');
                    if (IsServer && IsPeer(ip))
                    {
                        var device = parts[1].JsonDeserialize<CrossGlideDevice>();
                        AddDevice(device);
                    }
                    else
                    {
                        ZLog.Debug("Error: Current Device Is Not Server Device!!");
                    }
                }
                else if (msg.StartsWith("#DeleteDevice"))
                {
                    var parts = msg.Split('|');
                    if (IsServer && IsPeer(ip))
                    {
                        DeleteDevice(parts[1], parts[2]);
                    }
                    else
                    {
                        if(IsFromServer(ip))
                        {
                            if (CurrentDevice.Check(parts[1], parts[2]))
                            {
                                DeleteConnection();
                            }
                            else
                            {
                                SendMessage(_serverDevice.IP,msg);
                            }
                        }
                    }
                }
                else if (msg.StartsWith("#ChangeDeviceState"))
                {
                    if (IsServer && IsPeer(ip))
                    {
                        var parts = msg.Split('|');
                        if(bool.TryParse(parts[3], out bool isActive))
                        {
                            ChangeConnectionState(parts[1], parts[2], isActive);
                        }
                    }
                    else
                    {
                        ZLog.Debug("Error: Current Device Is Not Server Device!!");
                    } 
                }
                else if (msg.StartsWith("#ChangeDeviceDirection"))
                {
                    if (IsServer && IsPeer(ip))
                    {
                        var parts = msg.Split('|');
                        if (Enum.TryParse(parts[3], true, out DIRECTION direction) && int.TryParse(parts[4], out int index))
                        {
                            ChangeConnectionDirection(parts[1], parts[2], direction, index);
                        }
                    }
                }
                else if (msg.StartsWith("#ChangeMouseLocatedDevice"))
                {
                    if (IsServer && IsPeer(ip))
                    {
                        var parts = msg.Split('|');
                        _serverDevice.MouseLocatedDeviceID = parts[1];
                        UpdateConnection();
                    }
                    else
                    {
                        ZLog.Debug("Error: Current Device Is Not Server Device!!");
                    }
                }
                else if (msg.StartsWith("#CreateConnection"))
                {
                    var parts = msg.Split('|');
                    if (Enum.TryParse(parts[1], true, out EVENT_TYPE type))
                    {
                        switch (type)
                        {
                            case EVENT_TYPE.REQUEST:
                                {
                                    CrossGlideServerDevice server = parts[2].JsonDeserialize<CrossGlideServerDevice>();
                                    if (!_connectRequestList.Any(d => d.Equals(server)))
                                    {
                                        _connectRequestList.Add(server);
                                    }
                                    SendMSGToUIBeforeConnect(CrossGlideEventType.Request, server);
                                    break;
                                }
                            case EVENT_TYPE.RESPONSE:
                                {
                                    if (parts.Length < 3)
                                    {
                                        ZLog.Debug($"设备 {ip} 拒绝连接");
                                        SendMSGToUIBeforeConnect(CrossGlideEventType.Response_ConnectionRejected, "设备拒绝连接");
                                        break;
                                    }
                                    var device = parts[2].JsonDeserialize<CrossGlideDevice>();

                                    if (device == null || device.IP != ip || _foundDeviceList == null || _foundDeviceList.Count <= 0 || !_foundDeviceList.Any(d => d.Equals(device)))
                                    {
                                        SendMSGToUIBeforeConnect(CrossGlideEventType.Response_Mismatch, "无法匹配设备IP");
                                        SendMessage(ip,"#DeleteConnection");
                                        return;
                                    }
                                    if (IsServer)
                                    {
                                        AddDevice(device);
                                        break;
                                    }
                                    else
                                    {
                                        if (_serverDevice == null)
                                        {
                                            SetServer(new CrossGlideServerDevice(CurrentDevice));
                                            AddDevice(device);
                                            break;
                                        }
                                        else
                                        {
                                            SendMessage(_serverDevice.IP, "#AddDevice|" + device.JsonSerialize());
                                        }
                                    }
                                    DIRECTION direction = _serverDevice.IdleDirection;
                                    if (direction == DIRECTION.NONE)
                                    {
                                        ZLog.Debug("当前连接数量已达到最大值");
                                        SendMSGToUIBeforeConnect(CrossGlideEventType.Response_ConnectionCountMax, "超过最大连接数");
                                        break;
                                    }
                                    SendMSGToUIBeforeConnect(CrossGlideEventType.Response_Success, _serverDevice);
                                    break;
                                }
                            case EVENT_TYPE.CANCEL:
                                {
                                    var server = parts[2].JsonDeserialize<CrossGlideServerDevice>();
                                    _connectRequestList.RemoveAll(d => d.Equals(server));
                                    SendMSGToUIBeforeConnect(CrossGlideEventType.CancelRequest, "取消连接");
                                    break;
                                }
                        }
                    }
                }
                else if (msg.StartsWith("#UpdateConnection"))
                {
                    if (IsFromServer(ip))
                    {
                        var parts = msg.Split('|');

                        CrossGlideServerDevice server = parts[1].JsonDeserialize<CrossGlideServerDevice>();
                        if (server != null)
                        {
                            if(_serverDevice.Equals(server))
                            {
                                _serverDevice.UpdateAll(server);
                                SaveConfig();
                                if(_serverDevice.GetDevice(CurrentDevice.ID, CurrentDevice.IP, out CrossGlideDevice selfDevice) != DIRECTION.NONE)
                                {
                                    CurrentDevice.IsActive = selfDevice.IsActive;
                                    if(!selfDevice.IsActive)
                                    {
                                        _tcpService.ForceStopTranserfer();
                                    }
                                }
                                SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
                            }
                            else
                            {
                                ZLog.Debug($"Error: Message Content Server Is Not Current Server!!");
                                ZLog.Debug($"Current Server: {_serverDevice.Display}");
                                ZLog.Debug($"Content Server: {server.Display}");
                            }
                        }
                        else
                        {
                            ZLog.Debug("Error: Message Content Server Is Null!!");
                        } 
                    }
                }
                else if (msg.StartsWith("#DeleteConnection"))
                {
                    DeleteConnection();
                }
                else if (msg.StartsWith("#CheckConnection"))
                {
                    var parts = msg.Split('|');
                    if(!IsServer || _serverDevice.GetDevice(parts[1], ip, out _) == DIRECTION.NONE)
                    {
                        SendMessage(ip,"#DeleteConnection");
                    }
                }
                else if (msg.StartsWith("#MouseEvent"))
                {
                    var parts = msg.Split('|');

                    if (_serverDevice == null || !IsPeer(ip) || !Enum.TryParse(parts[1], true, out MOUSE_EVENT type))
                    {
                        return;
                    }

                    switch (type)
                    {
                        case MOUSE_EVENT.MOVE:
                            {
                                if(!CurrentDevice.Equals(_serverDevice.GetMouseLocatedDevice()) || !int.TryParse(parts[2], out int deltaX) || !int.TryParse(parts[3], out int deltaY))
                                {
                                    return;
                                }

                                DeviceHook.Instance.MouseMove(deltaX, deltaY, out int x, out int y);
                                if(Constant.CheckCtrlEvent)
                                {
                                    foreach (var direction in _serverDevice.Connections.Keys)
                                    {
                                        if (Constant.CheckNearScreenEdge(x, y, direction, out int offset))
                                        {
                                            ReleaseAllPressedKeys();

                                            CrossGlideDevice device = _serverDevice.GetNeighborDevice(CurrentDevice, direction);
                                            if (device == null)
                                            {
                                                break;
                                            }

                                            _serverDevice.MouseLocatedDeviceID = device.ID;
                                            Task.Run(() =>
                                            {
                                                SendMessage(device.IP, $"#MouseEvent|{MOUSE_EVENT.REPOSITION}|{Constant.Reverse(direction)}|{offset}");
                                                SendMessage(device.IP, $"#MouseEvent|{MOUSE_EVENT.MOVE}|{deltaX}|{deltaY}");
                                                SendClipboard(device.IP);

                                                if (IsServer)
                                                {
                                                    UpdateConnection();
                                                }
                                                else
                                                {
                                                    SendMessage(_serverDevice.IP, "#ChangeMouseLocatedDevice|" + device.ID);
                                                }
                                            });
                                            break;
                                        }
                                    }
                                }
                                break;
                            }
                        case MOUSE_EVENT.DOWN:
                            {
                                if(!CurrentDevice.Equals(_serverDevice.GetMouseLocatedDevice()) || !Enum.TryParse(parts[2], true, out ButtonType button) || !bool.TryParse(parts[3], out bool isPress))
                                {
                                    return;
                                }

                                DeviceHook.Instance.MouseClick(button, isPress);
                                break;
                            }
                        case MOUSE_EVENT.SCROLL:
                            {
                                if(!CurrentDevice.Equals(_serverDevice.GetMouseLocatedDevice()) || !int.TryParse(parts[2], out int scrollX) || !int.TryParse(parts[3], out int scrollY))
                                {
                                    return;
                                }

                                DeviceHook.Instance.MouseWheel(scrollX,scrollY,120);
                                break;
                            }
                        case MOUSE_EVENT.REPOSITION:
                            {
                                if(CurrentDevice.Equals(_serverDevice.GetMouseLocatedDevice()) || !Enum.TryParse(parts[2], true, out DIRECTION direction) || !int.TryParse(parts[3], out int offset))
                                {
                                    return;
                                }
                                var (screenLeft, screenTop, screenRight, screenBottom) = DisplayUtil.GetScreenEdge();
                                int safeMargin = 3;
                                int newX, newY;
                                switch (direction)
                                {
                                    case DIRECTION.TOP:
                                        newX = offset;
                                        newY = screenTop + safeMargin;
                                        break;
                                    case DIRECTION.BOTTOM:
                                        newX = offset;
                                        newY = screenBottom - safeMargin;
                                        break;
                                    case DIRECTION.LEFT:
                                        newX = screenLeft + safeMargin;
                                        newY = offset;
                                        break;
                                    case DIRECTION.RIGHT:
                                        newX = screenRight - safeMargin;
                                        newY = offset;
                                        break;
                                    default:
                                        return;
                                }
                                DeviceHook.Instance.SetPosition(newX, newY);
                                break;
                            }
                    }
                }
                else if (msg.StartsWith("#KeyboardEvent"))
                {
                    var parts = msg.Split('|');

                    if (_serverDevice == null || !IsPeer(ip) || !CurrentDevice.Equals(_serverDevice.GetMouseLocatedDevice()) || !Enum.TryParse(parts[1], true, out ButtonType button) || !bool.TryParse(parts[2], out bool isPress))
                    {
                        return;
                    }

                    DeviceHook.Instance.KeyboardClick(button, isPress);
                }
                else if (msg.StartsWith("#ClipboardEvent"))
                {
                    if (Global.GlobalSetting.CrossCopyAndPaste)
                    {
                        var parts = msg.Split('|');

                        if (_serverDevice == null || !IsPeer(ip) || !Enum.TryParse(parts[1], true, out CLIPBOARD_EVENT type))
                        {
                            return;
                        }
                        switch (type)
                        {
                            case CLIPBOARD_EVENT.TEXT_UPDATE:
                                int offset = "#ClipboardEvent".Length + CLIPBOARD_EVENT.TEXT_UPDATE.ToString().Length + 2;
                                ClipboardHelper.Instance.SetTextToClipboard(msg[offset..]);
                                break;
                            case CLIPBOARD_EVENT.FILE_TRANSFER_START:
                                if (!Enum.TryParse(parts[2], true, out EVENT_TYPE clipboardEventType))
                                {
                                    return;
                                }
                                switch (clipboardEventType)
                                {
                                    case EVENT_TYPE.REQUEST:
                                        ZLog.Debug("Receive EVENT_CLIPBOARD_TRANSFER_START REQUEST");
                                        if (int.TryParse(parts[3], out int count))
                                        {
                                            ZLog.Info($"Local File Hash: {ClipboardHelper.Instance.cache.HashValue}");
                                            ZLog.Info($"Sender File Hash: {parts[4]}");
                                            if (parts[4] == ClipboardHelper.Instance.cache.HashValue)
                                            {
                                                ZLog.Debug("Send EVENT_CLIPBOARD_TRANSFER_START RESPONSE: Unnessary");
                                                SendMessage(ip,$"#ClipboardEvent|{CLIPBOARD_EVENT.FILE_TRANSFER_START}|{EVENT_TYPE.RESPONSE}|{false}");
                                                break;
                                            }
                                            ClipboardHelper.Instance.TransferState = CLIPBOARD_TRANSFER_STATE.BUSY;
                                            ClipboardHelper.Instance.ClearReceiveFiles();
                                            ZLog.Debug($"Send EVENT_CLIPBOARD_TRANSFER_START RESPONSE: FileCount = {count}");
                                            _tcpService.fileCount = count;
                                            _tcpService.senderIP = ip;
                                            SendMessage(ip, $"#ClipboardEvent|{CLIPBOARD_EVENT.FILE_TRANSFER_START}|{EVENT_TYPE.RESPONSE}|{true}");
                                            SendMSGToUIAfterConnect(CrossGlideEventType.FileTransform, true);
                                        }
                                        else
                                        {
                                            ZLog.Debug("Send EVENT_CLIPBOARD_TRANSFER_START RESPONSE: Not Ready");
                                            SendMessage(ip,$"#ClipboardEvent|{CLIPBOARD_EVENT.FILE_TRANSFER_START}|{EVENT_TYPE.RESPONSE}|{false}");
                                        }
                                        break;
                                    case EVENT_TYPE.RESPONSE:
                                        ZLog.Debug("Receive EVENT_CLIPBOARD_TRANSFER_START RESPONSE");
                                        if (bool.TryParse(msg.Split('|')[3], out bool flag) && flag)
                                        {
                                            SendMSGToUIAfterConnect(CrossGlideEventType.FileTransform, true);
                                            string[] filePaths = ClipboardHelper.Instance.cache.Content.Split('\n');
                                            Task.Run(async () =>
                                            {
                                                try
                                                {
                                                    ClipboardHelper.Instance.TransferState = CLIPBOARD_TRANSFER_STATE.BUSY;
                                                    foreach (var item in filePaths)
                                                    {
                                                        ZLog.Debug($"Start File Transfer: FilePath = {item}");
                                                        await _tcpService.SendFileAsync(ip, item);
                                                    }
                                                    SendMessage(ip,$"#ClipboardEvent|{CLIPBOARD_EVENT.FILE_TRANSFER_END}|{EVENT_TYPE.REQUEST}");
                                                }
                                                catch (Exception e)
                                                {
                                                    ZLog.Error(e);
                                                }
                                            });
                                        }
                                        else
                                        {
                                            ZLog.Debug("Not Ready For Receive");
                                            ClipboardHelper.Instance.TransferState = CLIPBOARD_TRANSFER_STATE.COPIED;
                                        }
                                        break;
                                }
                                break;
                            case CLIPBOARD_EVENT.FILE_TRANSFER_END:
                                if (!Enum.TryParse(parts[2], true, out EVENT_TYPE endEventType))
                                {
                                    return;
                                }
                                switch (endEventType)
                                {
                                    case EVENT_TYPE.REQUEST:
                                        ZLog.Debug("Receive EVENT_CLIPBOARD_TRANSFER_END REQUEST");
                                        Task.Run(() =>
                                        {
                                            while (_tcpService.fileCount != 0)
                                            {
                                                Thread.Sleep(100);
                                            }
                                            ZLog.Debug("Receive File Finish");
                                            ClipboardHelper.Instance.TransferState = CLIPBOARD_TRANSFER_STATE.FREE;
                                            List<string> localFilePaths = ClipboardHelper.Instance.GetReceiveFiles();
                                            ClipboardHelper.Instance.SetFilesToClipboard(localFilePaths);

                                            SendMSGToUIAfterConnect(CrossGlideEventType.FileTransform, false);
                                            SendMessage(ip,$"#ClipboardEvent|{CLIPBOARD_EVENT.FILE_TRANSFER_END}|{EVENT_TYPE.RESPONSE}");
                                        });
                                        break;
                                    case EVENT_TYPE.RESPONSE:
                                        ZLog.Debug("Receive EVENT_CLIPBOARD_TRANSFER_END RESPONSE");
                                        ClipboardHelper.Instance.TransferState = CLIPBOARD_TRANSFER_STATE.COPIED;
                                        SendMSGToUIAfterConnect(CrossGlideEventType.FileTransform, false);
                                        break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        ZLog.Debug("复制选项未开启");
                    }

                }
                else
                {
                    ZLog.Debug($"无法解析来自IP: {ip} 的消息: {msg}");
                }
            }
            catch (Exception e)
            {
                ZLog.Error(e);
            }
        }

        private bool IsPeer(string ip)
        {
            return _serverDevice != null && (ip == _serverDevice.IP || _serverDevice.Connections.Values.Any(devices => devices.Any(d => d.IP == ip)));
        }

        private void ReleaseAllPressedKeys()
        {
            DeviceHook.Instance.SetPressCtrl(false);
            InputUtil.ReleaseAllKeys();
        }

        private bool MouseMovePredicate(string path, int x, int y, int moveX, int moveY, bool isRawData)
        {
            if (!Global.DeviceConnectStrList.Any(path.Contains))
            {
                return false;
            }

            if (_serverDevice == null || !_serverDevice.IsValid)
            {
                return false;
            }

            if (!CurrentDevice.IsActive)
            {
                return false;
            }

            CrossGlideDevice device = _serverDevice.GetMouseLocatedDevice();
            if (device == null || !device.IsValid)
            {
                return false;
            }

            if (string.Equals(CurrentDevice.ID,device.ID))
            {
                if (Constant.CheckCtrlEvent)
                {
                    foreach (var direction in _serverDevice.Connections.Keys)
                    {
                        if (Constant.CheckNearScreenEdge(x, y, direction, out int offset))
                        {
                            ReleaseAllPressedKeys();

                            CrossGlideDevice dest = _serverDevice.GetNeighborDevice(CurrentDevice, direction);
                            if (dest != null && dest.IsValid)
                            {
                                if (isRawData)
                                {
                                    _serverDevice.MouseLocatedDeviceID = dest.ID;
                                    Task.Run(() =>
                                    {
                                        Console.WriteLine("CheckNearScreenEdge " + dest.Name);
                                        SendMessage(dest.IP, $"#MouseEvent|{MOUSE_EVENT.REPOSITION}|{Constant.Reverse(direction)}|{offset}");
                                        SendMessage(dest.IP, $"#MouseEvent|{MOUSE_EVENT.MOVE}|{moveX}|{moveY}");
                                        SendClipboard(dest.IP);
                                        if (IsServer)
                                        {
                                            UpdateConnection();
                                        }
                                        else
                                        {
                                            SendMessage(_serverDevice.IP, "#ChangeMouseLocatedDevice|" + dest.ID);
                                        }
                                    });
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                if(isRawData)
                {
                    SendMessage(device.IP,$"#MouseEvent|{MOUSE_EVENT.MOVE}|{moveX}|{moveY}");
                }
                return true;
            }

            return false;
        }

        private bool MousePredicate(string path, ButtonType type, bool isPress)
        {
            if (!Global.DeviceConnectStrList.Any(path.Contains))
            {
                return false;
            }

            if (_serverDevice == null || !_serverDevice.IsValid)
            {
                return false;
            }

            if (!CurrentDevice.IsActive)
            {
                return false;
            }

            CrossGlideDevice device = _serverDevice.GetMouseLocatedDevice();
            if (device == null || !device.IsValid || string.Equals(CurrentDevice.ID, device.ID))
            {
                return false;
            }

            SendMessage(device.IP,$"#MouseEvent|{MOUSE_EVENT.DOWN}|{type}|{isPress}");
            return true;
        }

        private bool MouseScrollPredicate(string path, int delta, bool isHorizontal)
        {
            if (!Global.DeviceConnectStrList.Any(path.Contains))
            {
                return false;
            }

            if (_serverDevice == null || !_serverDevice.IsValid)
            {
                return false;
            }

            if (!CurrentDevice.IsActive)
            {
                return false;
            }

            CrossGlideDevice device = _serverDevice.GetMouseLocatedDevice();
            if (device == null || !device.IsValid || string.Equals(CurrentDevice.ID, device.ID))
            {
                return false;
            }

            int scrollDeltaX = isHorizontal ? delta : 0;
            int scrollDeltaY = isHorizontal ? 0 : delta;

            SendMessage(device.IP, $"#MouseEvent|{MOUSE_EVENT.SCROLL}|{scrollDeltaX}|{scrollDeltaY}");
            return true;
        }

        private bool KeyboardPredicate(string path, ButtonType type, bool isPress)
        {
            if (_serverDevice == null || !_serverDevice.IsValid || !CurrentDevice.IsValid)
            {
                return false;
            }

            if (!CurrentDevice.IsActive)
            {
                return false;
            }

            CrossGlideDevice device = _serverDevice.GetMouseLocatedDevice();
            if (device == null || !device.IsValid || string.Equals(CurrentDevice.ID, device.ID))
            {
                return false;
            }

            SendMessage(device.IP,$"#KeyboardEvent|{type}|{isPress}");
            return true;
        }

        public void OnExit()
        {
            SaveConfig();
        }

        public void StartFindDevice()
        {
            CurrentDevice.IsActive = true;
            _foundDeviceList.Clear();
            _udpService.StartListeningBroadcast();
        }

        public void CreateConnectRequest(string ip)
        {
            CrossGlideServerDevice server = _serverDevice ?? new CrossGlideServerDevice(CurrentDevice);
            SendMessage(ip,$"#CreateConnection|{EVENT_TYPE.REQUEST}|{server.JsonSerialize()}");
        }

        public void CancelCreateRequest(string ip)
        {
            // The same record the request sent, so the peer finds the request it stored.
            CrossGlideServerDevice server = _serverDevice ?? new CrossGlideServerDevice(CurrentDevice);
            SendMessage(ip,$"#CreateConnection|{EVENT_TYPE.CANCEL}|{server.JsonSerialize()}");
        }

        public void ChangeConnectionDirection(string id, string ip, DIRECTION direction, int index)
        {
            if (_serverDevice == null)
            {
                ZLog.Debug("No Connection");
                return;
            }

            if (direction == DIRECTION.LEFT || direction == DIRECTION.RIGHT)
            {
                if (index >= HORIZONTAL_MAX_COUNT)
                {
                    ZLog.Debug($"超出{direction}方向的最大连接数");
                    return;
                }
            }
            else if (direction == DIRECTION.TOP || direction == DIRECTION.BOTTOM)
            {
                if (index >= 2)
                {
                    ZLog.Debug($"超出{direction}方向的最大连接数");
                    return;
                }
            }
            else
            {
                ZLog.Debug($"Direction Error: {direction}");
                return;
            }

            if (IsServer)
            {
                var origin = _serverDevice.GetDevice(id, ip, out CrossGlideDevice device);
                if (device != null)
                {
                    _serverDevice.Connections[origin].Remove(device);
                    _serverDevice.Connections[direction].Insert(Math.Min(index, _serverDevice.Connections[direction].Count), device);
                    UpdateConnection();
                }
                else
                {
                    ZLog.Debug("Error: Device Is Not Found In Current Connection!!");
                    ZLog.Debug("IP: " + ip + " ID: " + id);
                }
            }
            else
            {
                SendMessage(_serverDevice.IP, $"#ChangeDeviceDirection|{id}|{ip}|{direction}|{index}");
            }
        }

        public void ChangeConnectionState(string id,string ip,bool isActive)
        {
            if (_serverDevice == null)
            {
                return;
            }

            if (IsServer)
            {
                if (string.Equals(id, CurrentDevice.ID))
                {
                    _serverDevice.IsActive = isActive;
                    CurrentDevice.IsActive = isActive;
                    UpdateConnection();
                }
                else
                {
                    if(_serverDevice.GetDevice(id,ip, out CrossGlideDevice device) != DIRECTION.NONE)
                    {
                        device.IsActive = isActive;
                        UpdateConnection();
                    }
                    else
                    {
                        ZLog.Debug("Error: Device Is Not Found In Current Connection!!");
                        ZLog.Debug("IP: " + ip + " ID: " + id);
                    }
                }
            }
            else
            {
                SendMessage(_serverDevice.IP, $"#ChangeDeviceState|{id}|{ip}|{isActive}");
            }
        }

        public void DeleteDevice(string id, string ip)
        {
            if (_serverDevice == null)
            {
                return;
            }

            string msg = $"#DeleteDevice|{id}|{ip}";
            if (IsServer)
            {
                if (CurrentDevice.Check(id, ip))
                {
                    BroadcastReliableMessage("#DeleteConnection");
                    DeleteConnection();
                }
                else
                {
                    var direction = _serverDevice.GetDevice(id, ip, out CrossGlideDevice device);
                    if (direction != DIRECTION.NONE)
                    {
                        _serverDevice.Connections[direction].Remove(device);
                        SendMessage(ip, msg);
                        if (_serverDevice.ConnectionCount <=0)
                        {
                            DeleteConnection();
                            SendMSGToUIAfterConnect(CrossGlideEventType.Refresh, null);
                        }
                        else
                        {
                            UpdateConnection();
                        }
                    }
                    else
                    {
                        ZLog.Debug("Error: Device Is Not Found In Current Connection!!");
                        ZLog.Debug("IP: " + ip + " ID: " + id);
                    }
                }
            }
            else
            {
                SendMessage(_serverDevice.IP, msg);
                if (string.Equals(CurrentDevice.ID, id))
                {
                    DeleteConnection();
                }
            }
        }

        public void AgreeCreateConnection(string id, string ip)
        {
            if (_serverDevice != null)
            {
                DeleteDevice(CurrentDevice.ID, CurrentDevice.IP);
                DeleteConnection();
            }
            foreach (var server in _connectRequestList)
            {
                if (server.Check(id, ip) && _serverDevice == null)
                {
                    SendMessage(ip, $"#CreateConnection|{EVENT_TYPE.RESPONSE}|{CurrentDevice.JsonSerialize()}");
                    SetServer(server);
                    SaveConfig();
                }
                else
                {
                    SendMessage(server.IP,$"#CreateConnection|{EVENT_TYPE.RESPONSE}");
                }
            }
            _connectRequestList.Clear();
        }

        public void RefuseCreateConnection(string ip)
        {
            _connectRequestList.RemoveAll(d => d.IP == ip);
            SendMessage(ip, $"#CreateConnection|{EVENT_TYPE.RESPONSE}");
        }

        private void SendMSGToUIBeforeConnect(CrossGlideEventType type, object data)
        {
            JsonResult jsondata = new JsonResult()
            {
                FunctionName = Notification_Func.CrossGlide.ToString(),
                Tag = new NotificationDataBase()
                {
                    DeviceType = DeviceType.Unknown,
                    Data = new
                    {
                        type = type.ToString(),
                        Data = data
                    }
                }
            };
            Global.PipeRpcServer.NotifyAll(EVT_Com.CrossGlide.ToString(), jsondata);
        }

        private void SendMSGToUIAfterConnect(CrossGlideEventType type, object data)
        {
            JsonResult jsondata = new JsonResult()
            {
                FunctionName = Notification_Func.CrossGlideAfter.ToString(),
                Tag = new NotificationDataBase()
                {
                    DeviceType = DeviceType.Unknown,
                    Data = new
                    {
                        type = type.ToString(),
                        Data = data
                    }
                }
            };
            try
            {
                Global.PipeRpcServer.NotifyAll(EVT_Com.CrossGlide.ToString(), jsondata);
            }
            catch (Exception e)
            {
                ZLog.Error($"Global.PipeRpcServer.NotifyAll Error: {e}");
            }
        }
    }
}
