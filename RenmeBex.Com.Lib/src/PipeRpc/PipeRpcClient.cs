/*
 * A named-pipe RPC client exposes interface T1 as Api and sends its calls as line-based JSON
 * requests matched to responses by integer id. Start builds the proxy, starts a listen loop and a
 * connect loop, then blocks until the first connect attempt ends. Outgoing lines pass through an
 * unbounded channel drained by one send loop. The listen loop routes each incoming line to the
 * waiting request with the same id or to OnNotification. A failure in either loop runs
 * HandleDisconnect, which faults pending calls and restarts the connect loop.
 */
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading.Channels;
using RenmeBex.Com.Lib.PipeRpc.Protocol;

namespace RenmeBex.Com.Lib.PipeRpc;

public class PipeRpcClient<T1>
{
    // 用于线程同步的对象
    private readonly object ReconnectLock = new();

    // 存储待处理的请求
    private readonly ConcurrentDictionary<int, TaskCompletionSource<RpcResponse>> Pending = new();

    // 管道名称
    private readonly string PipeName;

    // 取消令牌源
    private readonly CancellationTokenSource Cts = new();

    // 发送队列
    private readonly Channel<string> SendQueue = Channel.CreateUnbounded<string>(new UnboundedChannelOptions
    {
        SingleReader = true,
        SingleWriter = false
    });

    // 用于等待第一次连接成功的任务控制器
    private readonly TaskCompletionSource<bool> FirstConnectTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
    
    // 获取接口实例
    public T1 Api { get; private set; }

    // 管道流
    private NamedPipeClientStream Pipe;

    // 读取器
    private StreamReader Reader;

    // 写入器
    private StreamWriter Writer;

    // 是否正在重连
    private bool Reconnecting ;

    // 请求 ID
    private int RequestId;

    // 通知处理事件
    public event Action<string, object> OnNotification;
    
    // 发送循环任务
    private Task SendLoopTask;
    
    // 重连间隔时间
    private const int ReconnectIntervalMs = 2000; 
    
    // 默认超时时间
    private const int DefaultTimeoutMs = 5000;

    // 是否正在断开连接
    private int Disconnecting;

    // 连接状态事件
    public event Action OnConnect;

    // 当前是否已连接
    public bool Connected => Pipe?.IsConnected ?? false;
    
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="pipeName">管道名称</param>
    public PipeRpcClient(string pipeName)
    {
        PipeName = pipeName;
    }

    /// <summary>
    /// 启动客户端
    /// </summary>
    public void Start()
    {
        // The proxy is bound before any loop starts, so Api can be called as soon as Start
        // returns. Calls made while no pipe is connected go through CallAsync's not-connected path
        // and return null.
        Api = DispatchProxy.Create<T1, RpcInterfaceProxy<T1>>();
        ((object)Api as RpcInterfaceProxy<T1>).Init(this);
        // The listen loop starts first and polls every 500 ms until TryConnect publishes Pipe and
        // Reader.
        Task.Run(ListenLoopAsync);
        TryConnect();
        // This blocks the caller until the first attempt ends. The catch sets the result too, so a
        // failed first attempt also releases Start, after at most the 10 s Connect wait, and
        // retries continue in the background.
        FirstConnectTcs.Task.GetAwaiter().GetResult();
    }

    /// <summary>
    /// 停止客户端
    /// Ends the connect, listen and send loops and closes the pipe; the client is not used again.
    /// </summary>
    public void Stop()
    {
        // Cancelling ends the send loop's ReadAllAsync wait, and the connect and listen loops stop
        // at their next check.
        Cts.Cancel();
        Pipe?.Dispose();
    }

    /// <summary>
    /// 尝试连接管道服务器
    /// </summary>
    private void TryConnect()
    {
        // The connect loop runs on the thread pool, so HandleDisconnect and Start do not block
        // inside it.
        Task.Run(() =>
        {
            // 加锁确保不会重复尝试连接
            lock (ReconnectLock)
            {
                // Only one connect loop runs at a time, and a second caller simply returns. The
                // flag is cleared only after a successful connect.
                if (Reconnecting)
                    return;
                Reconnecting = true;
            }

            while (!Cts.IsCancellationRequested)
            {
                try
                {
                    Logger.Info($"PipeRpcClient 尝试连接管道 {PipeName} ...");
                    // "." is the local machine. PipeOptions.Asynchronous lets the async reads and
                    // writes below run without blocking a thread.
                    var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                    //设置10超时
                    pipe.Connect(10000);
                    if (!pipe.IsConnected)
                    {
                        throw new Exception("Failed to connect to pipe.");
                    }
                    // Pipe is published before Reader, and the listen loop waits while Reader is
                    // null, so it never reads a half-set connection.
                    Pipe = pipe;
                    Reader = new StreamReader(Pipe, Encoding.UTF8);
                    // AutoFlush sends each WriteLineAsync to the server at once, without an
                    // explicit Flush.
                    Writer = new StreamWriter(Pipe, Encoding.UTF8) { AutoFlush = true };
                    StartSendLoop();
                    Logger.Info($"PipeRpcClient({PipeName})连接成功");
                    // Raised on the connect thread after every successful connect, reconnects
                    // included.
                    OnConnect?.Invoke();
                    lock (ReconnectLock)
                    {
                        Reconnecting = false;
                    }
                    // TrySetResult lets only the first completion count, so later reconnects leave
                    // Start's wait untouched.
                    FirstConnectTcs.TrySetResult(true);
                    break;
                }
                catch
                {
                    FirstConnectTcs.TrySetResult(true);
                    // Retries are spaced by this 2 s pause on top of the up-to-10 s Connect
                    // timeout.
                    Thread.Sleep(ReconnectIntervalMs);
                    // 等待一段时间后重试连接
                }
            }
        });
    }
    
