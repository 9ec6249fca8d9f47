/*
 * Renders the profile page by building its render tree by hand: a localized page title and
 * heading, breadcrumbs, then a two-column grid. The left column stacks User, Skills and
 * ContactInformation cards, and the right column holds a Description card. Model is the shared
 * state. User and Description both receive its current value, and Description reports edits
 * through a callback that replaces Model. Model is filled by its initializer and filled again in
 * OnInitializedAsync from DataService.GetUserProfileData.
 */
namespace BlazorCRM.Pages {

using BlazorCRM.Data;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using BlazorCRM.Shared.Components.Card.Profile;
using BlazorCRM.Shared.Components.Profile;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

[Route("/Profile")]
public class Profile : ComponentBase
{
    [Inject] private IDialogService _dialog { get; set; } = default!;

    [Inject] private ISnackbar _snakBar { get; set; } = default!;

    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] private NavigationManager _navigator { get; set; } = default!;

    [Inject] private ILocalStorageService _localStorage { get; set; } = null!;

    [Inject] IStringLocalizer<Resource> _localizer { get; set; } = default!; 

    /// <summary>
    /// The initializer gives Model a value from construction onward, so the render tree has
    /// something to pass before OnInitializedAsync runs.
    /// </summary>
    public UserProfileViewModel Model { get; set; } = DataService.GetUserProfileData;

    /// <summary>
    /// Sequence numbers are literal constants that increase in source order, including inside the
    /// nested RenderFragment lambdas, so Blazor's diff can match frames across renders. Computing
    /// them at runtime or reusing one would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // The "Profile" key is looked up through IStringLocalizer. If the resource is missing, the
        // key text itself is shown.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, _localizer["Profile"].Value)));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");

        builder.OpenComponent<MudText>(4);
        builder.AddAttribute(5, "Align", Align.Left);
        builder.AddAttribute(6, "Class", "pl-2");
        builder.AddAttribute(7, "Typo", Typo.h4);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, _localizer["Profile"].Value)));
        builder.CloseComponent();
        builder.AddMarkupContent(10, "\r\n");

        builder.OpenComponent<MudItem>(11);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<ProfileBreadcrumbs>(13);
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\r\n\r\n");

        builder.OpenComponent<MudGrid>(15);
        builder.AddAttribute(16, "Class", "mt-2");
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(18);
            // MudBlazor uses a 12-column grid. This column spans all 12 columns on extra-small
            // screens and 4 from md upward, while the right column takes the remaining 8.
            grid.AddAttribute(19, "xs", 12);
            grid.AddAttribute(20, "md", 4);
            grid.AddAttribute(21, "ChildContent", (RenderFragment)(leftColumn =>
            {
                leftColumn.OpenComponent<MudGrid>(22);
                leftColumn.AddAttribute(23, "ChildContent", (RenderFragment)(cards =>
                {
                    cards.OpenComponent<MudItem>(24);
                    cards.AddAttribute(25, "xs", 12);
                    cards.AddAttribute(26, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<User>(27);
                        // The current Model is passed on every render, so a replacement made by
                        // ModelChanged reaches this card on the next render.
                        card.AddAttribute(28, "Model", Model);
                        card.CloseComponent();
                    }));
                    cards.CloseComponent();
                    cards.AddMarkupContent(29, "\r\n            ");

                    cards.OpenComponent<MudItem>(30);
                    cards.AddAttribute(31, "xs", 12);
                    cards.AddAttribute(32, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<Skills>(33);
                        card.CloseComponent();
                    }));
                    cards.CloseComponent();
                    cards.AddMarkupContent(34, "\r\n            ");

                    cards.OpenComponent<MudItem>(35);
                    cards.AddAttribute(36, "xs", 12);
                    cards.AddAttribute(37, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<ContactInformation>(38);
                        card.CloseComponent();
                    }));
                    cards.CloseComponent();
                }));
                leftColumn.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(39, "\r\n    ");

            grid.OpenComponent<MudItem>(40);
            grid.AddAttribute(41, "xs", 12);
            grid.AddAttribute(42, "md", 8);
            grid.AddAttribute(43, "ChildContent", (RenderFragment)(rightColumn =>
            {
                rightColumn.OpenComponent<Description>(44);
                rightColumn.AddAttribute(45, "Model", Model);
                // The callback is created with this component as its receiver. After ModelChanged
                // runs, this page re-renders and the new Model flows to both User and Description.
                rightColumn.AddAttribute(46, "onModelChange", EventCallback.Factory.Create<UserProfileViewModel>(this, ModelChanged));
                rightColumn.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The method contains no await, so it completes synchronously. If the data call throws, only
    /// the message is written to the console, and the page keeps the Model set by the property
    /// initializer.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            Model = DataService.GetUserProfileData;
        }
        catch(Exception e){
            System.Console.Write(e.Message);
        }

    }

    /// <summary>
    /// Only the reference is swapped here. The re-render comes from the EventCallback receiver
    /// rather than from an explicit StateHasChanged call.
    /// </summary>
    protected void ModelChanged(UserProfileViewModel model) => Model = model;

}
}
