/*
 * Renders a profile card from the Model parameter: a fixed placeholder avatar, the full name, the
 * role with its organization, and the location, stacked and centered. The parent must set Model,
 * and Model.Work must not be null, because rendering reads both without a check. Null string
 * fields render as empty text inside the formatted lines.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Profile;

public class User : ComponentBase
{
    [Inject] private IDialogService _dialog { get; set; } = default!;
    [Inject] private ISnackbar _snakBar { get; set; } = default!;
    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] private NavigationManager _navigator { get; set; } = default!;
    [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
    [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

    /// <summary>
    /// Read on every render. With FirstName set and LastName null, the name line ends with a
    /// trailing space.
    /// </summary>
    [Parameter] public UserProfileViewModel Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddAttribute(1, "Elevation", 0);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(3);
            card.AddAttribute(4, "Class", "d-flex flex-column align-center gap-2");
            card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudAvatar>(6);
                content.AddAttribute(7, "Style", "height:96px;width:96px");
                content.AddAttribute(8, "ChildContent", (RenderFragment)(avatar =>
                {
                    avatar.OpenComponent<MudImage>(9);
                    // Always the placeholder image, because the profile model has no image field.
                    avatar.AddAttribute(10, "Src", "images/placeholder.jpg");
                    avatar.AddAttribute(11, "Alt", _localizer["Profile"].Value);
                    avatar.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudText>(12);
                content.AddAttribute(13, "Typo", Typo.h6);
                content.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, $"{Model.FirstName} {Model.LastName}")));
                content.CloseComponent();

                content.OpenComponent<MudText>(16);
                content.AddAttribute(17, "Typo", Typo.body2);
                // Example: Designation "Sales Director" and Organization "X" give "Sales Director,
                // X". A null Designation leaves the line starting with ", ".
                content.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, $"{Model.Work.Designation}, {Model.Work.Organization}")));
                content.CloseComponent();

                content.OpenComponent<MudText>(20);
                content.AddAttribute(21, "Typo", Typo.caption);
                content.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, Model.Location)));
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