    private void StartSendLoop()
    {
        // 如果发送任务已经存在并且在运行中，则不重新启动，避免重复发送数据
        if (SendLoopTask == null || SendLoopTask.IsCompleted)
        {
            // After the send loop fails it sets SendLoopTask to null, so the next successful
            // connect starts a fresh loop.
            SendLoopTask = Task.Run(SendLoopAsync);
        }
    }

    /// <summary>
    /// 监听循环
    /// </summary>
    private async Task ListenLoopAsync()
    {
        while (!Cts.IsCancellationRequested)  // 只要未请求取消，就一直监听
        {
            try
            {
                // This covers the time before the first connect and after the pipe drops.
                if (Pipe == null || Reader == null || !Pipe.IsConnected)
                {
                    // 如果管道为空或未连接，则延迟一段时间后再继续循环
                    await Task.Delay(500);
                    continue;
                }

                // 异步读取一行数据
                var line = await Reader.ReadLineAsync();
                // A null line is the end of the stream: the server is gone, so it is handled as a
                // disconnect. An empty line is skipped.
                if (line == null)
                {
                    throw new IOException("Pipe closed by the server");
                }
                if (string.IsNullOrEmpty(line))
                {
                    // 如果读取的行为空，则跳过当前循环
                    continue;
                }

                // 反序列化接收到的数据
                var rpcData = Extension.JsonDeserialize<PipeRpcData>(line);

                // 根据协议类型处理不同的数据
                switch (rpcData.ProtocolType)
                {
                    // Protocol types other than these two are read and dropped.
                    case PipeRpcProtocolType.Response: // 处理响应数据
                        HandleResponse(rpcData);
                        break;
                    case PipeRpcProtocolType.Notification: // 处理通知数据
                        HandleNotification(rpcData);
                        break;
                }
            }
            catch
            {
                // Any failure here counts as a disconnect, including a line that fails to
                // deserialize. Pending calls are failed and a reconnect starts, and the 500 ms
                // pause keeps the loop from spinning.
                Logger.Error("ListenLoopAsync HandleDisconnect");
                HandleDisconnect();
                await Task.Delay(500);
            }
        }
    }
    /// <summary>
    /// 处理管道断开连接的情况
    /// </summary>
    private void HandleDisconnect()
    {
        // 使用Interlocked保证线程安全
        if (Interlocked.Exchange(ref Disconnecting, 1) == 1)
        {
            // 如果已经处于断开状态，则不重复处理
            return;
        }
        
        try
        {
            // 创建一个 IO 异常来表示管道断开
            var ioException = new IOException("Pipe disconnected");

            // 遍历所有未完成的请求并设置异常
            foreach (var kv in Pending)
            {
                // Callers awaiting these tasks in CallAsync get the IOException, which CallAsync
                // logs and turns into null.
                kv.Value.TrySetException(ioException);
                // 将请求对应的任务设置为异常状态
            }

            // 清除所有未完成的请求
            Pending.Clear();

            // 尝试重新连接管道
            TryConnect();
        }
        finally
        {
            // 无论如何都要将断开状态重置为0，确保不会影响后续的操作
            Interlocked.Exchange(ref Disconnecting, 0);
        }
    }

    /// <summary>
    /// 发送循环
    /// </summary>
    private async Task SendLoopAsync()
    {
        try
        {
            // This loop is the channel's only reader, as SingleReader declares. Cancelling Cts
            // throws OperationCanceledException out of ReadAllAsync into the catch.
            await foreach (var data in SendQueue.Reader.ReadAllAsync(Cts.Token))
            {
                // Writer is read for each item, so after a reconnect the new writer is used
                // without restarting the loop. A line taken while Writer is null is skipped
                // without being written.
                if (Writer != null)
                {
                    await Writer.WriteLineAsync(data);
                }
            }
        }
        catch (Exception e)
        {
            Logger.Error("SendLoopAsync HandleDisconnect");
            Logger.Error(e);
            // 发送循环异常后重置任务（下次发送会重新创建）
            SendLoopTask = null;
            // Both loops can fail at once. The Interlocked guard in HandleDisconnect lets only one
            // of them fault the pending calls at a time.
            HandleDisconnect();
        }
    }

