using BlazorCRM.Data;
using BlazorCRM.Pages;
using BlazorCRM.Shared.Components.Card.Profile;
using Bunit;
using Bunit.Rendering;

namespace BlazorCRM.Tests;

public class ProfileTests : CrmTestContext
{
    private static void OpenTab(IRenderedComponent<ContainerFragment> page, string tab)
    {
        page.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == tab).Click();
        Settle(page);
    }

    [Fact]
    public void The_profile_shows_the_user_card_contact_information_skills_and_description()
    {
        var page = RenderPage<Profile>();
        // The page shows the same profile object that this reads, so both see the same values.
        var profile = DataService.GetUserProfileData;

        Assert.Contains($"{profile.FirstName} {profile.LastName}", page.FindComponent<User>().Markup);
        Assert.Contains(profile.Work.Organization, page.FindComponent<User>().Markup);
        Assert.Contains("Contact Information", page.FindComponent<ContactInformation>().Markup);
        Assert.Contains("Blazor", page.FindComponent<Skills>().Markup);
        Assert.Contains(profile.Email, page.FindComponent<Description>().Markup);
        Assert.Contains(profile.Education.UniversityName, page.FindComponent<Description>().Markup);
    }

    [Fact]
    public void Skills_add_refuse_an_existing_skill_and_remove_one()
    {
        var page = RenderPage<Profile>();

        // The first button in the card actions opens the add-skill dialog.
        page.Find(".mud-card-actions button").Click();
        Settle(page);
        Fill(page, "Skill Name", "Negotiation");
        Submit(page);
        page.WaitForAssertion(() => Assert.Contains("Negotiation", page.FindComponent<Skills>().Markup));
        Assert.Contains(DataService.SkillViewModelData, s => s.SkillName == "Negotiation");

        page.Find(".mud-card-actions button").Click();
        Settle(page);
        // "Blazor" is already a skill, so this one must be refused.
        Fill(page, "Skill Name", "Blazor");
        Submit(page);
        AssertSnackbar(page, "The skill already exists");
        Assert.Single(DataService.SkillViewModelData, s => s.SkillName == "Blazor");

        // The skill's own button removes it at once, with no confirmation dialog.
        page.FindAll(".mud-paper").Single(p => p.TextContent.Trim() == "Negotiation").QuerySelector("button").Click();
        page.WaitForAssertion(() => Assert.DoesNotContain("Negotiation", page.FindComponent<Skills>().Markup));
        Assert.DoesNotContain(DataService.SkillViewModelData, s => s.SkillName == "Negotiation");
    }

    [Fact]
    public void Edit_profile_saves_and_shows_the_new_values_in_overview_and_on_the_user_card()
    {
        var page = RenderPage<Profile>();

        OpenTab(page, "Edit Profile");
        // These fields sit in a tab, not in a dialog, so the scope is ".mud-tabs".
        Fill(page, "Designation", "Head of Sales", ".mud-tabs");
        Fill(page, "Address", "Oakland, CA", ".mud-tabs");
        // Submit only finds dialog forms, so this form is submitted directly.
        page.Find(".mud-tabs form").Submit();
        AssertSnackbar(page, "Item updated");

        Assert.Contains("Head of Sales", page.FindComponent<User>().Markup);
        Assert.Contains("Oakland, CA", page.FindComponent<User>().Markup);
        // Description is checked after going back to Overview; the user card updates without
        // changing tabs.
        OpenTab(page, "Overview");
        Assert.Contains("Head of Sales", page.FindComponent<Description>().Markup);
        Assert.Contains("Oakland, CA", page.FindComponent<Description>().Markup);
    }
}
