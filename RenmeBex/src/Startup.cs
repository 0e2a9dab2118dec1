using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RenmeBex;

/// <summary>
/// The web host of the service: the controllers (answering with Newtonsoft JSON, as JsonResult is
/// written for), the hub at "/" + Config.HUB_NAME, and the hosted RenmeBexService.
/// </summary>
public class Startup
{
    public void ConfigureServices(IServiceCollection services)
    {
        services.AddControllers().AddNewtonsoftJson(options =>
        {
            options.SerializerSettings.ContractResolver = new DefaultContractResolver();
            options.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
        });
        services.AddSignalR(options => options.MaximumReceiveMessageSize = Config.MAX_SIZE);
        services.AddHostedService<RenmeBexService>();
    }

    public void Configure(IApplicationBuilder app)
    {
        app.UseRouting();
        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
            endpoints.MapHub<RenmeBexHub>("/" + Config.HUB_NAME);
        });
    }
}