    /// <summary>
    /// 处理响应数据
    /// </summary>
    /// <param name="rpcData">RPC 数据</param>
    private void HandleResponse(PipeRpcData rpcData)
    {
        // Data holds the inner payload as its own JSON string, so it is deserialized a second time
        // here.
        var rpcResponse = Extension.JsonDeserialize<RpcResponse>(rpcData.Data);
        if (rpcResponse == null)
            return;
        // Ids that are unknown or already removed, by timeout or by a disconnect, are ignored.
        if (Pending.TryRemove(rpcResponse.Id, out var tcs))
        {
            tcs.TrySetResult(rpcResponse);
        }
    }

    /// <summary>
    /// 处理通知数据
    /// </summary>
    /// <param name="rpcData">RPC 数据</param>
    private void HandleNotification(PipeRpcData rpcData)
    {
        var notification = Extension.JsonDeserialize<RpcNotification>(rpcData.Data);
        // Handlers run on the listen loop, so a slow handler delays reading the next message.
        OnNotification?.Invoke(notification.Type, notification.Data);
    }
    
    /// <summary>
    /// 异步调用方法
    /// </summary>
    /// <param name="returnType">返回类型</param>
    /// <param name="method">方法名</param>
    /// <param name="args">参数</param>
    /// <returns>返回结果</returns>
    public async Task<object> CallAsync(Type returnType, string method, params object[] args)
    {
        // Returns null at once, even for a value type, and starts a reconnect. CallAsync<T> maps
        // this null to default(T).
        if (Pipe is null || !Pipe.IsConnected)
        {
            HandleDisconnect();
            return null;
        }

        try
        {
            // Ids start at 1 and are unique for this client. Interlocked.Increment wraps around on
            // overflow.
            var id = Interlocked.Increment(ref RequestId);
            var request = RpcRequest.Get(id, method, args);
            var requestData = Extension.JsonSerializeWithType(PipeRpcData.Get(PipeRpcProtocolType.Request, request)) + '\n';

            var tcs = new TaskCompletionSource<RpcResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The entry is registered before the line is queued, so a response that arrives right
            // after the write finds it.
            Pending[id] = tcs;
            await SendQueue.Writer.WriteAsync(requestData);

            // If no response comes within 5000 ms, the caller gets a default: 0 for int, false for
            // bool, null for a reference type.
            var timeoutTask = Task.Delay(DefaultTimeoutMs); // 使用统一常量
            var completedTask = await Task.WhenAny(tcs.Task, timeoutTask);
            if (completedTask == timeoutTask)
            {
                // A response arriving after this removal is dropped by HandleResponse.
                Pending.TryRemove(id, out _);
                Logger.Error("Pipe RPC 调用超时：" + method);
                return returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
            }

            // The task has already finished here. Awaiting it gives the response, or rethrows the
            // IOException set by HandleDisconnect.
            var rpcResponse = await tcs.Task;
            if (!string.IsNullOrEmpty(rpcResponse.Error))
            {
                // The catch below handles this too, so a server error reaches the caller as a
                // logged null, not an exception.
                throw new Exception(rpcResponse.Error);
            }

            if (rpcResponse.Result == null)
                return returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
            if (returnType.IsInstanceOfType(rpcResponse.Result)) return rpcResponse.Result;
            // Example: Result is the long 42 and returnType is int, so "42" is parsed into the int
            // 42. A string result is quoted first so it parses as a JSON string, not as raw JSON.
            var resultJson = rpcResponse.Result is string resultText
                ? Newtonsoft.Json.JsonConvert.SerializeObject(resultText)
                : rpcResponse.Result.ToString();
            return Newtonsoft.Json.JsonConvert.DeserializeObject(resultJson, returnType);
        }
        catch (Exception e)
        {
            // Every failure in the call, including server errors and disconnects, ends as null
            // here.
            Logger.Error(e);
            return null;
        }
    }

    /// <summary>
    /// 异步调用方法（泛型）
    /// </summary>
    /// <typeparam name="T">返回类型</typeparam>
    /// <param name="method">方法名</param>
    /// <param name="args">参数</param>
    /// <returns>返回结果</returns>
    public async Task<T> CallAsync<T>(string method, params object[] args)
    {
        var result = await CallAsync(typeof(T), method, args);
        // For CallAsync<int>, a null from an error or a disconnect becomes 0 and is never thrown.
        if (result is null)
            return default;
        return (T)result;
    }
}
