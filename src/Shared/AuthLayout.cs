/*
 * Renders the layout from code. The shared MudBlazor providers come first, then the routed page
 * inside a small MudContainer within MudMainContent. AddProviders wraps its components in a region
 * so that any layout can call it using a single sequence number of its own.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared
{
    /// <summary>The layout of the sign-in and sign-up pages: MudBlazor's providers around the page, no drawer.</summary>
    public class AuthLayout : LayoutComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; } = default!;
        [Inject] private ISnackbar _snakBar { get; set; } = default!;
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
        [Inject] private NavigationManager _navigator { get; set; } = default!;
        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The providers come before the content, because dialogs and snackbars raised by the
            // page render through them.
            AddProviders(builder, 0);

            builder.OpenComponent<MudMainContent>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(main =>
            {
                main.OpenComponent<MudContainer>(12);
                main.AddAttribute(13, "MaxWidth", MaxWidth.Small);
                // Body is the routed page that uses this layout. Passing it as ChildContent places
                // it inside the container.
                main.AddAttribute(14, "ChildContent", Body);
                main.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>The theme, popover, dialog and snackbar providers that every layout renders.</summary>
        internal static void AddProviders(RenderTreeBuilder builder, int sequence)
        {
            // A region gives its children their own sequence numbering, so 0 to 3 here cannot
            // clash with the caller's numbers, such as 10 and up in BuildRenderTree.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudThemeProvider>(0);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(1);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(3);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
