/*
 * Renders the dashboard page and checks that each card title appears. It also checks that the
 * activities, user conversion rates, countrywise sales and product summaries from DataService all
 * reach the markup.
 */
using BlazorCRM.Data;
using BlazorCRM.Pages;
using Bunit;
using MudBlazor;

namespace BlazorCRM.Tests;

public class DashboardTests : CrmTestContext
{
    [Fact]
    public void The_dashboard_shows_every_card_with_its_data()
    {
        var page = RenderPage<Dashboard>();

        foreach (var title in new[] { "Welcome to Dashboard", "Home", "Number of Sales", "New Revenue", "Total Cost", "Profit By Sale",
                     "Sales Overview", "Cost Breakdown", "Monthly Profits", "Activity", "Top Users Conversion Rate", "Countrywise Sales" })
        {
            Assert.Contains(title, page.Markup);
        }
        // Exactly two charts are expected, a bar chart rendered before a donut chart.
        Assert.Equal(new[] { ChartType.Bar, ChartType.Donut }, page.FindComponents<MudChart>().Select(c => c.Instance.ChartType));
        foreach (var activity in DataService.AccountsActivityViewModelData)
        {
            Assert.Contains(activity.Title, page.Markup);
        }
        foreach (var user in DataService.UserConversionRateViewModelData)
        {
            Assert.Contains(user.Name, page.Markup);
        }
        foreach (var sales in DataService.CountrywiseSalesViewModelData)
        {
            Assert.Contains(sales.Money, page.Markup);
        }
        foreach (var product in DataService.ProductSummaryViewModelData)
        {
            // Single requires each product id to appear in exactly one table row, and that row
            // must hold the product's client.
            var row = page.FindAll("tr").Single(r => r.TextContent.Contains(product.ProductId));
            Assert.Contains(product.ClientName, row.TextContent);
            var chip = row.QuerySelector(".mud-chip");
            Assert.Equal(product.Status, chip.TextContent.Trim());
            // The chip's color class is the product's Color lowercased, so a Color of Success
            // gives mud-chip-color-success.
            Assert.Contains($"mud-chip-color-{product.Color.ToLowerInvariant()}", chip.ClassName);
        }
    }
}
