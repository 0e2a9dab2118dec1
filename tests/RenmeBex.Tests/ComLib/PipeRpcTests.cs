using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using RenmeBex.Com.Lib;
using RenmeBex.Com.Lib.PipeRpc;
using RenmeBex.Com.Lib.PipeRpc.Protocol;
using Xunit;

namespace RenmeBex.Tests.ComLib;

public interface IPipeEcho
{
    int Twice(int value);
}

public class PipeEcho
{
    public static int Twice(int value) => value * 2;
}

public class PipeRpcTests
{
    [Fact]
    public void Client_ReconnectsByItselfWhenTheServerComesBack()
    {
        var name = "rbx-pipe-" + Guid.NewGuid().ToString("N");
        var server = new PipeRpcServer<PipeEcho>(name);
        server.Start();
        var client = new PipeRpcClient<IPipeEcho>(name);
        // Counts connects: each OnConnect releases once, so every Wait needs a connect of its own.
        using var connects = new SemaphoreSlim(0);
        client.OnConnect += () => connects.Release();
        client.Start();
        Assert.True(connects.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(42, client.Api.Twice(21));

        // the server process ends and a new one takes the pipe name
        server.Dispose();
        using var again = new PipeRpcServer<PipeEcho>(name);
        again.Start();

        // Passes only on a second OnConnect, which comes once the client has found the new server.
        Assert.True(connects.Wait(TimeSpan.FromSeconds(10)), "the client did not reconnect");
        Assert.Equal(8, client.Api.Twice(4));
    }

    [Fact]
    public void Server_IdlesAfterItsClientsLeave()
    {
        var name = "rbx-pipe-" + Guid.NewGuid().ToString("N");
        using var server = new PipeRpcServer<PipeEcho>(name);
        server.Start();
        // Two clients in turn, so the idle check covers more than one ended connection.
        for (var i = 0; i < 2; i++)
        {
            using var pipe = new NamedPipeClientStream(".", name, PipeDirection.InOut);
            pipe.Connect(10000);
            // one call as PipeRpcClient sends it, its reply read, then the client goes
            using var writer = new StreamWriter(pipe, new UTF8Encoding(false), leaveOpen: true) { AutoFlush = true };
            using var reader = new StreamReader(pipe, Encoding.UTF8, leaveOpen: true);
            // A message ends with a newline; this one is request 1, asking Twice(21).
            writer.Write(PipeRpcData.Get(PipeRpcProtocolType.Request, RpcRequest.Get(1, nameof(PipeEcho.Twice), [21])).JsonSerializeWithType() + "\n");
            Assert.Contains("42", reader.ReadLine());
        }
        // Gives the server time to see the second client gone before CPU is measured.
        Thread.Sleep(500);

        // This is the CPU time of the whole process, measured over one second.
        var cpu = Process.GetCurrentProcess().TotalProcessorTime;
        Thread.Sleep(1000);
        var used = Process.GetCurrentProcess().TotalProcessorTime - cpu;

        // a read loop that takes the end of the stream for an empty line keeps a core busy per client
        Assert.True(used < TimeSpan.FromMilliseconds(400), $"{used.TotalMilliseconds} ms of CPU in one second");
    }
}
