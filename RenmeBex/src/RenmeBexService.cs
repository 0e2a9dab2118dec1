/*
 * Hosted background service whose ExecuteAsync only idles in one-second steps until stop is
 * requested; Delay gets no token, so shutdown can wait up to a second, and StopAsync only logs
 * before the base shutdown.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using System.Diagnostics;
using RenmeBex.KeyLink.Entity.Lib;
using RenmeBex.Log.Lib;

namespace RenmeBex;

public class RenmeBexService : BackgroundService
{
    public override Task StopAsync(CancellationToken cancellationToken)
    {
        ZLog.Debug("RenmeBexService StopAsync");
        return base.StopAsync(cancellationToken);
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested) await Task.Delay(1000);
    }
}
