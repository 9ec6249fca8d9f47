/*
 * The root-route dashboard, built with RenderTreeBuilder calls. It renders a localized page title,
 * a heading and breadcrumbs, then four MudGrid rows of card components. AddItem places most cards,
 * wrapping each parameterless component in a MudItem with per-breakpoint column spans out of 12.
 * The second row builds its right-hand column inline because that column holds a nested grid
 * instead of a single card.
 */
using Blazored.LocalStorage;
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Microsoft.AspNetCore.Components.Web;
using Cards = BlazorCRM.Shared.Components.Card.Dashboard;
using DashboardComponents = BlazorCRM.Shared.Components.Dashboard;

namespace BlazorCRM.Pages
{

    [Route("/")]
    public class Dashboard : ComponentBase
    {
        [Inject]
        private IDialogService _dialog { get; set; } = default!;

        [Inject]
        private ISnackbar _snakBar { get; set; } = default!;

        [Inject]
        private IClientPreferenceService _clientPreferenceService { get; set; } = default!;

        [Inject]
        private NavigationManager _navigator { get; set; } = default!;

        [Inject]
        private ILocalStorageService _localStorage { get; set; } = default!;

        [Inject]
        private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        /// <summary>
        /// Top-level sequence numbers rise from 0 to 20 across all blocks; every child fragment
        /// starts again at 0 because it writes into its own frame scope.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sets the browser document title from the localized Dashboard key.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, _localizer["Dashboard"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(2);
            builder.AddAttribute(3, "Align", Align.Left);
            builder.AddAttribute(4, "Class", "pl-2");
            builder.AddAttribute(5, "Typo", Typo.h4);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, _localizer["Welcome to Dashboard"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<DashboardComponents.DashboardBreadcrumbs>(0);
                item.CloseComponent();
            }));
            builder.CloseComponent();

            // Each card spans 12 columns at xs, 6 at md and 3 at lg, giving one, two or four cards
            // per line as the screen widens.
            builder.OpenComponent<MudGrid>(9);
            builder.AddAttribute(10, "Class", "mt-4");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(grid =>
            {
                AddItem<Cards.Sales>(grid, 0, 12, 6, 3);
                AddItem<Cards.Revenue>(grid, 1, 12, 6, 3);
                AddItem<Cards.Cost>(grid, 2, 12, 6, 3);
                AddItem<Cards.Profit>(grid, 3, 12, 6, 3);
            }));
            builder.CloseComponent();

            // From md up, the bar chart takes 8 of 12 columns and the remaining 4 hold a nested
            // grid that stacks two cards, each spanning 12 columns of that narrower column.
            builder.OpenComponent<MudGrid>(12);
            builder.AddAttribute(13, "Class", "mt-2");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(grid =>
            {
                AddItem<Cards.BarChart>(grid, 0, 12, md: 8);
                // Written inline rather than through AddItem because its child is a nested
                // MudGrid, not a single component.
                grid.OpenComponent<MudItem>(1);
                grid.AddAttribute(2, "xs", 12);
                grid.AddAttribute(3, "md", 4);
                grid.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudGrid>(0);
                    item.AddAttribute(1, "ChildContent", (RenderFragment)(innerGrid =>
                    {
                        AddItem<Cards.CostBreakDown>(innerGrid, 0, 12);
                        AddItem<Cards.MonthlyProfits>(innerGrid, 1, 12);
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            // With only xs and lg set, the three cards share a line at 4 columns each from lg up
            // and use the full 12-column width on narrower screens.
            builder.OpenComponent<MudGrid>(15);
            builder.AddAttribute(16, "Class", "mt-4");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(grid =>
            {
                AddItem<Cards.Activity>(grid, 0, 12, lg: 4);
                AddItem<Cards.UserConversionRate>(grid, 1, 12, lg: 4);
                AddItem<Cards.CountrywiseSales>(grid, 2, 12, lg: 4);
            }));
            builder.CloseComponent();

            // The product summary gets its own row at full width.
            builder.OpenComponent<MudGrid>(18);
            builder.AddAttribute(19, "Class", "mt-4");
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(grid =>
            {
                AddItem<DashboardComponents.ProductSummary>(grid, 0, 12);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps one TComponent in a MudItem under a region, so the inner sequences 0–4 stay
        /// private to each call. The md and lg spans are written only when supplied. For example,
        /// AddItem&lt;Cards.Cost&gt;(grid, 2, 12, 6, 3) yields a MudItem with xs=12, md=6 and lg=3.
        /// </summary>
        private static void AddItem<TComponent>(RenderTreeBuilder builder, int sequence, int xs, int? md = null, int? lg = null)
            where TComponent : IComponent
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", xs);
            if (md.HasValue)
            {
                builder.AddAttribute(2, "md", md.Value);
            }
            if (lg.HasValue)
            {
                builder.AddAttribute(3, "lg", lg.Value);
            }
            // The component is opened with no attributes, so any data it shows has to come from
            // its own logic.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TComponent>(0);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
