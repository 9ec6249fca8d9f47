/*
 * Renders a two-step breadcrumb trail: a localized Home link to the root, then the current page as
 * a disabled item with no link. A subclass changes the last step only by overriding PageKey, and
 * its value must exist as a resource key, or the key itself is shown.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Dashboard
{
    public class DashboardBreadcrumbs : ComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; } = default!;
        [Inject] private ISnackbar _snakBar { get; set; } = default!;
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
        [Inject] private NavigationManager _navigator { get; set; } = default!;
        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        /// <summary>The localizer key of the page the trail ends on.</summary>
        protected virtual string PageKey => "Dashboard";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBreadcrumbs>(0);
            builder.AddAttribute(1, "Items", new List<BreadcrumbItem>
            {
                new BreadcrumbItem(_localizer["Home"], href: "/"),
                new BreadcrumbItem(_localizer[PageKey], href: null, disabled: true),
            });
            builder.CloseComponent();
        }
    }
}
