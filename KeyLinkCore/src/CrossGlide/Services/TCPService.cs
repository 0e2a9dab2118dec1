/*
 * Transfers a file or a directory tree over a single TCP connection as a stream of tagged records,
 * and runs a listener that turns those records back into files under a receive folder. Each record
 * starts with an int32 tag. Empty-directory, empty-file and file records then carry an int32 byte
 * count and a UTF-8 relative path. File records add an int64 size and the raw bytes, and an end
 * tag closes the stream. The receiver waits to accept until fileCount is positive, takes
 * connections only from senderIP, and decrements fileCount once per end tag. Failures in either
 * direction are reported through OnSendError and OnReceiveError.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using KeyLinkCore.CrossGlide.Models;
using KeyLinkCore.Define;
using Newtonsoft.Json;
using RenmeBex.Log.Lib;
using Extension = RenmeBex.Com.Lib.Extension;

namespace KeyLinkCore.CrossGlide.Services;

public class TCPService
{
    /// <summary>
    /// Connections being read; each is added on accept, removed when its handler finishes, and all
    /// are dropped by StopReciveClient.
    /// </summary>
    private readonly List<TcpClient> _tcpReceiveClients = [];
    /// <summary>
    /// Non-null while a send is in progress; SendFileAsync refuses to start while it is set, and
    /// StopSendClient clears it.
    /// </summary>
    private TcpClient? _tcpSendClient;

    /// <summary>
    /// End markers still expected; the listener does not accept while this is zero or less, each
    /// end record decrements it, and StopReciveClient resets it to zero.
    /// </summary>
    public int fileCount;
    // The peer whose transfer request set fileCount; only its connections are accepted.
    public string senderIP;

    /// <summary>
    /// Both events are only raised with ?., so having no subscriber is fine.
    /// </summary>
    public event Action<string> OnSendError = null!;
    public event Action<string> OnReceiveError = null!;

    /// <summary>
    /// Closes nothing; it only raises the error event for each direction that currently looks
    /// active.
    /// </summary>
    public void ForceStopTranserfer()
    {
        if (_tcpSendClient != null)
        {
            OnSendError?.Invoke("ForceStopTranserfer: Send");
        }

        // Receiving counts as active if end markers are still pending or any connection is still
        // open.
        if (fileCount != 0 || _tcpReceiveClients.Count != 0)
        {
            OnReceiveError?.Invoke("ForceStopTranserfer: Receive");
        }
    }
    
    public async Task SendFileAsync(string ip, string path)
    {
        try
        {
            // A second call while a send is running returns at once without sending.
            if (_tcpSendClient != null)
            {
                ZLog.Debug("当前有未完成的文件传输");
                return;
            }
            _tcpSendClient = new TcpClient();
            // Connects to the same port constant that StartFileServer listens on.
            await _tcpSendClient.ConnectAsync(ip, Constant.TCP__FILE_SEND_PORT);
            using var stream = _tcpSendClient.GetStream();
            // leaveOpen keeps the stream open when the writer is disposed. BinaryWriter writes an
            // int as 4 little-endian bytes and a long as 8.
            using var writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true);

            if (File.Exists(path))
            {
                await SendSingleFileAsync(path, Path.GetFileName(path), stream, writer);
            }
            else if (Directory.Exists(path))
            {
                // Paths are taken relative to the parent, so they begin with the folder's own
                // name: for C:\a\docs, the file C:\a\docs\x\y.txt becomes docs\x\y.txt. If there
                // is no parent, the path itself is the base.
                var relativeToPath = Path.GetDirectoryName(path) ?? path;

                // An empty top-level folder becomes one empty-directory record carrying its own
                // name.
                if (!Directory.EnumerateFileSystemEntries(path).Any())
                {
                    var relPath = Path.GetRelativePath(relativeToPath, path);
                    var relBytes = Encoding.UTF8.GetBytes(relPath);
                    writer.Write(Constant.SIGNAL_TRANSFER_EMPTY_DIR);
                    writer.Write(relBytes.Length);
                    writer.Write(relBytes);
                    ZLog.Debug("发送空文件夹: " + path);
                }
                else
                {
                    var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
                    var dirs = Directory.GetDirectories(path, "*", SearchOption.AllDirectories);
                    // Only directories with no entries need a record; other folders are recreated
                    // on the receiving side when it makes the parent directories of their files.
                    foreach (var dir in dirs)
                    {
                        if (!Directory.EnumerateFileSystemEntries(dir).Any())
                        {
                            var relPath = Path.GetRelativePath(relativeToPath, dir);
                            var relBytes = Encoding.UTF8.GetBytes(relPath);
                            writer.Write(Constant.SIGNAL_TRANSFER_EMPTY_DIR);
                            writer.Write(relBytes.Length);
                            writer.Write(relBytes);   
                            ZLog.Debug("发送空文件夹: " + path);
                        }
                    }
                    foreach (var file in files)
                    {
                        var relativePath = Path.GetRelativePath(relativeToPath, file);
                        await SendSingleFileAsync(file, relativePath, stream, writer);
                    }
                }
            }
            else
            {
                // A missing path still falls through to the end marker, so the receiver's count is
                // still decremented.
                ZLog.Debug("路径不存在: " + path);
            }
            // The end tag makes the receiver decrement fileCount and close its side.
            writer.Write(Constant.SIGNAL_TRANSFER_END);
            StopSendClient();
            ZLog.Debug("文件发送完成！！");
        }
        catch (Exception e)
        {
            ZLog.Debug(e);
            // Clearing the client on failure lets a later SendFileAsync call start again.
            StopSendClient();
            OnSendError?.Invoke("文件发送异常: " + e.Message);
        }
    }

    private async Task SendSingleFileAsync(string fullPath, string relativePath, NetworkStream stream, BinaryWriter writer)
    {
        var relBytes = Encoding.UTF8.GetBytes(relativePath);
        var fileInfo = new FileInfo(fullPath);
        // A zero-length file is sent as tag plus path only, with no size or body.
        if (fileInfo.Length <= 0)
        {
            writer.Write(Constant.SIGNAL_TRANSFER_EMPTY_FILE);
            writer.Write(relBytes.Length);
            writer.Write(relBytes);
            ZLog.Debug("发送: " + relativePath);
            return;
        }
        writer.Write(Constant.SIGNAL_TRANSFER_FILE);
        writer.Write(relBytes.Length);
        writer.Write(relBytes);
        // The receiver relies on this size to know where the body ends, because nothing marks the
        // end of the body.
        writer.Write(fileInfo.Length); // 文件大小

        using var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read);
        var buffer = new byte[8192];
        int readBytes;

        // Copies in 8192-byte chunks; a 20000-byte file goes out as 8192, 8192 and 3616 bytes.
        while ((readBytes = await fs.ReadAsync(buffer)) > 0)
        {
            // Stops copying once StopSendClient has cleared the client.
            if (_tcpSendClient == null)
            {
                OnSendError?.Invoke("文件发送异常: 连接中断");
                break;
            }
            try
            {
                await stream.WriteAsync(buffer.AsMemory(0, readBytes));
            }
            catch
            {
                OnSendError?.Invoke("文件发送异常!");
                break;
            }
        }

        ZLog.Debug("发送: " + relativePath);
    }
    public void StartFileServer()
    {
        // The listener runs on a background task, so this method returns at once.
        Task.Run(async () =>
        {
            var listener = new TcpListener(IPAddress.Any, Constant.TCP__FILE_SEND_PORT);
            listener.Start();
            ZLog.Debug($"文件接收服务已启动，监听端口 {Constant.TCP__FILE_SEND_PORT}");
            while (true)
            {
                // Accepting is put off until a transfer is expected, checking every millisecond.
                while (fileCount <= 0)
                {
                    Thread.Sleep(1);
                }
                var tcpReceiveClient = await listener.AcceptTcpClientAsync();
                // Any connection from another address is closed and skipped; the check compares
                // the address's string form.
                if (((IPEndPoint)tcpReceiveClient.Client.RemoteEndPoint).Address.ToString() != senderIP)
                {
                    tcpReceiveClient.Close();
                    continue;
                }
                _tcpReceiveClients.Add(tcpReceiveClient);
                // Each accepted connection is read on its own task, so several can be in progress
                // at once.
                _ = Task.Run(async () =>
                {
                    using var stream = tcpReceiveClient.GetStream();
                    using var reader = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true);
                    while (true)
                    {
                        if (tcpReceiveClient == null)
                        {
                            OnReceiveError?.Invoke("文件接收异常: 连接中断!");
                            break;
                        }
                        try
                        {
                            // ReadInt32 throws at end of stream, so a connection that closes
                            // mid-record lands in the outer catch.
                            var type = reader.ReadInt32();
                            if (type == Constant.SIGNAL_TRANSFER_END)
                            {
                                // One end marker per connection, matching one SendFileAsync call
                                // on the sender.
                                fileCount--;
                                ZLog.Debug($"剩余文件数量: {fileCount}");
                                break;
                            }

                            if (type == Constant.SIGNAL_TRANSFER_EMPTY_DIR)
                            {
                                var dirLen = reader.ReadInt32();
                                var dirBytes = reader.ReadBytes(dirLen);
                                // Backslashes become forward slashes, so Windows-style relative
                                // paths can be resolved on the receiving side.
                                var dirRel = Encoding.UTF8.GetString(dirBytes).Replace("\\", "/");
                                // ResolveReceivePath throws for a path outside the receive root,
                                // and the outer catch then ends this connection.
                                var dirPath = ResolveReceivePath(dirRel);
                                if (!Directory.Exists(dirPath))
                                {
                                    Directory.CreateDirectory(dirPath);
                                }
                                ZLog.Debug("创建空文件夹: " + dirRel);
                                continue;
                            }

                            if (type == Constant.SIGNAL_TRANSFER_EMPTY_FILE)
                            {
                                var fileLen = reader.ReadInt32();
                                var fileBytes = reader.ReadBytes(fileLen);
                                var fileRel = Encoding.UTF8.GetString(fileBytes).Replace("\\", "/");
                                var fileFull = ResolveReceivePath(fileRel);
                                var dirPath = Path.GetDirectoryName(fileFull);
                                if (!string.IsNullOrEmpty(dirPath))
                                {
                                    Directory.CreateDirectory(dirPath);
                                }
                                if (!File.Exists(fileFull))
                                {
                                    // An existing file is left as it is; otherwise an empty file
                                    // is created and closed at once.
                                    using var _ = File.Create(fileFull);
                                }
                                ZLog.Debug("创建空文件: " + fileRel);
                                continue;
                            }

                            if (type == Constant.SIGNAL_TRANSFER_FILE)
                            {
                                var relLen = reader.ReadInt32();
                                var relBytes = reader.ReadBytes(relLen);
                                var relativePath = Encoding.UTF8.GetString(relBytes).Replace("\\", "/");
                                var fileLength = reader.ReadInt64();
                                var fullPath = ResolveReceivePath(relativePath);
                                var dir = Path.GetDirectoryName(fullPath);
                                if (!string.IsNullOrEmpty(dir))
                                {
                                    Directory.CreateDirectory(dir);
                                }
                                // FileMode.Create overwrites any existing file with the same path.
                                using var fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write);
                                var buffer = new byte[8192];
                                long remaining = fileLength;

                                while (remaining > 0)
                                {
                                    try
                                    {
                                        // Never reads past this file's size, so the next tag is
                                        // read from the right place; with 3616 bytes left, toRead
                                        // is 3616.
                                        var toRead = (int)Math.Min(buffer.Length, remaining);
                                        var read = await stream.ReadAsync(buffer.AsMemory(0, toRead));
                                        // A read of zero bytes means the peer closed before the
                                        // whole body arrived.
                                        if (read == 0)
                                        {
                                            OnReceiveError?.Invoke("单个文件接收异常: 数据长度错误!");
                                            // The break leaves only this file's loop, and the
                                            // outer loop then tries to read the next tag.
                                            break;
                                        }
                                        await fileStream.WriteAsync(buffer.AsMemory(0, read));
                                        remaining -= read;
                                    }
                                    catch
                                    {
                                        OnReceiveError?.Invoke($"文件 {relativePath} 接收异常!");
                                        break;
                                    }
                                }

                                ZLog.Debug($"收到文件: {relativePath} ({fileLength} 字节)");
                                continue;
                            }

                            // A tag that matches no case is logged, and the next int32 is read as
                            // a tag.
                            ZLog.Debug($"未处理的类型: {type}");
                        }
                        catch
                        {
                            // Catches any failure in a record, including an escaping path or
                            // truncated header, and ends the connection.
                            OnReceiveError?.Invoke("文件接收异常: 路径长度错误!");
                            break;
                        }
                    }
                    // Runs however the loop ended, so the connection is always closed and dropped
                    // from the list.
                    tcpReceiveClient.Close();
                    _tcpReceiveClients.Remove(tcpReceiveClient);
                });
            }
        });
    }
    /// <summary>
    /// Joins a received relative path onto the receive root and throws if the result would land
    /// outside it. For root /tmp/clip, docs/a.txt gives /tmp/clip/docs/a.txt. With ../x, the
    /// relative result starts with .., and with a rooted input the result is .. or rooted; both of
    /// these throw.
    /// </summary>
    private static string ResolveReceivePath(string relativePath)
    {
        var root = UserWorkspacePath.ClipboardTempPath;
        // With no configured root, the current directory is used as the base.
        var basePath = Path.GetFullPath(string.IsNullOrEmpty(root) ? Directory.GetCurrentDirectory() : root);
        var fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
        var rel = Path.GetRelativePath(basePath, fullPath);
        if (rel == ".." ||
            rel.StartsWith(".." + Path.DirectorySeparatorChar) ||
            rel.StartsWith(".." + Path.AltDirectorySeparatorChar) ||
            Path.IsPathRooted(rel))
        {
            throw new InvalidDataException($"接收路径无效: {relativePath}");
        }
        return fullPath;
    }
    /// <summary>
    /// Safe to call repeatedly; after it runs, a new send can start.
    /// </summary>
    public void StopSendClient()
    {
        _tcpSendClient?.Close();
        _tcpSendClient = null;
    }
    public void StopReciveClient()
    {
        foreach (var client in _tcpReceiveClients)
        {
            client.Close();
        }

        _tcpReceiveClients.Clear();
        // Zeroing the count makes the listener loop wait again before its next accept.
        fileCount = 0;
    }
}
