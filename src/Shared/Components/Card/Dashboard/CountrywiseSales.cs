/*
 * Shows a dashboard card with a localized heading, a subtitle and a list that has one row per
 * sales entry: an avatar image from the entry's ImageUrl and its Country on the left, and its
 * Money on the right. OnInitializedAsync fills the countryWiseSales field from DataService and
 * then clears isLoading. BuildRenderTree reads both fields, so list rows appear only once
 * isLoading is false. If reading the data throws, the message goes to the console, isLoading is
 * still cleared, and the list renders from the empty list the field starts with, which gives a
 * card with no rows.
 */
using BlazorCRM.Data;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Dashboard
{
    public class CountrywiseSales : ComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; } = default!;
        [Inject] private ISnackbar _snakBar { get; set; } = default!;
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
        [Inject] private NavigationManager _navigator { get; set; } = default!;
        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;
        /// <summary>
        /// Starts as an empty list rather than null, so the render loop can still iterate it if
        /// OnInitializedAsync throws before assigning it.
        /// </summary>
        public IList<CountrywiseSalesViewModel> countryWiseSales = new List<CountrywiseSalesViewModel>();
        /// <summary>
        /// Starts true, so a render before initialization finishes shows the headings and an empty
        /// list. The finally block in OnInitializedAsync sets it false.
        /// </summary>
        public bool isLoading = true;

        /// <summary>
        /// Each Open/Add call passes a literal sequence number that Blazor's diffing uses to match
        /// output between renders. The numbers stay fixed per call site, so the calls inside the
        /// foreach reuse the same numbers for every item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            // Stretches the card to the full height of its container.
            builder.AddAttribute(1, "Style", "height:100%");
            builder.AddAttribute(2, "Elevation", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(6);
                    content.AddAttribute(7, "Typo", Typo.h6);
                    content.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(9, _localizer["Countrywise Sales"]);
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(10, "\r\n        ");
                    content.OpenComponent<MudText>(11);
                    content.AddAttribute(12, "Class", "pb-3");
                    content.AddAttribute(13, "Typo", Typo.body1);
                    content.AddAttribute(14, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(15, "Lorem, ipsum dolor sit amet");
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(16, "\r\n        ");
                    content.OpenComponent<MudDivider>(17);
                    content.CloseComponent();
                    content.AddMarkupContent(18, "\r\n        ");
                    // The string type argument matches the MudListItem<string> children added
                    // below. No Value is set on the items, so they carry layout only.
                    content.OpenComponent<MudList<string>>(19);
                    content.AddAttribute(20, "ChildContent", (RenderFragment)(list =>
                    {
                        // While loading, the list is still opened but left empty, so the headings
                        // and divider above keep their place.
                        if (!isLoading)
                        {
                            foreach (var item in countryWiseSales)
                            {
                                list.OpenComponent<MudListItem<string>>(21);
                                // The lambda captures the loop variable item. C# gives each
                                // foreach iteration its own variable, so every row's fragment
                                // shows its own entry, even though the fragment runs later, when
                                // the child component renders.
                                list.AddAttribute(22, "ChildContent", (RenderFragment)(listItem =>
                                {
                                    listItem.OpenComponent<MudItem>(23);
                                    listItem.AddAttribute(24, "Class", "d-flex justify-space-between align-center pb-1");
                                    listItem.AddAttribute(25, "ChildContent", (RenderFragment)(row =>
                                    {
                                        row.OpenComponent<MudItem>(26);
                                        row.AddAttribute(27, "Class", "pb-2 d-flex gap-8 justify-start align-center");
                                        row.AddAttribute(28, "ChildContent", (RenderFragment)(left =>
                                        {
                                            left.OpenComponent<MudAvatar>(29);
                                            left.AddAttribute(30, "ChildContent", (RenderFragment)(avatar =>
                                            {
                                                avatar.OpenComponent<MudImage>(31);
                                                avatar.AddAttribute(32, "Src", item.ImageUrl);
                                                // Every avatar image gets the same fixed alt text,
                                                // whatever the entry.
                                                avatar.AddAttribute(33, "Alt", "Default");
                                                avatar.CloseComponent();
                                            }));
                                            left.CloseComponent();
                                            left.AddMarkupContent(34, "\r\n                                ");
                                            left.OpenComponent<MudText>(35);
                                            left.AddAttribute(36, "Typo", Typo.body1);
                                            left.AddAttribute(37, "ChildContent", (RenderFragment)(text =>
                                            {
                                                text.AddContent(38, item.Country);
                                            }));
                                            left.CloseComponent();
                                        }));
                                        row.CloseComponent();
                                        row.AddMarkupContent(39, "\r\n                            ");
                                        row.OpenComponent<MudItem>(40);
                                        row.AddAttribute(41, "ChildContent", (RenderFragment)(right =>
                                        {
                                            right.OpenComponent<MudText>(42);
                                            right.AddAttribute(43, "Typo", Typo.h6);
                                            right.AddAttribute(44, "ChildContent", (RenderFragment)(text =>
                                            {
                                                text.AddContent(45, item.Money);
                                            }));
                                            right.CloseComponent();
                                        }));
                                        row.CloseComponent();
                                    }));
                                    listItem.CloseComponent();
                                }));
                                list.CloseComponent();
                                // Adds a divider after every row except the last by comparing the
                                // item's index with Count - 1. For three entries at indexes 0, 1
                                // and 2, dividers follow rows 0 and 1 only. IndexOf searches from
                                // the start of the list on each iteration.
                                if (countryWiseSales.IndexOf(item) != countryWiseSales.Count - 1)
                                {
                                    list.OpenComponent<MudDivider>(46);
                                    list.CloseComponent();
                                }
                            }
                        }
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The method has no await, so the returned task is already complete. ComponentBase then
        /// renders once with the loaded data instead of first rendering the loading state.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                countryWiseSales = DataService.CountrywiseSalesViewModelData;
            }
            catch (Exception x)
            {
                // Failures are only written to the console. The component still renders, with
                // whatever countryWiseSales held before the assignment.
                Console.WriteLine(x.Message);
            }
            finally
            {
                // Runs on both success and failure, so the list area does not stay in its loading
                // state after this method finishes.
                isLoading = false;
            }
        }
    }
}
