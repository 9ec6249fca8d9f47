/*
 * Renders, in code rather than markup, a MudBlazor table of the contacts linked to one account,
 * with actions to add and remove those links. On initialization the component finds this account's
 * entry of linked contact emails in DataService.AccountsContactViewModelData, creating and
 * registering one if none exists. FetchData then filters DataService.ContactViewModelData by those
 * emails into Contacts, which the table binds as its items. The add dialog and the delete
 * confirmation both change the same entry's ContactsEmail and then call FetchData again, so the
 * table shows the change. loadingAccount drives the table's loading indicator and is cleared once
 * initialization finishes.
 */
using Blazored.LocalStorage;
using BlazorCRM.Data;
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
    public class AccountDetailsContactTable : ComponentBase
    {

        [Inject] IDialogService _dialog { get; set; }
        [Inject] ISnackbar _snakBar { get; set; }
        [Inject] IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] NavigationManager _navigator { get; set; }
        [Inject] ILocalStorageService _localStorage { get; set; }
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; }
        /// <summary>
        /// Used only by the add-contact dialog: small maximum width stretched to full width, a
        /// visible close button, and a backdrop click that does not close the dialog.
        /// </summary>
        private DialogOptions _dialogOption = new DialogOptions() { MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false, CloseButton = true };
        [Parameter] public int AccountId { get; set; }
        /// <summary>
        /// The account's entry from AccountsContactViewModelData, found or created in
        /// OnInitializedAsync. Because it is compared with null it is a reference type, so changes
        /// to its ContactsEmail land directly on the stored entry.
        /// </summary>
        private AccountContactViewModel AccountContacts {get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diffing can match frames between
        /// renders. Each new frame needs its own number, kept increasing in source order, even
        /// inside the nested RenderFragment lambdas.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<ContactViewModel>>(0);
            builder.AddAttribute(1, "Loading", loadingAccount);
            // Contacts is filled by FetchData; the table re-reads it on each render after the list
            // is replaced.
            builder.AddAttribute(2, "Items", Contacts);
            builder.AddAttribute(3, "Hover", true);
            builder.AddAttribute(4, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudText>(5);
                toolbar.AddAttribute(6, "Typo", Typo.h6);
                toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, _localizer["Contacts"].Value)));
                toolbar.CloseComponent();
                toolbar.OpenComponent<MudButton>(9);
                toolbar.AddAttribute(10, "Class", "ml-2");
                toolbar.AddAttribute(11, "Color", Color.Success);
                toolbar.AddAttribute(12, "StartIcon", Icons.Material.Filled.AddCircleOutline);
                // Creating the callback with this as receiver makes the component re-render after
                // the handler completes, so the refreshed Contacts appear.
                toolbar.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddContactViewModelDialog));
                toolbar.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, _localizer["Add_Contacts"].Value)));
                toolbar.CloseComponent();
                toolbar.OpenComponent<MudSpacer>(16);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(17, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(18);
                header.AddAttribute(19, "Class", "pl-5");
                header.AddAttribute(20, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudTableSortLabel<ContactViewModel>>(21);
                    // Sorting uses FirstName only, although the Name column shows first and last
                    // name.
                    cell.AddAttribute(22, "SortBy", new Func<ContactViewModel, object>(x => x.FirstName));
                    cell.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, _localizer["Name"].Value)));
                    cell.CloseComponent();
                }));
                header.CloseComponent();
                header.OpenComponent<MudTh>(25);
                header.AddAttribute(26, "ChildContent", (RenderFragment)(cell => cell.AddContent(27, _localizer["Email"].Value)));
                header.CloseComponent();
                header.OpenComponent<MudTh>(28);
                header.AddAttribute(29, "ChildContent", (RenderFragment)(cell => cell.AddContent(30, _localizer["Country"].Value)));
                header.CloseComponent();
                header.OpenComponent<MudTh>(31);
                header.AddAttribute(32, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudItem>(33);
                    cell.AddAttribute(34, "Class", "d-flex justify-end align-center");
                    cell.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddContent(36, _localizer["Action"].Value)));
                    cell.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.AddAttribute(37, "NoRecordsContent", (RenderFragment)(empty =>
            {
                empty.OpenComponent<MudText>(38);
                empty.AddAttribute(39, "Typo", Typo.h5);
                empty.AddAttribute(40, "Class", "mud-text-secondary mt-16 mb-16");
                empty.AddAttribute(41, "ChildContent", (RenderFragment)(text => text.AddContent(42, _localizer["No_Contacts"].Value)));
                empty.CloseComponent();
            }));
            // Runs once per contact on the current page; context is that row's ContactViewModel.
            builder.AddAttribute(43, "RowTemplate", (RenderFragment<ContactViewModel>)(context => row =>
            {
                row.OpenComponent<MudTd>(44);
                row.AddAttribute(45, "Class", "pl-5");
                row.AddAttribute(46, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.AddContent(47, context.FirstName);
                    cell.AddContent(48, " ");
                    cell.AddContent(49, context.LastName);
                }));
                row.CloseComponent();
                row.OpenComponent<MudTd>(50);
                row.AddAttribute(51, "ChildContent", (RenderFragment)(cell => cell.AddContent(52, context.Email)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(53);
                row.AddAttribute(54, "ChildContent", (RenderFragment)(cell => cell.AddContent(55, context.Country)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(56);
                row.AddAttribute(57, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudItem>(58);
                    cell.AddAttribute(59, "Class", "d-flex justify-end align-center mx-1");
                    cell.AddAttribute(60, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudIconButton>(61);
                        item.AddAttribute(62, "Size", Size.Small);
                        item.AddAttribute(63, "Icon", Icons.Material.Filled.Delete);
                        // Contacts are identified by email. The lambda captures this row's
                        // context, so each delete button removes its own row's email.
                        item.AddAttribute(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteContact(context.Email)));
                        item.CloseComponent();
                    }));
                    cell.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.AddAttribute(65, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(66);
                pager.AddAttribute(67, "RowsPerPageString", _localizer["Rows_Per_Page"].Value);
                pager.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// There is no await, so this completes synchronously before the first render. For example,
        /// if AccountId is 5 and no entry has AccountId 5, a new entry with AccountId 5 is added to
        /// the shared list, and later instances for account 5 find it instead of creating another.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                AccountContacts = DataService.AccountsContactViewModelData.Where(x =>x.AccountId == AccountId).FirstOrDefault();
                if (AccountContacts == null)
                {
                    AccountContacts = new() { AccountId = AccountId };
                    DataService.AccountsContactViewModelData.Add(AccountContacts);
                }
                FetchData();
            }
            catch (Exception ex)
            {
                // Failures are written to the console and shown to the user as a localized error
                // snackbar rather than thrown.
                Console.WriteLine(ex.Message);
                _snakBar.Add(_localizer["Global_Error"], Severity.Error);
            }
            finally
            {
                // Cleared in finally so the table stops showing its loading state even when
                // initialization fails.
                loadingAccount = false;
            }
        }
        public List<ContactViewModel> Contacts { get; set; }
        private void FetchData()
        {
            // Rebuilds the list rather than editing it. The order follows ContactViewModelData,
            // not the email list, and an email listed twice still yields one row. For example,
            // with emails [a, b] and data [a, c, b], the result is [a, b].
            Contacts = DataService.ContactViewModelData.Where(x => AccountContacts.ContactsEmail.Contains(x.Email)).ToList();
        }
        /// <summary>
        /// Asks for confirmation first; a cancelled dialog leaves everything unchanged.
        /// </summary>
        private async Task DeleteContact(string email)
        {
            var result = await _dialog.Show<DeleteConfirmationDialog>(@_localizer["Delete"]).Result;
            if (!result.Canceled)
            {

                // An email that is no longer linked, for example one already removed, shows the
                // global error instead of a success message.
                if (AccountContacts.ContactsEmail.Contains(email))
                {
                    AccountContacts.ContactsEmail.Remove(email);
                    _snakBar.Add(@_localizer["Item_Deleted"], Severity.Success);
                    FetchData();
                }
                else
                {
                    _snakBar.Add(@_localizer["Global_Error"], Severity.Error);
                }
            }
        }
        /// <summary>
        /// The entry is passed under the parameter name "AccountContacts", so the dialog component
        /// must declare a parameter with that name. On confirm, the dialog's result data is read as
        /// the list of emails to link.
        /// </summary>
        private async Task OpenAddContactViewModelDialog()
        {
            DialogParameters param = new DialogParameters();
            param["AccountContacts"] = AccountContacts;
            var result = await _dialog.Show<AccountContactFormDialog>(@_localizer["Add_Contacts"], param, _dialogOption).Result;
            if (!result.Canceled)
            {
                // The as cast yields null when the dialog returns anything other than a
                // List<string>.
                List<string> emails = result.Data as List<string>;
                if (AccountContacts != null)
                {
                    // Appends the emails without checking for duplicates. FetchData still shows
                    // each matching contact only once.
                    AccountContacts.ContactsEmail.AddRange(emails);
                    _snakBar.Add(@_localizer["Item_Added"], Severity.Success);
                    FetchData();
                }
                else
                {
                    _snakBar.Add(@_localizer["No_Accounts"], Severity.Error);
                }
            }
        }
        /// <summary>
        /// Public field bound to the table's Loading attribute. It starts true, so the table shows
        /// its loading state until OnInitializedAsync clears it.
        /// </summary>
        public bool loadingAccount = true;
    }
}
