/*
 * Renders a dashboard card with a localized heading, a subtitle, a large profit figure and two
 * label-and-percentage rows, each followed by a thin progress bar. Nothing is loaded or computed:
 * every figure is a literal in BuildRenderTree, so the output is the same on every render apart
 * from the localized strings. Each percentage appears twice, once as text and once as a bar's
 * Value, and both copies must be edited together to stay consistent.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Dashboard
{
    public class MonthlyProfits : ComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; } = default!;
        [Inject] private ISnackbar _snakBar { get; set; } = default!;
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
        [Inject] private NavigationManager _navigator { get; set; } = default!;
        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        /// <summary>
        /// Sequence numbers run from 0 to 72 across all the nested fragments. They must stay
        /// constant literals that increase in source order, so a new call can take an unused number
        /// without renumbering the rest.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(3);
                // Stacks the children vertically, so each text, row and bar takes its own line.
                card.AddAttribute(4, "Class", "d-flex flex-column");
                card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(6);
                    content.AddAttribute(7, "Typo", Typo.h5);
                    content.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(9, _localizer["Monthly Profits"]);
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(10, "\r\n        ");
                    content.OpenComponent<MudText>(11);
                    content.AddAttribute(12, "Typo", Typo.body1);
                    content.AddAttribute(13, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(14, "Lorem, ipsum dolor sit amet");
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(15, "\r\n        ");
                    content.OpenComponent<MudText>(16);
                    content.AddAttribute(17, "Class", "py-2");
                    // Typo.h2 makes the profit figure the largest text on the card.
                    content.AddAttribute(18, "Typo", Typo.h2);
                    content.AddAttribute(19, "ChildContent", (RenderFragment)(text =>
                    {
                        // A fixed display string, not derived from any data or parameter.
                        text.AddContent(20, "$22,534");
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(21, "\r\n        ");
                    // Pushes its two MudItem children to opposite ends: the caption on the left
                    // and the percentage on the right.
                    content.OpenComponent<MudItem>(22);
                    content.AddAttribute(23, "Class", "d-flex justify-space-between");
                    content.AddAttribute(24, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MudItem>(25);
                        row.AddAttribute(26, "ChildContent", (RenderFragment)(left =>
                        {
                            left.OpenComponent<MudText>(27);
                            left.AddAttribute(28, "Typo", Typo.caption);
                            left.AddAttribute(29, "ChildContent", (RenderFragment)(text =>
                            {
                                // Both label rows look up the same "Last Month" key, so editing
                                // that resource text changes both captions.
                                text.AddContent(30, _localizer["Last Month"]);
                            }));
                            left.CloseComponent();
                        }));
                        row.CloseComponent();
                        row.AddMarkupContent(31, "\r\n            ");
                        row.OpenComponent<MudItem>(32);
                        row.AddAttribute(33, "Class", "d-flex justify-center align-center");
                        row.AddAttribute(34, "ChildContent", (RenderFragment)(right =>
                        {
                            right.OpenComponent<MudText>(35);
                            right.AddAttribute(36, "Typo", Typo.body1);
                            right.AddAttribute(37, "Class", "pr-2");
                            right.AddAttribute(38, "ChildContent", (RenderFragment)(text =>
                            {
                                // Must agree with the Value of 75 on the first progress bar below.
                                text.AddContent(39, "75%");
                            }));
                            right.CloseComponent();
                        }));
                        row.CloseComponent();
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(40, "\r\n        ");
                    // MudProgressLinear's default range is 0 to 100, so a Value of 75 fills three
                    // quarters of the bar, matching the "75%" text.
                    content.OpenComponent<MudProgressLinear>(41);
                    content.AddAttribute(42, "Color", Color.Info);
                    content.AddAttribute(43, "Size", Size.Small);
                    content.AddAttribute(44, "Rounded", true);
                    // The d suffix makes the boxed attribute value a double, the parameter's type.
                    // A boxed int would fail the cast when the parameter is set.
                    content.AddAttribute(45, "Value", 75d);
                    // my-2 adds vertical margin, so the bar keeps a gap from the rows above and
                    // below it.
                    content.AddAttribute(46, "Class", "my-2");
                    content.CloseComponent();
                    content.AddMarkupContent(47, "\r\n        ");
                    content.OpenComponent<MudItem>(48);
                    content.AddAttribute(49, "Class", "d-flex justify-space-between");
                    content.AddAttribute(50, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MudItem>(51);
                        row.AddAttribute(52, "ChildContent", (RenderFragment)(left =>
                        {
                            left.OpenComponent<MudText>(53);
                            left.AddAttribute(54, "Typo", Typo.caption);
                            left.AddAttribute(55, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddContent(56, _localizer["Last Month"]);
                            }));
                            left.CloseComponent();
                        }));
                        row.CloseComponent();
                        row.AddMarkupContent(57, "\r\n            ");
                        row.OpenComponent<MudItem>(58);
                        row.AddAttribute(59, "Class", "d-flex justify-center align-center");
                        row.AddAttribute(60, "ChildContent", (RenderFragment)(right =>
                        {
                            right.OpenComponent<MudText>(61);
                            right.AddAttribute(62, "Typo", Typo.body1);
                            right.AddAttribute(63, "Class", "pr-2");
                            right.AddAttribute(64, "ChildContent", (RenderFragment)(text =>
                            {
                                // Pairs with the second bar's Value of 50 below.
                                text.AddContent(65, "50%");
                            }));
                            right.CloseComponent();
                        }));
                        row.CloseComponent();
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(66, "\r\n        ");
                    content.OpenComponent<MudProgressLinear>(67);
                    content.AddAttribute(68, "Color", Color.Success);
                    content.AddAttribute(69, "Size", Size.Small);
                    content.AddAttribute(70, "Rounded", true);
                    // Half of the default 0 to 100 range, so this bar is half filled.
                    content.AddAttribute(71, "Value", 50d);
                    content.AddAttribute(72, "Class", "my-2");
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
