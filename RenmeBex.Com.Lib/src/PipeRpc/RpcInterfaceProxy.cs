/*
 * Turns calls on interface T into RPC calls through a PipeRpcClient<T>. DispatchProxy.Create
 * generates a type that implements T and derives from this class, and every interface call arrives
 * in Invoke. Init must bind the client before the first call. Invoke picks a path by return type:
 * Task<X> and Task go to private async helpers found once by reflection, so the caller gets a task
 * without blocking, while other return types block on the client call. Reflection and aggregate
 * wrappers are removed so callers see the inner exception.
 */
using System.Reflection;
using RenmeBex.Com.Lib.PipeRpc.Protocol;

namespace RenmeBex.Com.Lib.PipeRpc;

/// <summary>
/// RPC接口代理类，用于将接口方法调用转发到RPC客户端
/// </summary>
/// <typeparam name="T">RPC接口类型</typeparam>
public class RpcInterfaceProxy<T> : DispatchProxy
{
    /// <summary>
    /// RPC客户端实例
    /// </summary>
    private PipeRpcClient<T> _rpcClient;
    
    /// <summary>
    /// 锁对象，用于线程安全操作
    /// </summary>
    private readonly object _lockObj = new();
    
    /// <summary>
    /// 是否已释放
    /// </summary>
    private bool _disposed;
    
    /// <summary>
    /// 调用泛型异步方法的反射信息
    /// </summary>
    private static readonly MethodInfo _callGenericAsyncMethod;
    
    /// <summary>
    /// 调用无返回值异步方法的反射信息
    /// </summary>
    private static readonly MethodInfo _callVoidAsyncMethod;

    /// <summary>
    /// 静态构造函数，初始化方法反射信息
    /// </summary>
    static RpcInterfaceProxy()
    {
        // The lookup runs once for each closed T. If this constructor throws, every later use of
        // the type fails with TypeInitializationException.
        _callGenericAsyncMethod = typeof(RpcInterfaceProxy<T>).GetMethod(
            "CallGenericAsync",
            BindingFlags.NonPublic | BindingFlags.Instance);
        _callVoidAsyncMethod = typeof(RpcInterfaceProxy<T>).GetMethod(
            "CallVoidAsync",
            BindingFlags.NonPublic | BindingFlags.Instance);

        // 防止方法名变更时运行时出错
        if (_callGenericAsyncMethod == null)
            throw new InvalidOperationException("无法找到方法 CallGenericAsync，请检查方法名和访问修饰符");
        if (_callVoidAsyncMethod == null)
            throw new InvalidOperationException("无法找到方法 CallVoidAsync，请检查方法名和访问修饰符");
    }

    /// <summary>
    /// 初始化RPC客户端
    /// </summary>
    /// <param name="client">RPC客户端实例</param>
    public void Init(PipeRpcClient<T> client)
    {
        lock (_lockObj)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(RpcInterfaceProxy<T>));

