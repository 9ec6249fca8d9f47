/*
 * Renders a dashboard card with a localized title and a bar chart of two fixed series, Sales and
 * Revenue, over six month labels. All values are constants, so the chart shows the same figures on
 * every render. The label array and both data arrays are matched by index, so the labels fix how
 * many bars each series draws.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Dashboard;

public class BarChart : ComponentBase
{
    [Inject] private IDialogService _dialog { get; set; } = default!;
    [Inject] private ISnackbar _snakBar { get; set; } = default!;
    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] private NavigationManager _navigator { get; set; } = default!;
    [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
    [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

    /// <summary>
    /// Six labels, one per value in each series below. Changing the length of one array means
    /// changing the others too.
    /// </summary>
    private readonly string[] _months = { "Jun", "Jul", "Aug", "Sep", "Oct", "Nov" };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddAttribute(1, "Style", "height:100%");
        builder.AddAttribute(2, "Elevation", 0);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(6);
                content.AddAttribute(7, "Typo", Typo.h6);
                content.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, _localizer["Sales Overview"].Value)));
                content.CloseComponent();

                content.OpenComponent<MudChart>(10);
                content.AddAttribute(11, "ChartType", ChartType.Bar);
                // Each LocalizedString converts to its plain text for Name. The list is rebuilt on
                // each render, but its contents never change.
                content.AddAttribute(12, "ChartSeries", new List<ChartSeries>
                {
                    new ChartSeries { Name = _localizer["Sales"], Data = new double[] { 40, 52, 48, 61, 57, 70 } },
                    new ChartSeries { Name = _localizer["Revenue"], Data = new double[] { 30, 38, 35, 44, 49, 58 } },
                });
                content.AddAttribute(13, "XAxisLabels", _months);
                content.AddAttribute(14, "Width", "100%");
                // A fixed height at full width; with the card's height:100% style, the card fills
                // its grid cell around the chart.
                content.AddAttribute(15, "Height", "350px");
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
