using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Profile;

/// <summary>
/// Profile card with three fixed rows: phone, Slack handle and address. Each row has an outlined
/// transparent avatar holding an icon, then a label over a value.
/// </summary>
public class ContactInformation : ComponentBase
{
  [Inject] private IDialogService _dialog { get; set; }
  [Inject] private ISnackbar _snakBar { get; set; }
  [Inject] private IClientPreferenceService _clientPreferenceService { get; set; }
  [Inject] private NavigationManager _navigator { get; set; }
  [Inject] private ILocalStorageService _localStorage { get; set; }
  [Inject] private IStringLocalizer<Resource> _localizer { get; set; }

  /// <summary>
  /// Only the Slack value comes from a field. It is rendered as is and never passed through the
  /// localizer.
  /// </summary>
  private string SlackId = "@alex.sample";

  /// <summary>
  /// Each of the three rows reuses the same structure with its own block of sequence numbers (17,
  /// 43, 69). A copied row needs fresh numbers so the differ can still tell the rows apart.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<MudCard>(0);
    // Lets the card fill its parent's height instead of shrinking to its content.
    builder.AddAttribute(1, "Style", "height:100%");
    builder.AddAttribute(2, "Elevation", 0);
    builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
    {
      card.OpenComponent<MudCardContent>(4);
      card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
      {
        content.OpenComponent<MudText>(6);
        content.AddAttribute(7, "Class", "pb-2");
        content.AddAttribute(8, "Typo", Typo.h6);
        content.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, _localizer["Contact Information"].Value)));
        content.CloseComponent();

        content.OpenComponent<MudDivider>(12);
        content.CloseComponent();

        content.OpenComponent<MudItem>(14);
        content.AddAttribute(15, "Class", "pt-5 pl-2 d-flex flex-column justify-center align-start gap-5");
        content.AddAttribute(16, "ChildContent", (RenderFragment)(list =>
        {
          list.OpenComponent<MudItem>(17);
          list.AddAttribute(18, "Class", "d-flex justify-start align-center gap-8");
          list.AddAttribute(19, "ChildContent", (RenderFragment)(entry =>
          {
            entry.OpenComponent<MudAvatar>(20);
            entry.AddAttribute(21, "Color", Color.Transparent);
            entry.AddAttribute(22, "Variant", Variant.Outlined);
            entry.AddAttribute(23, "ChildContent", (RenderFragment)(avatar =>
            {
              avatar.OpenComponent<MudIcon>(24);
              avatar.AddAttribute(25, "Icon", Icons.Material.Filled.Phone);
              // This icon takes a fixed inline colour. The other two use palette colours, so only
              // those follow a theme change.
              avatar.AddAttribute(26, "Style", "color:#968585");
              avatar.CloseComponent();
            }));
            entry.CloseComponent();

            entry.OpenComponent<MudItem>(28);
            entry.AddAttribute(29, "Class", "d-flex flex-column justify-center align-start gap-1");
            entry.AddAttribute(30, "ChildContent", (RenderFragment)(details =>
            {
              details.OpenComponent<MudText>(31);
              details.AddAttribute(32, "Style", "font-size:0.8rem;color:#a8afc7");
              details.AddAttribute(33, "Typo", Typo.subtitle1);
              details.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, _localizer["Mobile"].Value)));
              details.CloseComponent();

              details.OpenComponent<MudText>(37);
              details.AddAttribute(38, "Style", "font-size:0.8rem;");
              details.AddAttribute(39, "Typo", Typo.h6);
              // The phone number is a literal and is not localized.
              details.AddAttribute(40, "ChildContent", (RenderFragment)(text => text.AddContent(41, "(+00) 555 0100 000")));
              details.CloseComponent();
            }));
            entry.CloseComponent();
          }));
          list.CloseComponent();

          list.OpenComponent<MudItem>(43);
          list.AddAttribute(44, "Class", "d-flex justify-start align-center gap-8");
          list.AddAttribute(45, "ChildContent", (RenderFragment)(entry =>
          {
            entry.OpenComponent<MudAvatar>(46);
            entry.AddAttribute(47, "Color", Color.Transparent);
            entry.AddAttribute(48, "Variant", Variant.Outlined);
            entry.AddAttribute(49, "ChildContent", (RenderFragment)(avatar =>
            {
              avatar.OpenComponent<MudIcon>(50);
              avatar.AddAttribute(51, "Icon", Icons.Material.Filled.ChatBubbleOutline);
              avatar.AddAttribute(52, "Color", Color.Primary);
              avatar.CloseComponent();
            }));
            entry.CloseComponent();

            entry.OpenComponent<MudItem>(54);
            entry.AddAttribute(55, "Class", "d-flex flex-column justify-center align-start gap-1");
            entry.AddAttribute(56, "ChildContent", (RenderFragment)(details =>
            {
              details.OpenComponent<MudText>(57);
              details.AddAttribute(58, "Style", "font-size:0.8rem;color:#a8afc7");
              details.AddAttribute(59, "Typo", Typo.subtitle1);
              details.AddAttribute(60, "ChildContent", (RenderFragment)(text => text.AddContent(61, _localizer["Slack"].Value)));
              details.CloseComponent();

              details.OpenComponent<MudText>(63);
              details.AddAttribute(64, "Style", "font-size:0.8rem;");
              details.AddAttribute(65, "Typo", Typo.h6);
              details.AddAttribute(66, "ChildContent", (RenderFragment)(text => text.AddContent(67, SlackId)));
              details.CloseComponent();
            }));
            entry.CloseComponent();
          }));
          list.CloseComponent();

          list.OpenComponent<MudItem>(69);
          list.AddAttribute(70, "Class", "d-flex justify-start align-center gap-8");
          list.AddAttribute(71, "ChildContent", (RenderFragment)(entry =>
          {
            entry.OpenComponent<MudAvatar>(72);
            entry.AddAttribute(73, "Color", Color.Transparent);
            entry.AddAttribute(74, "Variant", Variant.Outlined);
            entry.AddAttribute(75, "ChildContent", (RenderFragment)(avatar =>
            {
              avatar.OpenComponent<MudIcon>(76);
              avatar.AddAttribute(77, "Icon", Icons.Material.Filled.LocationOn);
              avatar.AddAttribute(78, "Color", Color.Tertiary);
              avatar.CloseComponent();
            }));
            entry.CloseComponent();

            entry.OpenComponent<MudItem>(80);
            entry.AddAttribute(81, "Class", "d-flex flex-column justify-center align-start gap-1");
            entry.AddAttribute(82, "ChildContent", (RenderFragment)(details =>
            {
              details.OpenComponent<MudText>(83);
              details.AddAttribute(84, "Style", "font-size:0.8rem;color:#a8afc7");
              details.AddAttribute(85, "Typo", Typo.button);
              details.AddAttribute(86, "ChildContent", (RenderFragment)(text => text.AddContent(87, _localizer["Current Address"].Value)));
              details.CloseComponent();

              details.OpenComponent<MudText>(89);
              details.AddAttribute(90, "Style", "font-size:0.8rem;");
              details.AddAttribute(91, "Typo", Typo.h6);
              // The address goes through the localizer as a key. Without a resource entry, the key
              // text itself is displayed.
              details.AddAttribute(92, "ChildContent", (RenderFragment)(text => text.AddContent(93, _localizer["San Francisco, CA"].Value)));
              details.CloseComponent();
            }));
            entry.CloseComponent();
          }));
          list.CloseComponent();
        }));
        content.CloseComponent();
      }));
      card.CloseComponent();
    }));
    builder.CloseComponent();
  }
}
