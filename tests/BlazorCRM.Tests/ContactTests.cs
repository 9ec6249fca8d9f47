using BlazorCRM.Data;
using BlazorCRM.Model;
using BlazorCRM.Pages.Contact;
using Bunit;
using MudBlazor;

namespace BlazorCRM.Tests;

public class ContactTests : CrmTestContext
{
    [Fact]
    public void The_list_shows_each_contacts_fields_five_rows_a_page()
    {
        DataService.ContactViewModelData.Insert(0, new ContactViewModel { FirstName = "Page", LastName = "Filler", Email = "filler1@example.com" });
        DataService.ContactViewModelData.Insert(0, new ContactViewModel { FirstName = "Page", LastName = "Filler", Email = "filler2@example.com" });
        var page = RenderPage<Contact>();

        Assert.Equal(5, page.FindAll("tbody tr").Count);
        var row = page.FindAll("tr").Single(r => r.TextContent.Contains("john.smith@acme.com")).TextContent;
        foreach (var field in new[] { "John Smith", "+1 415 555 0100", "San Francisco", "California", "United States" })
        {
            Assert.Contains(field, row);
        }

        var pageSize = page.FindComponent<MudTablePager>().FindComponent<MudSelect<int>>();
        // ValueChanged is raised through the component's InvokeAsync so it runs on the renderer's
        // dispatcher, and 25 rows a page should then show the whole list.
        pageSize.InvokeAsync(() => pageSize.Instance.ValueChanged.InvokeAsync(25));
        // Action 0 opens the edit dialog, and cancelling it gives the page further renders.
        // WaitForAssertion then retries until the row count equals the list count, which holds
        // only while the list has at most 25 contacts.
        ClickRowAction(page, "john.smith@acme.com", 0);
        ClickButton(page, "Cancel");
        page.WaitForAssertion(() => Assert.Equal(DataService.ContactViewModelData.Count, page.FindAll("tbody tr").Count));
    }

    [Fact]
    public void Add_contact_saves_it_with_a_country_from_the_list_and_refuses_an_existing_email()
    {
        var page = RenderPage<Contact>();

        ClickButton(page, "Add Contact");
        Fill(page, "First Name", "Grace");
        Fill(page, "Email", "grace@example.com");
        var country = page.FindComponent<MudSelect<string>>();
        // The country picker must offer exactly the names in CountryViewModelData, in the same
        // order.
        Assert.Equal(DataService.CountryViewModelData.Select(c => c.CountryName), country.FindComponents<MudSelectItem<string>>().Select(i => i.Instance.Value));
        country.InvokeAsync(() => country.Instance.ValueChanged.InvokeAsync("Spain"));
        Submit(page);
        AssertSnackbar(page, "Item added");
        Assert.Equal("Spain", DataService.ContactViewModelData.Single(c => c.Email == "grace@example.com").Country);

        // A second add with the same email must fail with a snackbar and leave exactly one contact
        // with that email.
        ClickButton(page, "Add Contact");
        Fill(page, "First Name", "Other Grace");
        Fill(page, "Email", "grace@example.com");
        country = page.FindComponent<MudSelect<string>>();
        country.InvokeAsync(() => country.Instance.ValueChanged.InvokeAsync("Spain"));
        Submit(page);
        AssertSnackbar(page, "The email already exists");
        Assert.Single(DataService.ContactViewModelData, c => c.Email == "grace@example.com");
    }

    [Fact]
    public void Edit_works_on_a_copy_takes_a_new_email_and_refuses_another_contacts_email()
    {
        var contact = new ContactViewModel { FirstName = "Edit", LastName = "Me", Email = "edit.contact@example.com", Country = "India" };
        DataService.ContactViewModelData.Insert(0, contact);
        // Links this email to account 99 so the email change below can be checked there too.
        DataService.AccountsContactViewModelData.Add(new AccountContactViewModel { AccountId = 99, ContactsEmail = { "edit.contact@example.com" } });
        var page = RenderPage<Contact>();

        ClickRowAction(page, "edit.contact@example.com", 0);
        Fill(page, "City", "Pune");
        ClickButton(page, "Cancel");
        // Cancel must leave the listed object untouched, which holds only if the dialog edits a
        // copy: City stays null although Pune was typed.
        Assert.Null(contact.City);

        ClickRowAction(page, "edit.contact@example.com", 0);
        Fill(page, "City", "Delhi");
        Submit(page);
        AssertSnackbar(page, "Item updated");
        Assert.Equal("Delhi", DataService.ContactViewModelData.Single(c => c.Email == "edit.contact@example.com").City);

        ClickRowAction(page, "edit.contact@example.com", 0);
        Fill(page, "Email", "john.smith@acme.com");
        Submit(page);
        AssertSnackbar(page, "The email already exists");
        Assert.Single(DataService.ContactViewModelData, c => c.Email == "edit.contact@example.com");
        Assert.Single(DataService.ContactViewModelData, c => c.Email == "john.smith@acme.com");

        ClickRowAction(page, "edit.contact@example.com", 0);
        Fill(page, "Email", "new.address@example.com");
        Submit(page);
        page.WaitForAssertion(() => Assert.Single(DataService.ContactViewModelData, c => c.Email == "new.address@example.com"));
        Assert.DoesNotContain(DataService.ContactViewModelData, c => c.Email == "edit.contact@example.com");
        // The new email replaces the old one in the account's ContactsEmail, so the account still
        // names exactly this contact.
        Assert.Equal(["new.address@example.com"], DataService.AccountsContactViewModelData.Single(a => a.AccountId == 99).ContactsEmail);
    }

    [Fact]
    public void Delete_asks_for_confirmation_naming_the_contact_then_removes_it()
    {
        DataService.ContactViewModelData.Insert(0, new ContactViewModel { FirstName = "Removable", Email = "delete.contact@example.com" });
        var page = RenderPage<Contact>();

        // Action 1 is the row's delete button, and the dialog names the contact by its first name.
        ClickRowAction(page, "delete.contact@example.com", 1);
        Assert.Contains("Delete Removable", page.Find(".mud-dialog").TextContent);
        ClickButton(page, "Delete");

        Assert.DoesNotContain(DataService.ContactViewModelData, c => c.Email == "delete.contact@example.com");
    }
}
