/*
 * Renders the dashboard card of recent activities. OnInitialized copies at most four activities
 * from the shared DataService list, newest From first. BuildRenderTree then draws a title, a
 * divider and one list row per copied activity, each showing its title, type and start date, with
 * dividers only between rows. The row list is read once, so activities added to the shared data
 * later appear only when the component is created again.
 */
using BlazorCRM.Data;
using BlazorCRM.Model;
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Dashboard;

public class Activity : ComponentBase
{
    [Inject] private IDialogService _dialog { get; set; } = default!;
    [Inject] private ISnackbar _snakBar { get; set; } = default!;
    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] private NavigationManager _navigator { get; set; } = default!;
    [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
    [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

    /// <summary>
    /// A new list of the same activity objects. Edits to an activity's fields show on the next
    /// render, but additions and removals in the shared list do not.
    /// </summary>
    public IList<AccountActivityViewModel> activities = new List<AccountActivityViewModel>();

    protected override void OnInitialized()
    {
        // With the three seeded activities, all three show, newest first. With five activities,
        // the one with the earliest From is left out.
        activities = DataService.AccountsActivityViewModelData.OrderByDescending(x => x.From).Take(4).ToList();
    }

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
                // Looks up the title in the resources under the key Activity; a missing entry
                // makes the localizer return the key itself.
                content.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, _localizer["Activity"].Value)));
                content.CloseComponent();

                content.OpenComponent<MudDivider>(10);
                content.CloseComponent();

                content.OpenComponent<MudList<string>>(11);
                content.AddAttribute(12, "ChildContent", (RenderFragment)(list =>
                {
                    // Every pass of the loop reuses sequence 13, and no key is set, so Blazor
                    // matches rows by their position.
                    foreach (var item in activities)
                    {
                        list.OpenComponent<MudListItem<string>>(13);
                        list.AddAttribute(14, "ChildContent", (RenderFragment)(listItem =>
                        {
                            listItem.OpenComponent<MudItem>(15);
                            listItem.AddAttribute(16, "Class", "d-flex gap-4 justify-space-between align-center pb-2");
                            listItem.AddAttribute(17, "ChildContent", (RenderFragment)(row =>
                            {
                                row.OpenComponent<MudItem>(18);
                                row.AddAttribute(19, "Class", "d-flex flex-column gap-1 justify-center align-start");
                                row.AddAttribute(20, "ChildContent", (RenderFragment)(left =>
                                {
                                    left.OpenComponent<MudText>(21);
                                    left.AddAttribute(22, "Typo", Typo.subtitle2);
                                    left.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, item.Title)));
                                    left.CloseComponent();
                                    left.OpenComponent<MudText>(25);
                                    left.AddAttribute(26, "Typo", Typo.caption);
                                    // Type is an enum, so it renders as its member name, such as
                                    // Meeting, not as localized text.
                                    left.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, item.Type)));
                                    left.CloseComponent();
                                }));
                                row.CloseComponent();

                                row.OpenComponent<MudText>(29);
                                row.AddAttribute(30, "Typo", Typo.caption);
                                // The pattern gives a two-digit day, the month abbreviated in the
                                // current culture, and a four-digit year.
                                row.AddAttribute(31, "ChildContent", (RenderFragment)(text => text.AddContent(32, item.From.ToString("dd MMM yyyy"))));
                                row.CloseComponent();
                            }));
                            listItem.CloseComponent();
                        }));
                        list.CloseComponent();
                        // Adds a divider between rows but not after the last one. IndexOf finds
                        // the item by reference, because the model does not override Equals. With
                        // three rows, dividers follow the first and the second.
                        if (activities.IndexOf(item) != activities.Count - 1)
                        {
                            list.OpenComponent<MudDivider>(33);
                            list.CloseComponent();
                        }
                    }
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
