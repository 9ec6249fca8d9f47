/*
 * Shows the notes of one account as a sortable, paged MudBlazor table whose markup is built by
 * hand in BuildRenderTree. On initialization the component copies the notes with matching
 * AccountId out of the shared DataService list into AccountNotes. Add, edit and delete each open a
 * dialog, wait for its result and, when it is not cancelled, apply the same change to both
 * AccountNotes and the shared list. Each change ends with a localized snackbar message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using BlazorCRM.Data;
using BlazorCRM.Helper;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using BlazorCRM.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Pages.Accounts
{
    /// <summary>
    /// The table is built in code rather than markup. Every sequence number passed to the builder
    /// is a constant that stays the same on every render, because the renderer matches elements
    /// across renders by these numbers. Numbering restarts at zero inside each nested
    /// RenderFragment.
    /// </summary>
    public class AccountDetailsNoteTable : ComponentBase
    {
        [Inject]
        private IDialogService _dialog { get; set; }

        [Inject]
        private ISnackbar _snakBar { get; set; }

        [Inject]
        private IClientPreferenceService _clientPreferenceService { get; set; }

        [Inject]
        private NavigationManager _navigator { get; set; }

        [Inject]
        private ILocalStorageService _localStorage { get; set; }

        [Inject]
        private IStringLocalizer<Resource> _localizer { get; set; }

        /// <summary>
        /// Set by the parent and read in OnInitializedAsync to pick this account's notes. It is
        /// also passed to the add and edit dialogs.
        /// </summary>
        [Parameter]
        public int AccountId { get; set; }
        /// <summary>
        /// Null until OnInitializedAsync runs. It stays null if loading throws.
        /// </summary>
        public IList<AccountNoteViewModel> AccountNotes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<AccountNoteViewModel>>(0);
            // The table shows its loading state until OnInitializedAsync sets loadingAccount to
            // false in its finally block.
            builder.AddAttribute(1, "Loading", loadingAccount);
            builder.AddAttribute(2, "Items", AccountNotes);
            builder.AddAttribute(3, "Hover", true);
            builder.AddAttribute(4, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudText>(0);
                toolbar.AddAttribute(1, "Typo", Typo.h6);
                toolbar.AddAttribute(2, "ChildContent", Text(_localizer["Notes"]));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudButton>(3);
                toolbar.AddAttribute(4, "Class", "ml-2");
                toolbar.AddAttribute(5, "Color", Color.Success);
                toolbar.AddAttribute(6, "StartIcon", Icons.Material.Outlined.AddCircleOutline);
                toolbar.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAddNoteViewModelDialog(AccountId)));
                toolbar.AddAttribute(8, "ChildContent", Text(_localizer["New_Note"]));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudSpacer>(9);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(5, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(0);
                header.AddAttribute(1, "Class", "pl-5");
                header.AddAttribute(2, "ChildContent", (RenderFragment)(th =>
                {
                    th.OpenComponent<MudTableSortLabel<AccountNoteViewModel>>(0);
                    // Sorting applies only to the Id column. The Description and Action headers
                    // are plain text.
                    th.AddAttribute(1, "SortBy", new Func<AccountNoteViewModel, object>(x => x.Id));
                    th.AddAttribute(2, "ChildContent", Text(_localizer["Id"]));
                    th.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudTh>(3);
                header.AddAttribute(4, "ChildContent", Text(_localizer["Description"]));
                header.CloseComponent();

                header.OpenComponent<MudTh>(5);
                header.AddAttribute(6, "ChildContent", (RenderFragment)(th =>
                {
                    th.OpenComponent<MudItem>(0);
                    th.AddAttribute(1, "Class", "d-flex justify-end align-center px-2");
                    th.AddAttribute(2, "ChildContent", Text(_localizer["Action"]));
                    th.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.AddAttribute(6, "NoRecordsContent", (RenderFragment)(empty =>
            {
                empty.OpenComponent<MudText>(0);
                empty.AddAttribute(1, "Typo", Typo.h5);
                empty.AddAttribute(2, "Class", "mud-text-secondary mt-16 mb-16");
                empty.AddAttribute(3, "ChildContent", Text(_localizer["No_Notes"]));
                empty.CloseComponent();
            }));
            // The row template is called once per note. The edit and delete lambdas capture that
            // row's context, so each button acts on its own note.
            builder.AddAttribute(7, "RowTemplate", (RenderFragment<AccountNoteViewModel>)(context => row =>
            {
                row.OpenComponent<MudTd>(0);
                row.AddAttribute(1, "Class", "pl-5");
                row.AddAttribute(2, "ChildContent", (RenderFragment)(td => td.AddContent(0, context.Id)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(3);
                row.AddAttribute(4, "ChildContent", Text(context.Description));
                row.CloseComponent();

                row.OpenComponent<MudTd>(5);
                row.AddAttribute(6, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<MudItem>(0);
                    td.AddAttribute(1, "Class", "d-flex justify-end align-center");
                    td.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudIconButton>(0);
                        item.AddAttribute(1, "Size", Size.Small);
                        item.AddAttribute(2, "Icon", Icons.Material.Filled.Edit);
                        // A null Id becomes the -1 sentinel, which EditNote treats as "do
                        // nothing". For example, clicking edit on a note whose Id is null opens no
                        // dialog.
                        item.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditNote(context.Id ?? -1, AccountId)));
                        item.CloseComponent();

                        item.OpenComponent<MudIconButton>(4);
                        item.AddAttribute(5, "Size", Size.Small);
                        item.AddAttribute(6, "Icon", Icons.Material.Filled.Delete);
                        item.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteNote(context.Id ?? -1)));
                        item.CloseComponent();
                    }));
                    td.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.AddAttribute(8, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(0);
                pager.AddAttribute(1, "RowsPerPageString", _localizer["Rows_Per_Page"]);
                pager.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps a plain string as a fragment so it can be passed wherever a ChildContent
        /// RenderFragment is expected.
        /// </summary>
        private static RenderFragment Text(string text) => b => b.AddContent(0, text);

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // ToList creates a separate list, so AccountNotes is not the shared list itself.
                // That is why every add, edit and delete below updates both lists.
                AccountNotes = DataService.AccountNoteViewModelData.Where(x => x.AccountId == AccountId).ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                // This runs in finally so the loading indicator clears even when the query throws.
                loadingAccount = false;
            }
        }

        /// <summary>
        /// Shared by the add and edit dialogs. They open full width up to the large breakpoint, and
        /// because a backdrop click does not close them, the user must use the close button or the
        /// form.
        /// </summary>
        DialogOptions _dialogOption = new DialogOptions()
            { MaxWidth = MaxWidth.Large, FullWidth = true, BackdropClick = false, CloseButton = true };

        /// <summary>
        /// Lets the user edit one note in AccountNoteFormDialog and writes the accepted result back
        /// in place.
        /// </summary>
        async Task EditNote(int Id, int AccountId)
        {
            if (Id != -1)
            {
                var item = AccountNotes.Where(x => x.Id == Id).FirstOrDefault();
                // The dialog gets a clone, so edits made in the form do not touch the row shown in
                // the table. If the dialog is cancelled, both lists stay unchanged.
                var parameters = new DialogParameters { ["AccountNote"] = item.Clone() };
                parameters.Add("AccountId", AccountId);
                var dialog = _dialog.Show<BlazorCRM.Pages.Accounts.AccountNoteFormDialog>(_localizer["Edit"], parameters, _dialogOption);
                var result = await dialog.Result;
                if (!result.Canceled)
                {
                    var data = result.Data as AccountNoteViewModel;
                    // The form's result is accepted only if it still carries the original Id. A
                    // different Id is reported as Invalid_Id and nothing is replaced.
                    if (data.Id == Id)
                    {
                        // The updated note replaces the old one at the same index in both lists,
                        // so the row keeps its position in the table.
                        var index = AccountNotes.IndexOf(item);
                        AccountNotes[index] = data;
                        DataService.AccountNoteViewModelData[DataService.AccountNoteViewModelData.IndexOf(item)] = data;
                        _snakBar.Add(_localizer["Item_Updated"], Severity.Success);
                    }
                    else
                    {
                        _snakBar.Add(_localizer["Invalid_Id"], Severity.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation through DeleteConfirmationDialog and then removes the note with
        /// this Id. A -1 Id does nothing.
        /// </summary>
        async Task DeleteNote(int Id)
        {
            if (Id != -1)
            {
                var parameters = new DialogParameters();
                var item = AccountNotes.Where(x => x.Id == Id).FirstOrDefault();
                parameters.Add("ContentText", _localizer["Delete"] + " " + item.Id);
                var dialog = _dialog.Show<DeleteConfirmationDialog>(_localizer["Delete"], parameters);
                var result = await dialog.Result;
                if (!result.Canceled)
                {
                    // The note is looked up again after the dialog closes. If it is no longer in
                    // AccountNotes, a Global_Error message is shown instead of removing anything.
                    var note = AccountNotes.Where(x => x.Id == Id).FirstOrDefault();
                    if (note != null)
                    {
                        // The same item object is removed from both the account's list and the
                        // shared list.
                        AccountNotes.Remove(item);
                        DataService.AccountNoteViewModelData.Remove(item);
                        _snakBar.Add(_localizer["Item_Deleted"], Severity.Success);
                    }
                    else
                    {
                        _snakBar.Add(_localizer["Global_Error"], Severity.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Starts true so the first render shows the table's loading state.
        /// </summary>
        public bool loadingAccount = true;
        /// <summary>
        /// Opens an empty AccountNoteFormDialog tied to this account and adds the returned note if
        /// it is accepted.
        /// </summary>
        async Task OpenAddNoteViewModelDialog(int AccountId)
        {
            var parameters = new DialogParameters();
            parameters.Add("AccountId", AccountId);
            var dialog = _dialog.Show<BlazorCRM.Pages.Accounts.AccountNoteFormDialog>(_localizer["New_Note"], parameters, _dialogOption);
            var result = await dialog.Result;
            if (!result.Canceled)
            {
                var newNote = result.Data as AccountNoteViewModel;
                // Duplicate Ids are checked only against this account's notes. If a note here
                // already has the new Id, the result is rejected with Id_Exist and neither list
                // changes.
                if (!AccountNotes.Any(c => c.Id == newNote.Id))
                {
                    // The new note is appended to both lists, so it appears at the end of the
                    // table and is also in the shared data.
                    AccountNotes.Add(newNote);
                    DataService.AccountNoteViewModelData.Add(newNote);
                    _snakBar.Add(_localizer["Item_Added"], Severity.Success);
                }
                else
                {
                    _snakBar.Add(_localizer["Id_Exist"], Severity.Error);
                }
            }
        }
    }
}
