/*
 * Drives the AccountDetails page through bUnit. Each test renders the page for an account number,
 * opens a tab by its label and works the buttons, row actions and dialogs. It then checks both the
 * rendered table and the lists in DataService, so a change must reach the shared data and not only
 * the page. The expectations rest on the starting rows in DataService, such as Acme Corporation as
 * account 1 and the notes and tasks of account 2. The ClickRowAction index picks a row button: for
 * notes, tasks and activities 0 edits and 1 deletes; for contacts 0 deletes; for attachments 0
 * opens, 1 downloads and 2 deletes.
 */
using BlazorCRM.Data;
using BlazorCRM.Model;
using BlazorCRM.Pages.Accounts;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;

namespace BlazorCRM.Tests;

public class AccountDetailsTests : CrmTestContext
{
    /// <summary>
    /// Renders a fresh page on every call, so reading a tab through it again shows what is stored,
    /// not what an earlier page kept in memory. Single throws unless exactly one tab carries the
    /// label after trimming.
    /// </summary>
    private IRenderedComponent<ContainerFragment> RenderDetails(int accountNumber, string tab)
    {
        var page = RenderPage<AccountDetails>(("AccountNumber", accountNumber.ToString()));
        page.FindAll(".mud-tab").Single(t => t.TextContent.Trim() == tab).Click();
        Settle(page);
        return page;
    }

    [Fact]
    public void Details_show_the_account_and_each_tab_shows_that_accounts_rows_only()
    {
        // Adds an attachment to account 2 before rendering, so the test can show that account 1's
        // Attachments tab leaves it out and account 2's lists it.
        DataService.AccountAttachmentViewModelData.Add(new AccountAttachmentViewModel
        {
            Id = 1, AccountId = 2, UpdadedDate = DateTime.Now,
            File = new FileData { FileName = "globex.pdf", FileType = "application/pdf", FileSize = 0.5, FileBytes = new byte[] { 1 } },
        });
        // Account 1's name, email and own note must appear; the note Renewal due in March belongs
        // to account 2 and must not.
        var page = RenderDetails(1, "Notes");

        Assert.Contains("Acme Corporation", page.Markup);
        Assert.Contains("john.smith@acme.com", page.Markup);
        Assert.Contains("Prefers contact by email", page.Markup);
        Assert.DoesNotContain("Renewal due in March", page.Markup);
        page = RenderDetails(1, "Tasks");
        Assert.Contains("Prepare contract", page.Markup);
        Assert.DoesNotContain("Schedule demo", page.Markup);
        page = RenderDetails(1, "Contacts");
        Assert.Contains("lucia.garcia@example.es", page.Find("table").TextContent);
        Assert.DoesNotContain("anna.schmidt@globex.de", page.Find("table").TextContent);
        page = RenderDetails(1, "Activities");
        Assert.Contains("Kick-off call", page.Markup);
        Assert.DoesNotContain("Quarterly review", page.Markup);
        page = RenderDetails(1, "Attachments");
        Assert.DoesNotContain("globex.pdf", page.Markup);
        page = RenderDetails(2, "Attachments");
        Assert.Contains("globex.pdf", page.Markup);
        // A non-numeric account number still renders the page with a table instead of failing.
        Assert.NotEmpty(RenderPage<AccountDetails>(("AccountNumber", "abc")).FindAll("table"));
    }

    [Fact]
    public void Notes_add_and_refuse_an_existing_id()
    {
        var page = RenderDetails(2, "Notes");

        ClickButton(page, "New Note");
        Fill(page, "Id", "7");
        Fill(page, "Description", "Call back on Monday");
        Submit(page);
        // The table updates after the dialog closes, so the check retries until it holds. The
        // second render proves the note was saved in DataService.
        page.WaitForAssertion(() => Assert.Contains("Call back on Monday", page.Find("table").TextContent));
        Assert.Contains("Call back on Monday", RenderDetails(2, "Notes").Find("table").TextContent);

        // Id 7 now exists, so a second note with that id is refused with a snackbar and never
        // reaches the table.
        ClickButton(page, "New Note");
        Fill(page, "Id", "7");
        Fill(page, "Description", "Duplicate");
        Submit(page);
        AssertSnackbar(page, "The id already exists");
        Assert.DoesNotContain("Duplicate", page.Find("table").TextContent);
    }

