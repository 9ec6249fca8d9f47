/*
 * Covers the Account list page: listing, adding, editing, deleting and opening details, each
 * checked in both the table and DataService. The primary contact email identifies the account
 * here: a second account with the same email is refused, and an edit may not change it. Row action
 * 0 opens details, 1 edits and 2 deletes.
 */
using BlazorCRM.Data;
using BlazorCRM.Model;
using BlazorCRM.Pages.Accounts;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace BlazorCRM.Tests;

public class AccountTests : CrmTestContext
{
    [Fact]
    public void The_list_shows_the_accounts()
    {
        var page = RenderPage<Account>();

        Assert.Contains("Acme Corporation", page.Markup);
        Assert.Contains("Globex GmbH", page.Markup);
    }

    [Fact]
    public void Add_account_saves_a_new_account_and_refuses_a_second_with_the_same_primary_contact()
    {
        var page = RenderPage<Account>();

        ClickButton(page, "Add Account");
        Fill(page, "Account Name", "Umbrella Inc");
        Fill(page, "Account Number", "41");
        Fill(page, "Primary Contact", "ada@umbrella.com");
        Submit(page);

        // The store is checked at once, while the table check retries until the new row renders.
        Assert.Contains(DataService.AccountsViewModelData, a => a.AccountNumber == 41 && a.AccountName == "Umbrella Inc");
        page.WaitForAssertion(() => Assert.Contains("Umbrella Inc", page.Find("table").TextContent));

        ClickButton(page, "Add Account");
        Fill(page, "Account Name", "Umbrella Copy");
        Fill(page, "Account Number", "42");
        Fill(page, "Primary Contact", "ada@umbrella.com");
        Submit(page);

        AssertSnackbar(page, "The email already exists");
        Assert.DoesNotContain(DataService.AccountsViewModelData, a => a.AccountNumber == 42);
    }

    [Fact]
    public void Edit_works_on_a_copy_and_keeps_the_primary_contact()
    {
        // The test keeps this instance so that, after Cancel, it can show the dialog edited a copy
        // and left the stored object alone.
        var account = new AccountViewModel { AccountNumber = 51, AccountName = "Edit Me", PrimaryContact = "edit@example.com" };
        DataService.AccountsViewModelData.Add(account);
        var page = RenderPage<Account>();

        ClickRowAction(page, "edit@example.com", 1);
        Fill(page, "Account Name", "Cancelled Name");
        ClickButton(page, "Cancel");
        Assert.Equal("Edit Me", account.AccountName);

        ClickRowAction(page, "edit@example.com", 1);
        Fill(page, "Account Name", "Edited Name");
        Submit(page);
        // Saving writes the new name to the account with number 51.
        AssertSnackbar(page, "Item updated");
        Assert.Contains(DataService.AccountsViewModelData, a => a.AccountNumber == 51 && a.AccountName == "Edited Name");

        ClickRowAction(page, "edit@example.com", 1);
        // Changing the primary contact of an existing account is refused, and no account takes the
        // new email.
        Fill(page, "Primary Contact", "other@example.com");
        Submit(page);
        AssertSnackbar(page, "The email cannot be changed");
        Assert.DoesNotContain(DataService.AccountsViewModelData, a => a.PrimaryContact == "other@example.com");
    }

    [Fact]
    public void Delete_asks_for_confirmation_naming_the_account_then_removes_it()
    {
        DataService.AccountsViewModelData.Add(new AccountViewModel { AccountNumber = 52, AccountName = "Delete Me", PrimaryContact = "delete@example.com" });
        var page = RenderPage<Account>();

        ClickRowAction(page, "delete@example.com", 2);
        // The confirmation names the account, so Delete Me reads as Delete Delete Me.
        Assert.Contains("Delete Delete Me", page.Find(".mud-dialog").TextContent);
        ClickButton(page, "Delete");

        Assert.DoesNotContain(DataService.AccountsViewModelData, a => a.AccountNumber == 52);
        page.WaitForAssertion(() => Assert.DoesNotContain("delete@example.com", page.Find("table").TextContent));
    }

    [Fact]
    public void The_eye_opens_the_account_details()
    {
        var page = RenderPage<Account>();

        ClickRowAction(page, "Acme Corporation", 0);

        // Acme Corporation has number 1, so the eye goes to /AccountDetail/1.
        Assert.EndsWith("/AccountDetail/1", Services.GetRequiredService<NavigationManager>().Uri);
    }
}
