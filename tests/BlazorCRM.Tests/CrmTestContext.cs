using Bunit;
using MudBlazor;
using Microsoft.AspNetCore.Components;

namespace BlazorCRM.Tests;

/// <summary>A bUnit context with the services that Program registers, and MudBlazor's providers around a page.</summary>
public abstract class CrmTestContext : BunitContext, IAsyncLifetime
{
    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services are only async-disposable, so xunit must dispose the context asynchronously.
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    protected CrmTestContext()
    {
        Program.AddServices(Services);
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    /// <summary>Renders the page after the popover, dialog and snackbar providers, as MainLayout does.</summary>
    protected IRenderedComponent<TPage> RenderPage<TPage>(params (string Name, object Value)[] parameters)
        where TPage : IComponent
    {
        var host = Render(builder =>
        {
            builder.OpenComponent<MudPopoverProvider>(0);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(1);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<TPage>(3);
            foreach (var (name, value) in parameters)
            {
                builder.AddAttribute(4, name, value);
            }
            builder.CloseComponent();
        });
        return host.FindComponent<TPage>();
    }
}