    [Fact]
    public void Notes_edit_keeps_the_id_and_delete_asks_first()
    {
        var page = RenderDetails(2, "Notes");

        // Index 0 opens the edit dialog, and changing the Id of this note from 2 to 9 must be
        // refused.
        ClickRowAction(page, "Renewal due in March", 0);
        Fill(page, "Id", "9");
        Submit(page);
        AssertSnackbar(page, "The id cannot be changed");

        // After the refusal only the description is changed, and the note keeps Id 2, as the
        // DataService lookup below confirms.
        ClickRowAction(page, "Renewal due in March", 0);
        Fill(page, "Description", "Renewal due in April");
        Submit(page);
        page.WaitForAssertion(() => Assert.Contains("Renewal due in April", page.Find("table").TextContent));
        Assert.Equal("Renewal due in April", DataService.AccountNoteViewModelData.Single(n => n.Id == 2).Description);

        ClickRowAction(page, "Renewal due in April", 1);
        // The confirmation names a note by its id, while the task dialog names a task by its Name.
        Assert.Contains("Delete 2", page.Find(".mud-dialog").TextContent);
        ClickButton(page, "Delete");
        page.WaitForAssertion(() => Assert.DoesNotContain("Renewal due in April", page.Find("table").TextContent));
        Assert.DoesNotContain(DataService.AccountNoteViewModelData, n => n.Id == 2);
    }

    [Fact]
    public void Tasks_add_and_refuse_an_existing_id()
    {
        var page = RenderDetails(2, "Tasks");

        ClickButton(page, "New Task");
        Fill(page, "Id", "8");
        Fill(page, "Name", "Send invoice");
        Submit(page);
        page.WaitForAssertion(() => Assert.Contains("Send invoice", page.Find("table").TextContent));
        // The new task is stored with AccountId 2, the account whose page created it.
        Assert.Contains(DataService.AccountTaskViewModelData, t => t.AccountId == 2 && t.Name == "Send invoice");

        ClickButton(page, "New Task");
        Fill(page, "Id", "8");
        Fill(page, "Name", "Duplicate");
        Submit(page);
        AssertSnackbar(page, "The id already exists");
        Assert.DoesNotContain("Duplicate", page.Find("table").TextContent);
    }

    [Fact]
    public void Tasks_edit_keeps_the_id_and_delete_asks_first()
    {
        var page = RenderDetails(2, "Tasks");

        ClickRowAction(page, "Schedule demo", 0);
        Fill(page, "Id", "9");
        Submit(page);
        AssertSnackbar(page, "The id cannot be changed");

        ClickRowAction(page, "Schedule demo", 0);
        Fill(page, "Name", "Schedule second demo");
        Submit(page);
        page.WaitForAssertion(() => Assert.Contains("Schedule second demo", page.Find("table").TextContent));
        Assert.Equal("Schedule second demo", DataService.AccountTaskViewModelData.Single(t => t.Id == 2).Name);

        ClickRowAction(page, "Schedule second demo", 1);
        Assert.Contains("Delete Schedule second demo", page.Find(".mud-dialog").TextContent);
        ClickButton(page, "Delete");
        page.WaitForAssertion(() => Assert.DoesNotContain("Schedule second demo", page.Find("table").TextContent));
        Assert.DoesNotContain(DataService.AccountTaskViewModelData, t => t.Id == 2);
    }

