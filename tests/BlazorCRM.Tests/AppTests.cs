/*
 * Renders the whole App at the root address and checks that MainLayout hosts the Dashboard and
 * that the navigation links appear in the listed order.
 */
using BlazorCRM.Pages;
using BlazorCRM.Shared;
using Bunit;
using MudBlazor;

namespace BlazorCRM.Tests;

public class AppTests : CrmTestContext
{
    [Fact]
    public void App_at_root_shows_the_dashboard_in_the_main_layout_with_a_link_to_each_page()
    {
        var app = Render<App>();

        var layout = app.FindComponent<MainLayout>();
        layout.FindComponent<Dashboard>();
        Assert.Contains("Welcome to Dashboard", app.Markup);
        var links = app.FindComponents<MudNavLink>().Select(link => link.Instance.Href).ToList();
        Assert.Equal(new[] { "/", "/Account", "/Contact", "/Activity", "/Profile", "/login" }, links);
    }
}
