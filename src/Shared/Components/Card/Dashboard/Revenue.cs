/*
 * Renders a flat dashboard card with a localized "New Revenue" title and a warning-colored money
 * icon, the figure "$12,897", a warning-colored progress bar at 60, and a "Last Month" footer with
 * a downward arrow and "0.43%". Each nested level is a RenderFragment lambda handed to the
 * parent's ChildContent and run with its own builder. Localized strings are read during rendering,
 * and no state is kept between renders.
 */
using Blazored.LocalStorage;
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Dashboard;

public class Revenue : ComponentBase
{
    [Inject] private IDialogService _dialog { get; set; } = default!;
    [Inject] private ISnackbar _snakBar { get; set; } = default!;
    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] private NavigationManager _navigator { get; set; } = default!;
    [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
    [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

    /// <summary>
    /// Each Open call needs a matching Close call, and attributes must come directly after their
    /// OpenComponent. Moving an AddAttribute after a child frame makes the builder throw.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals so the diff can pair frames across renders. They
        // may skip values but must not be computed or reordered.
        builder.OpenComponent<MudCard>(0);
        builder.AddAttribute(1, "Elevation", 0);
        // The RenderFragment cast is what lets the lambda be passed through AddAttribute's object
        // overload.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(3);
            card.AddAttribute(4, "Class", "d-flex flex-column");
            card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudItem>(6);
                content.AddAttribute(7, "Class", "d-flex justify-space-between");
                content.AddAttribute(8, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudItem>(9);
                    header.AddAttribute(10, "ChildContent", (RenderFragment)(titleItem =>
                    {
                        titleItem.OpenComponent<MudText>(11);
                        titleItem.AddAttribute(12, "Typo", Typo.body1);
                        // The key is resolved when this inner fragment runs. An untranslated key
                        // shows as its own text.
                        titleItem.AddAttribute(13, "ChildContent", (RenderFragment)(title => title.AddContent(14, _localizer["New Revenue"].Value)));
                        titleItem.CloseComponent();
                    }));
                    header.CloseComponent();
                    header.OpenComponent<MudItem>(16);
                    header.AddAttribute(17, "ChildContent", (RenderFragment)(iconItem =>
                    {
                        iconItem.OpenComponent<MudIcon>(18);
                        iconItem.AddAttribute(19, "Icon", Icons.Material.Filled.Money);
                        iconItem.AddAttribute(20, "Title", "Money");
                        iconItem.AddAttribute(21, "Color", Color.Warning);
                        iconItem.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudText>(23);
                content.AddAttribute(24, "Typo", Typo.h3);
                // AddContent writes the amount as encoded text, so any markup characters in it
                // would appear literally.
                content.AddAttribute(25, "ChildContent", (RenderFragment)(amount => amount.AddContent(26, "$12,897")));
                content.CloseComponent();

                content.OpenComponent<MudProgressLinear>(28);
                content.AddAttribute(29, "Color", Color.Warning);
                content.AddAttribute(30, "Size", Size.Small);
                content.AddAttribute(31, "Rounded", true);
                // 60d is a double to match the Value parameter type, because a boxed int would
                // fail the cast when parameters are assigned. On the default 0–100 scale this is
                // 60% full.
                content.AddAttribute(32, "Value", 60d);
                content.AddAttribute(33, "Class", "my-2");
                content.CloseComponent();

                // The footer repeats the header's two-item, space-between layout.
                content.OpenComponent<MudItem>(35);
                content.AddAttribute(36, "Class", "d-flex justify-space-between");
                content.AddAttribute(37, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<MudItem>(38);
                    footer.AddAttribute(39, "ChildContent", (RenderFragment)(periodItem =>
                    {
                        periodItem.OpenComponent<MudText>(40);
                        periodItem.AddAttribute(41, "Typo", Typo.caption);
                        periodItem.AddAttribute(42, "ChildContent", (RenderFragment)(period => period.AddContent(43, _localizer["Last Month"].Value)));
                        periodItem.CloseComponent();
                    }));
                    footer.CloseComponent();
                    footer.OpenComponent<MudItem>(45);
                    footer.AddAttribute(46, "Class", "d-flex justify-center align-center");
                    footer.AddAttribute(47, "ChildContent", (RenderFragment)(trend =>
                    {
                        trend.OpenComponent<MudIcon>(48);
                        // The icon and the text that follows sit in one centered flex row.
                        trend.AddAttribute(49, "Icon", Icons.Material.Filled.ArrowDropDown);
                        trend.AddAttribute(50, "Size", Size.Small);
                        trend.AddAttribute(51, "Color", Color.Secondary);
                        trend.CloseComponent();
                        trend.OpenComponent<MudText>(53);
                        trend.AddAttribute(54, "Typo", Typo.body1);
                        trend.AddAttribute(55, "Class", "pr-2");
                        trend.AddAttribute(56, "ChildContent", (RenderFragment)(change => change.AddContent(57, "0.43%")));
                        trend.CloseComponent();
                    }));
                    footer.CloseComponent();
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        // This closes the outer MudCard and completes the tree.
        builder.CloseComponent();
    }
}