    [Fact]
    public void Contacts_add_offers_the_unlinked_contacts_until_none_is_left()
    {
        var page = RenderDetails(3, "Contacts");

        ClickButton(page, "Add Contacts");
        var select = page.FindComponent<MudSelect<string>>();
        // Account 3 starts with no linked contacts, so the select offers every contact email in
        // DataService, in the same order.
        Assert.Equal(DataService.ContactViewModelData.Select(c => c.Email), select.FindComponents<MudSelectItem<string>>().Select(i => i.Instance.Value));
        // Every email is picked by raising SelectedValuesChanged through InvokeAsync, which runs
        // the callback on the renderer's dispatcher.
        select.InvokeAsync(() => select.Instance.SelectedValuesChanged.InvokeAsync(DataService.ContactViewModelData.Select(c => c.Email).ToHashSet()));
        ClickButton(page, "Save");
        page.WaitForAssertion(() => Assert.Contains("priya.sharma@example.in", page.Find("table").TextContent));
        Assert.Contains("priya.sharma@example.in", RenderDetails(3, "Contacts").Find("table").TextContent);

        ClickButton(page, "Add Contacts");
        // With every contact now linked, nothing is left to offer.
        Assert.Contains("No contacts available", page.Find(".mud-dialog").TextContent);
    }

    [Fact]
    public void Contacts_delete_unlinks_the_contact()
    {
        // The link is an AccountContactViewModel holding the account's emails. Deleting the
        // contact removes the email from that list, while the record for account 2 stays, as the
        // later Single shows.
        DataService.AccountsContactViewModelData.Add(new AccountContactViewModel { AccountId = 2, ContactsEmail = { "anna.schmidt@globex.de" } });
        var page = RenderDetails(2, "Contacts");

        ClickRowAction(page, "anna.schmidt@globex.de", 0);
        ClickButton(page, "Delete");

        page.WaitForAssertion(() => Assert.DoesNotContain("anna.schmidt@globex.de", page.Find("table").TextContent));
        Assert.Empty(DataService.AccountsContactViewModelData.Single(a => a.AccountId == 2).ContactsEmail);
    }

    [Fact]
    public void Activities_add_edit_and_delete()
    {
        var page = RenderDetails(2, "Activities");

        ClickButton(page, "New Activity");
        Fill(page, "Title", "Site visit");
        Fill(page, "Description", "Visit the Berlin office");
        // The type, dates and times are set by invoking each component's change callback on its
        // dispatcher, the same values a pick would deliver.
        var type = page.FindComponent<MudSelect<ActivityType>>();
        type.InvokeAsync(() => type.Instance.ValueChanged.InvokeAsync(ActivityType.Meeting));
        var dates = page.FindComponents<MudDatePicker>();
        dates[0].InvokeAsync(() => dates[0].Instance.DateChanged.InvokeAsync(new DateTime(2027, 1, 5)));
        dates[1].InvokeAsync(() => dates[1].Instance.DateChanged.InvokeAsync(new DateTime(2027, 1, 6)));
        var times = page.FindComponents<MudTimePicker>();
        times[0].InvokeAsync(() => times[0].Instance.TimeChanged.InvokeAsync(TimeSpan.Zero));
        times[1].InvokeAsync(() => times[1].Instance.TimeChanged.InvokeAsync(TimeSpan.Zero));
        Submit(page);
        page.WaitForAssertion(() => Assert.Contains("Site visit", page.Find("table").TextContent));
        var row = page.FindAll("tr").Single(r => r.TextContent.Contains("Site visit")).TextContent;
        Assert.Contains("Meeting", row);
        // Date and time combine in the row: 5 January 2027 with TimeSpan.Zero shows as 05 January
        // 2027 12:00 AM.
        Assert.Contains("05 January 2027 12:00 AM", row);
        Assert.Contains("06 January 2027 12:00 AM", row);
        Assert.Contains(DataService.AccountsActivityViewModelData, a => a.AccountId == 2 && a.Title == "Site visit");

        // The page assigns the id, and Single shows that it is unique among all activities.
        var id = DataService.AccountsActivityViewModelData.Single(a => a.Title == "Site visit").Id;
        Assert.Single(DataService.AccountsActivityViewModelData, a => a.Id == id);

        ClickRowAction(page, "Site visit", 0);
        Fill(page, "Title", "Office visit");
        Submit(page);
        page.WaitForAssertion(() => Assert.Contains("Office visit", page.Find("table").TextContent));
        var edited = DataService.AccountsActivityViewModelData.Single(a => a.Title == "Office visit");
        // Editing the title keeps the same id and the From and To dates, and replaces the row
        // instead of adding one.
        Assert.Equal((id, new DateTime(2027, 1, 5), new DateTime(2027, 1, 6)), (edited.Id, edited.From, edited.To));
        Assert.DoesNotContain(DataService.AccountsActivityViewModelData, a => a.Title == "Site visit");

        ClickRowAction(page, "Office visit", 1);
        Assert.Contains("Delete Office visit", page.Find(".mud-dialog").TextContent);
        ClickButton(page, "Delete");
        page.WaitForAssertion(() => Assert.DoesNotContain("Office visit", page.Find("table").TextContent));
        Assert.DoesNotContain(DataService.AccountsActivityViewModelData, a => a.Title == "Office visit");
    }

