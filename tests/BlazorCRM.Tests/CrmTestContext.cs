using AngleSharp.Dom;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using BlazorCRM.Shared;

// The pages share DataService's static lists, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlazorCRM.Tests;

/// <summary>A bUnit context with the services that Program registers, and MudBlazor's providers around a page.</summary>
public abstract class CrmTestContext : BunitContext, IAsyncLifetime
{
    protected CrmTestContext()
    {
        // These are the same registrations the app makes, so pages resolve the same services.
        Program.AddServices(Services);
        // Loose mode returns defaults for JS calls that no test set up, instead of throwing.
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services are only async-disposable, so xunit must dispose the context asynchronously.
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    /// <summary>Renders the page inside its layout (AuthLayout where it names one, else MainLayout), whose MudBlazor providers show its dialogs and snackbars.</summary>
    protected IRenderedComponent<ContainerFragment> RenderPage<TPage>(params (string Name, object Value)[] parameters)
        where TPage : IComponent
    {
        // An inherited LayoutAttribute counts too; more than one makes SingleOrDefault throw.
        var layout = typeof(TPage).GetCustomAttributes(typeof(LayoutAttribute), true).Cast<LayoutAttribute>().SingleOrDefault()?.LayoutType ?? typeof(MainLayout);
        return Render(builder =>
        {
            builder.OpenComponent<LayoutView>(0);
            builder.AddAttribute(1, nameof(LayoutView.Layout), layout);
            builder.AddAttribute(2, nameof(LayoutView.ChildContent), (RenderFragment)(page =>
            {
                page.OpenComponent<TPage>(0);
                foreach (var (name, value) in parameters)
                {
                    page.AddAttribute(1, name, value);
                }
                page.CloseComponent();
            }));
            builder.CloseComponent();
        });
    }

    /// <summary>Waits until the renderer has handled what the test raised: bUnit's Click, Change and Submit return at once, before a busy renderer gets to them.</summary>
    protected static void Settle(IRenderedComponent<ContainerFragment> host) => host.InvokeAsync(() => { }).GetAwaiter().GetResult();

    /// <summary>Clicks the button (or icon button) whose text is the given text.</summary>
    protected static void ClickButton(IRenderedComponent<ContainerFragment> host, string text)
    {
        // Exactly one button must match after trimming, ignoring case; matching none or several
        // throws.
        host.FindAll("button").Single(button => button.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase)).Click();
        Settle(host);
    }

    /// <summary>Clicks the icon button at the given index in the table row that contains the text.</summary>
    protected static void ClickRowAction(IRenderedComponent<ContainerFragment> host, string rowText, int action)
    {
        // The text must match exactly one row, and the index counts that row's buttons in markup
        // order.
        host.FindAll("tr").Single(row => row.TextContent.Contains(rowText)).QuerySelectorAll("button")[action].Click();
        Settle(host);
    }

    /// <summary>Types the value into the field with that label, in the open dialog unless another scope is named.</summary>
    protected static void Fill(IRenderedComponent<ContainerFragment> host, string label, string value, string scope = ".mud-dialog")
    {
        Field(host, label, scope).Change(value);
        Settle(host);
    }

    /// <summary>
    /// The trimmed label must match exactly one control in the scope; its first input or textarea
    /// is used.
    /// </summary>
    protected static IElement Field(IRenderedComponent<ContainerFragment> host, string label, string scope = ".mud-dialog") =>
        host.FindAll($"{scope} .mud-input-control")
            .Single(control => control.QuerySelector("label")?.TextContent.Trim() == label)
            .QuerySelector("input, textarea");

    protected static void Submit(IRenderedComponent<ContainerFragment> host)
    {
        // Only a form inside a dialog is submitted; forms elsewhere, such as the profile tabs, are
        // submitted directly.
        host.Find(".mud-dialog form").Submit();
        Settle(host);
    }

    /// <summary>
    /// Either selector may match the snackbar container; Find takes the first element that matches.
    /// </summary>
    protected static void AssertSnackbar(IRenderedComponent<ContainerFragment> host, string message) =>
        host.WaitForAssertion(() => Assert.Contains(message, host.Find(".mud-snackbar-location-bottom-right, #mud-snackbar-container").TextContent));
}