            // Assigning under the lock keeps this consistent with the checks that Invoke makes
            // under the same lock.
            _rpcClient = client ?? throw new ArgumentNullException(nameof(client), "RpcClient 不能为空");
        }
    }

    /// <summary>
    /// 重写DispatchProxy.Invoke方法，处理接口方法调用
    /// </summary>
    /// <param name="targetMethod">目标方法信息</param>
    /// <param name="args">方法参数</param>
    /// <returns>方法调用结果</returns>
    protected override object Invoke(MethodInfo targetMethod, object[] args)
    {
        if (targetMethod == null)
            throw new ArgumentNullException(nameof(targetMethod), "目标方法不能为空");

        // Only the checks are locked. The call itself runs outside the lock, so concurrent
        // interface calls are not serialized.
        lock (_lockObj)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(RpcInterfaceProxy<T>));
            if (_rpcClient == null)
                throw new InvalidOperationException("RpcClient 未初始化，请先调用 Init() 方法");
        }

        var methodName = targetMethod.Name;
        var returnType = targetMethod.ReturnType;

        try
        {
            // 处理任务返回类型方法
            if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                // Example: for Task<int> GetCount() the result type is int, so
                // CallGenericAsync<int> runs and its Task<int> goes straight back to the caller.
                var resultType = returnType.GetGenericArguments()[0];
                var genericMethod = _callGenericAsyncMethod.MakeGenericMethod(resultType);
                return InvokeAsyncMethod(genericMethod, methodName, args);
            }

            if (returnType == typeof(Task))
            {
                return InvokeAsyncMethod(_callVoidAsyncMethod, methodName, args);
            }

            // 处理同步方法
            if (returnType != typeof(void))
            {
                // Synchronous methods block the calling thread for up to CallAsync's 5 s timeout.
                return InvokeSyncMethodWithSafety(returnType, methodName, args);
            }

            // 处理无返回值方法
            _rpcClient.CallAsync<object>(methodName, args).GetAwaiter().GetResult();
            // Void methods also block until the call finishes, and the result is discarded.
            return null;
        }
        catch (AggregateException ex)
        {
            // Unwrapping lets callers see the original exception, and these two paths skip the
            // logging below.
            throw ex.Flatten().InnerException ?? ex;
        }
        catch (TargetInvocationException ex)
        {
            throw ex.InnerException ?? ex;
        }
        catch (Exception ex)
        {
            Logger.Error($"RpcInterfaceProxy 调用方法 {methodName} 失败", ex);
            // A bare throw keeps the original stack trace.
            throw;
        }
    }

    /// <summary>
    /// 调用异步方法
    /// </summary>
    /// <param name="method">方法信息</param>
    /// <param name="methodName">方法名</param>
    /// <param name="args">方法参数</param>
    /// <returns>方法调用结果</returns>
    private object InvokeAsyncMethod(MethodInfo method, string methodName, object[] args)
    {
        try
        {
            // Both targets are async methods, so exceptions from their bodies go into the returned
            // Task and are not raised by this Invoke.
            return method.Invoke(this, new object[] { methodName, args });
        }
        catch (TargetInvocationException ex)
        {
            throw ex.InnerException ?? new InvalidOperationException($"调用异步方法 {methodName} 失败", ex);
        }
    }

    /// <summary>
    /// 安全地调用同步方法
    /// </summary>
    /// <param name="returnType">返回值类型</param>
    /// <param name="methodName">方法名</param>
    /// <param name="args">方法参数</param>
    /// <returns>方法调用结果的正确类型实例</returns>
    private object InvokeSyncMethodWithSafety(Type returnType, string methodName, object[] args)
    {
        // 先异步调用获取结果（同步方法兜底）
        var rpcResult = _rpcClient.CallAsync(returnType, methodName, args).GetAwaiter().GetResult();

        // 1. 处理null并兼容值类型
        if (rpcResult == null)
        {
            // A null result becomes the type's default, so a bool method gets false instead of a
            // null it could not unbox.
            return returnType.IsValueType
                ? Activator.CreateInstance(returnType) // null→对应值类型的默认值（如0、false）
                : null;
        }

        // 2. 类型转换（如int→long）
        if (!returnType.IsInstanceOfType(rpcResult))
        {
            try
            {
                // Convert.ChangeType needs an IConvertible value: for example, the long 42 becomes
                // the int 42. A failure is rethrown as InvalidCastException naming both types.
                return Convert.ChangeType(rpcResult, returnType);
            }
            catch (Exception ex)
            {
                throw new InvalidCastException(
                    $"无法将RPC返回值 {rpcResult.GetType().Name} 转换为目标类型 {returnType.Name}", ex);
            }
        }

        // 3. 类型兼容直接返回（如DeviceInfoVo→DeviceInfoVo）
        return rpcResult;
    }


    /// <summary>
    /// 调用泛型异步方法（带返回值）
    /// </summary>
    /// <typeparam name="TResult">返回值类型</typeparam>
    /// <param name="method">方法名</param>
    /// <param name="args">方法参数</param>
    /// <returns>异步方法调用结果</returns>
    private async Task<TResult> CallGenericAsync<TResult>(string method, object[] args)
    {
        // This check faults the returned Task, so the caller sees it only when awaiting.
        if (string.IsNullOrEmpty(method))
            throw new ArgumentNullException(nameof(method), "方法名不能为空");

        lock (_lockObj)
        {
            if (_rpcClient == null)
                throw new InvalidOperationException("RpcClient 未初始化");
        }

        // A null from the client becomes default(TResult) inside CallAsync<TResult>.
        return await _rpcClient.CallAsync<TResult>(method, args);
    }

    /// <summary>
    /// 调用无返回值异步方法（返回Task）
    /// </summary>
    /// <param name="method">方法名</param>
    /// <param name="args">方法参数</param>
    /// <returns>异步方法调用结果</returns>
    private async Task CallVoidAsync(string method, object[] args)
    {
        if (string.IsNullOrEmpty(method))
            throw new ArgumentNullException(nameof(method), "方法名不能为空");

        lock (_lockObj)
        {
            if (_rpcClient == null)
                throw new InvalidOperationException("RpcClient 未初始化");
        }

        // CallAsync already turns failures into null, so this Task completes normally even when
        // the remote call fails.
        await _rpcClient.CallAsync<object>(method, args);
    }
}
