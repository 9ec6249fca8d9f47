/*
 * Checks that the Activities page lists the activities of all accounts and that clicking the From
 * header sorts the rows. Each row must show its account's name, its type and its From and To
 * times.
 */
using BlazorCRM.Pages;
using Bunit;

namespace BlazorCRM.Tests;

public class ActivitiesTests : CrmTestContext
{
    [Fact]
    public void The_list_shows_every_accounts_activities_with_the_account_name_and_sorts_by_from()
    {
        var page = RenderPage<Activities>();

        var row = page.FindAll("tr").Single(r => r.TextContent.Contains("Quarterly review")).TextContent;
        foreach (var field in new[] { "Globex GmbH", "Review the quarter's orders", "Meeting", "16 November 2026 11:00 AM", "16 November 2026 12:30 PM" })
        {
            Assert.Contains(field, row);
        }
        Assert.Contains("Acme Corporation", page.FindAll("tr").Single(r => r.TextContent.Contains("Kick-off call")).TextContent);

        // From is the one sortable column: the first click sorts ascending, the second descending.
        page.Find("th .mud-table-sort-label").Click();
        // Kick-off call comes first in ascending order and Quarterly review comes first in
        // descending order, so Kick-off call has the earlier From.
        page.WaitForAssertion(() => Assert.Contains("Kick-off call", page.Find("tbody tr").TextContent));
        page.Find("th .mud-table-sort-label").Click();
        page.WaitForAssertion(() => Assert.Contains("Quarterly review", page.Find("tbody tr").TextContent));
    }
}