    [Fact]
    public void Attachments_upload_open_download_and_delete()
    {
        var page = RenderDetails(3, "Attachments");

        page.FindComponent<InputFile>().UploadFiles(
            InputFileContent.CreateFromText("first file", "first.txt", contentType: "text/plain"),
            InputFileContent.CreateFromText("second file", "second.txt", contentType: "text/plain"));
        page.WaitForAssertion(() => Assert.Contains("second.txt", page.Find("table").TextContent));
        var row = page.FindAll("tr").Single(r => r.TextContent.Contains("first.txt")).TextContent;
        // The ten bytes of first file must show as 0.01 in the row, with today's date in the
        // current culture's long date format.
        Assert.Contains("0.01", row);
        Assert.Contains(DateTime.Now.Date.ToString("D"), row);

        ClickRowAction(page, "first.txt", 0);
        // Opening passes the file's bytes and content type to the JavaScript function
        // openFileInNewTab.
        var open = JSInterop.VerifyInvoke("openFileInNewTab");
        Assert.Equal("first file"u8.ToArray(), (byte[])open.Arguments[0]);
        Assert.Equal("text/plain", open.Arguments[1]);

        ClickRowAction(page, "first.txt", 1);
        // Downloading calls downloadFileFromStream with the file name as the first argument.
        Assert.Equal("first.txt", JSInterop.VerifyInvoke("downloadFileFromStream").Arguments[0]);

        var snackbar = Services.GetRequiredService<ISnackbar>();
        // From here both JavaScript calls throw JSException, and each action must catch it and
        // show Something went wrong.
        JSInterop.SetupVoid("openFileInNewTab", _ => true).SetException(new JSException("openFileInNewTab is not defined"));
        JSInterop.SetupVoid("downloadFileFromStream", _ => true).SetException(new JSException("downloadFileFromStream is not defined"));
        foreach (var action in new[] { 0, 1 })
        {
            // Clearing first keeps the download check from passing on the message the open left
            // behind.
            snackbar.Clear();
            ClickRowAction(page, "first.txt", action);
            Assert.Contains(snackbar.ShownSnackbars, s => s.Message == "Something went wrong");
        }

        ClickRowAction(page, "first.txt", 2);
        ClickButton(page, "Delete");
        page.WaitForAssertion(() => Assert.DoesNotContain("first.txt", page.Find("table").TextContent));
        Assert.Contains("second.txt", page.Find("table").TextContent);
        // Only second.txt remains for account 3, so the delete removed just the chosen row.
        Assert.Equal(new[] { "second.txt" }, DataService.AccountAttachmentViewModelData.Where(a => a.AccountId == 3).Select(a => a.File.FileName));
    }
}
