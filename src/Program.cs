/*
 * Starts the WebAssembly client. Main mounts App at the #app element and HeadOutlet after the head
 * element, adds the service registrations, then builds and runs the host.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Service;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;

namespace BlazorCRM
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            builder.RootComponents.Add<HeadOutlet>("head::after");
            // Must run before Build, because the service collection cannot change after the host
            // is built; any component that injects a service not registered here fails to resolve
            // it.
            AddServices(builder.Services);
            await builder.Build().RunAsync();
        }

        /// <summary>The app's service registrations; the tests register through it too.</summary>
        public static void AddServices(IServiceCollection services)
        {
            services.AddMudServices();
            services.AddBlazoredLocalStorage();
            services.AddLocalization();
            services.AddScoped<IClientPreferenceService, ClientPreferenceService>();
            services.AddScoped<IFileManagerService, FileManagerService>();
        }
    }
}
