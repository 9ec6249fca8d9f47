/*
 * Renders a dashboard card with a localized title and a donut chart of four fixed cost shares. The
 * shares and the labels are two arrays paired by index, so both must keep the same length and
 * order. Unlike the bar chart card, this card sets no height style and sizes itself to its
 * content.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Dashboard;

public class CostBreakDown : ComponentBase
{
    [Inject] private IDialogService _dialog { get; set; } = default!;
    [Inject] private ISnackbar _snakBar { get; set; } = default!;
    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] private NavigationManager _navigator { get; set; } = default!;
    [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
    [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

    /// <summary>
    /// These add up to 100, so each value reads directly as a percentage.
    /// </summary>
    private readonly double[] _shares = { 45, 25, 20, 10 };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddAttribute(1, "Elevation", 0);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(3);
            card.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(5);
                content.AddAttribute(6, "Typo", Typo.h6);
                content.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, _localizer["Cost Breakdown"].Value)));
                content.CloseComponent();

                content.OpenComponent<MudChart>(9);
                content.AddAttribute(10, "ChartType", ChartType.Donut);
                content.AddAttribute(11, "InputData", _shares);
                // Paired with _shares by position: Salaries 45, Marketing 25, Software 20 and
                // Travel 10. Reordering either array without the other mislabels the slices.
                content.AddAttribute(12, "InputLabels", new[] { _localizer["Salaries"].Value, _localizer["Marketing"].Value, _localizer["Software"].Value, _localizer["Travel"].Value });
                content.AddAttribute(13, "Width", "200px");
                content.AddAttribute(14, "Height", "200px");
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
