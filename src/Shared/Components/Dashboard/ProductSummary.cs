/*
 * Renders a dashboard card with a localized heading and a fixed subtitle, then a MudBlazor table
 * with one row per item in the product summary data from DataService. Each row shows the item's
 * fields as plain cells, and its status as a chip whose color is parsed from the row's Color
 * string. The render tree is built by hand with RenderTreeBuilder instead of Razor markup, so
 * every frame carries a literal sequence number.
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

namespace BlazorCRM.Shared.Components.Dashboard;

public class ProductSummary : ComponentBase
{
  [Inject] private IDialogService _dialog { get; set; }
  [Inject] private ISnackbar _snakBar { get; set; }
  [Inject] private IClientPreferenceService _clientPreferenceService { get; set; }
  [Inject] private NavigationManager _navigator { get; set; }
  [Inject] private ILocalStorageService _localStorage { get; set; }
  /// <summary>
  /// Header cells and the card title look up text through this localizer, using the English column
  /// text as the key.
  /// </summary>
  [Inject] private IStringLocalizer<Resource> _localizer { get; set; }

  /// <summary>
  /// Set once when the component is created, from whatever list
  /// DataService.ProductSummaryViewModelData returns at that moment. Reassigning the field only
  /// shows in the table after the next render.
  /// </summary>
  public IList<ProductSummaryViewModel> model = DataService.ProductSummaryViewModelData;

  /// <summary>
  /// Sequence numbers must stay literal constants, unique and increasing within each builder. The
  /// diff algorithm matches frames by them across renders. Gaps such as 9 or 15 are harmless, but
  /// numbers computed at runtime or in loops would break matching.
  /// </summary>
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
        // Goes through the localizer like the header cells.
        content.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, _localizer["Activity"].Value)));
        content.CloseComponent();

        content.OpenComponent<MudText>(10);
        content.AddAttribute(11, "Class", "pb-3");
        content.AddAttribute(12, "Typo", Typo.body1);
        content.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, "Lorem, ipsum dolor sit amet")));
        content.CloseComponent();
      }));
      card.CloseComponent();
    }));
    builder.CloseComponent();

    builder.OpenComponent<MudTable<ProductSummaryViewModel>>(16);
    // The table iterates this list and invokes RowTemplate once per item. An empty list renders
    // the headers with no rows.
    builder.AddAttribute(17, "Items", model);
    builder.AddAttribute(18, "HeaderContent", (RenderFragment)(header =>
    {
      header.OpenComponent<MudTh>(19);
      header.AddAttribute(20, "ChildContent", (RenderFragment)(th =>
      {
        // These two frames sit side by side with no separator, so the cell shows "#" directly
        // followed by the localized text.
        th.AddContent(21, "#");
        th.AddContent(22, _localizer["NO"].Value);
      }));
      header.CloseComponent();

      header.OpenComponent<MudTh>(24);
      header.AddAttribute(25, "ChildContent", (RenderFragment)(th => th.AddContent(26, _localizer["CLIENT NAME"].Value)));
      header.CloseComponent();

      header.OpenComponent<MudTh>(28);
      header.AddAttribute(29, "ChildContent", (RenderFragment)(th => th.AddContent(30, _localizer["PRODUCT ID"].Value)));
      header.CloseComponent();

      header.OpenComponent<MudTh>(32);
      header.AddAttribute(33, "ChildContent", (RenderFragment)(th => th.AddContent(34, _localizer["PRODUCT"].Value)));
      header.CloseComponent();

      header.OpenComponent<MudTh>(36);
      header.AddAttribute(37, "ChildContent", (RenderFragment)(th => th.AddContent(38, _localizer["PRODUCT COST"].Value)));
      header.CloseComponent();

      header.OpenComponent<MudTh>(40);
      header.AddAttribute(41, "ChildContent", (RenderFragment)(th => th.AddContent(42, _localizer["PAYMENT MODE"].Value)));
      header.CloseComponent();

      header.OpenComponent<MudTh>(44);
      header.AddAttribute(45, "ChildContent", (RenderFragment)(th => th.AddContent(46, _localizer["STATUS"].Value)));
      header.CloseComponent();
    }));
    // Each item is passed in as context, and the lambda returns the fragment that renders that
    // item's row.
    builder.AddAttribute(47, "RowTemplate", (RenderFragment<ProductSummaryViewModel>)(context => row =>
    {
      row.OpenComponent<MudTd>(48);
      // DataLabel is what MudTable shows beside the value when the table collapses to a stacked
      // layout. It is a fixed string and is not localized like the headers.
      row.AddAttribute(49, "DataLabel", "NO");
      row.AddAttribute(50, "ChildContent", (RenderFragment)(td => td.AddContent(51, context.Id)));
      row.CloseComponent();

      row.OpenComponent<MudTd>(53);
      row.AddAttribute(54, "DataLabel", "CLIENT NAME");
      row.AddAttribute(55, "ChildContent", (RenderFragment)(td => td.AddContent(56, context.ClientName)));
      row.CloseComponent();

      row.OpenComponent<MudTd>(58);
      row.AddAttribute(59, "DataLabel", "PRODUCT ID");
      row.AddAttribute(60, "ChildContent", (RenderFragment)(td => td.AddContent(61, context.ProductId)));
      row.CloseComponent();

      row.OpenComponent<MudTd>(63);
      row.AddAttribute(64, "DataLabel", "PRODUCT");
      row.AddAttribute(65, "ChildContent", (RenderFragment)(td => td.AddContent(66, context.Product)));
      row.CloseComponent();

      row.OpenComponent<MudTd>(68);
      row.AddAttribute(69, "DataLabel", "PRODUCT COST");
      row.AddAttribute(70, "ChildContent", (RenderFragment)(td => td.AddContent(71, context.ProductCost)));
      row.CloseComponent();

      row.OpenComponent<MudTd>(73);
      row.AddAttribute(74, "DataLabel", "PAYMENT MODE");
      row.AddAttribute(75, "ChildContent", (RenderFragment)(td => td.AddContent(76, context.PaymentMode)));
      row.CloseComponent();

      row.OpenComponent<MudTd>(78);
      row.AddAttribute(79, "DataLabel", "STATUS");
      row.AddAttribute(80, "ChildContent", (RenderFragment)(td =>
      {
        td.OpenComponent<MudChip<string>>(81);
        // Enum.Parse is case-sensitive and throws if the string is not a valid Color value. For
        // example, "Success" parses, while "success" or a null Color throws during rendering.
        td.AddAttribute(82, "Color", Enum.Parse<Color>(context.Color));
        // The chip's label is the row's Status text. Its color comes only from the separate Color
        // field parsed above.
        td.AddAttribute(83, "ChildContent", (RenderFragment)(chip => chip.AddContent(84, context.Status)));
        td.CloseComponent();
      }));
      row.CloseComponent();
    }));
    builder.CloseComponent();
  }
}
