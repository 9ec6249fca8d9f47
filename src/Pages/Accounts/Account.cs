/*
 * Blazor page at /Account that lists accounts in a MudBlazor table and lets the user add, view,
 * edit and delete them. The table is built by hand in BuildRenderTree and reads the accounts list
 * and the loadingAccounts flag. OnInitializedAsync fills the list once from
 * DataService.AccountsViewModelData. The row buttons and the toolbar button call the dialog
 * handlers below, which change the in-memory list and report the outcome through the snackbar.
 * Edit and delete find their row by PrimaryContact, while the details button navigates by
 * AccountNumber.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using BlazorCRM.Data;
using BlazorCRM.Helper;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BlazorCRM.Pages.Accounts
{
    [Route("/Account")]
    public class Account : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IDialogService _dialog { get; set; }
        [Inject]
        private ISnackbar _snakBar { get; set; }
        [Inject]
        private IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] 
        NavigationManager _navigator { get; set; }
        [Inject]
        private Blazored.LocalStorage.ILocalStorageService _localStorage { get; set; }

        [Inject]
        private IStringLocalizer<BlazorCRM.Resources.Resource> _localizer { get; set; }
        /// <summary>
        /// Bound to the table's Loading attribute, so the table shows its loading state until the
        /// finally block in OnInitializedAsync sets this to false.
        /// </summary>
        public bool loadingAccounts = true;

        /// <summary>
        /// Starts as an empty list so the first render has Items to show; OnInitializedAsync
        /// replaces it, and the add, edit and delete handlers change it in place.
        /// </summary>
        public IList<AccountViewModel> accounts = new List<AccountViewModel>();

        /// <summary>
        /// Shared by the add and edit dialogs. With BackdropClick false, a click outside does not
        /// close the dialog, so the user must use the close button or the dialog's own actions. The
        /// delete confirmation is opened without these options.
        /// </summary>
        DialogOptions _dialogOption = new DialogOptions()
        {
            MaxWidth = MaxWidth.Small,
            FullWidth = true,
            BackdropClick = false,
            CloseButton = true
        };

        /// <summary>
        /// The sequence numbers are fixed literals so Blazor's diffing can match frames across
        /// renders. Each number must stay tied to its source position and must not be computed at
        /// runtime. Gaps between numbers are allowed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<AccountViewModel>>(0);
            builder.AddAttribute(1, "Loading", loadingAccounts);
            builder.AddAttribute(2, "Items", accounts);
            builder.AddAttribute(3, "Hover", true);
            // The toolbar holds a localized title, the add button that opens the new-account
            // dialog, and a spacer.
            builder.AddAttribute(4, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudText>(5);
                toolbar.AddAttribute(6, "Typo", Typo.h6);
                toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, _localizer["Accounts"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudButton>(10);
                toolbar.AddAttribute(11, "Class", "ml-2");
                toolbar.AddAttribute(12, "Color", Color.Success);
                toolbar.AddAttribute(13, "StartIcon", Icons.Material.Filled.AddCircleOutline);
                toolbar.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddAccountViewModelDialog));
                toolbar.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, _localizer["Add_Account"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudSpacer>(18);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(19, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(20);
                header.AddAttribute(21, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudTableSortLabel<AccountViewModel>>(22);
                    // Only the Account Name column is sortable; the table uses this selector as
                    // the sort key.
                    cell.AddAttribute(23, "SortBy", new System.Func<AccountViewModel, object>(x => x.AccountName));
                    cell.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, _localizer["Account_Name"].Value)));
                    cell.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudTh>(27);
                header.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, _localizer["Account_Number"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(31);
                header.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, _localizer["Primary_Contact"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(35);
                header.AddAttribute(36, "ChildContent", (RenderFragment)(text => text.AddContent(37, _localizer["Primary_Phone"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(39);
                header.AddAttribute(40, "ChildContent", (RenderFragment)(text => text.AddContent(41, _localizer["Country"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(43);
                header.AddAttribute(44, "ChildContent", (RenderFragment)(text => text.AddContent(45, _localizer["State"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(47);
                header.AddAttribute(48, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudItem>(49);
                    cell.AddAttribute(50, "Class", "d-flex justify-end align-center px-8");
                    cell.AddAttribute(51, "ChildContent", (RenderFragment)(text => text.AddContent(52, _localizer["Action"].Value)));
                    cell.CloseComponent();
                }));
                header.CloseComponent();
            }));
            // The table shows this message when Items is empty, for example when loading threw and
            // the list stayed empty.
            builder.AddAttribute(53, "NoRecordsContent", (RenderFragment)(empty =>
            {
                empty.OpenComponent<MudText>(54);
                empty.AddAttribute(55, "Typo", Typo.h5);
                empty.AddAttribute(56, "Class", "mud-text-secondary mt-16 mb-16");
                empty.AddAttribute(57, "ChildContent", (RenderFragment)(text => text.AddContent(58, _localizer["No_Accounts"].Value)));
                empty.CloseComponent();
            }));
            // Context is the row's AccountViewModel, and every cell and action lambda below
            // captures it, so each button acts on its own row.
            builder.AddAttribute(59, "RowTemplate", (RenderFragment<AccountViewModel>)(context => row =>
            {
                row.OpenComponent<MudTd>(60);
                row.AddAttribute(61, "ChildContent", (RenderFragment)(text => text.AddContent(62, context.AccountName)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(64);
                row.AddAttribute(65, "ChildContent", (RenderFragment)(text => text.AddContent(66, context.AccountNumber)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(68);
                row.AddAttribute(69, "ChildContent", (RenderFragment)(text => text.AddContent(70, context.PrimaryContact)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(72);
                row.AddAttribute(73, "ChildContent", (RenderFragment)(text => text.AddContent(74, context.PrimaryPhone)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(76);
                row.AddAttribute(77, "ChildContent", (RenderFragment)(text => text.AddContent(78, context.Country)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(80);
                row.AddAttribute(81, "ChildContent", (RenderFragment)(text => text.AddContent(82, context.State)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(84);
                row.AddAttribute(85, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudItem>(86);
                    cell.AddAttribute(87, "Class", "d-flex justify-end align-center");
                    cell.AddAttribute(88, "ChildContent", (RenderFragment)(actions =>
                    {
                        actions.OpenComponent<MudIconButton>(89);
                        actions.AddAttribute(90, "Size", Size.Small);
                        actions.AddAttribute(91, "Icon", Icons.Material.Filled.Visibility);
                        // AccountNumber is nullable here; a null becomes -1, so such a row
                        // navigates to AccountDetail/-1.
                        actions.AddAttribute(92, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AccountDetails(context.AccountNumber ?? -1)));
                        actions.CloseComponent();

                        actions.OpenComponent<MudIconButton>(94);
                        actions.AddAttribute(95, "Size", Size.Small);
                        actions.AddAttribute(96, "Icon", Icons.Material.Filled.Edit);
                        // Edit and delete pass PrimaryContact rather than the row object, and the
                        // handlers take the first row whose contact matches. The add handler
                        // refuses a new account whose PrimaryContact is already in the list.
                        actions.AddAttribute(97, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditAccount(context.PrimaryContact)));
                        actions.CloseComponent();

                        actions.OpenComponent<MudIconButton>(99);
                        actions.AddAttribute(100, "Size", Size.Small);
                        actions.AddAttribute(101, "Icon", Icons.Material.Filled.Delete);
                        actions.AddAttribute(102, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteAccount(context.PrimaryContact)));
                        actions.CloseComponent();
                    }));
                    cell.CloseComponent();
                }));
                row.CloseComponent();
            }));
            // Adds the table's pager with a localized rows-per-page label.
            builder.AddAttribute(103, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(104);
                pager.AddAttribute(105, "RowsPerPageString", _localizer["Rows_Per_Page"].Value);
                pager.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Contains no await, so it completes synchronously. If reading the data throws, the
        /// message goes to the console and accounts keeps its empty list. The finally block clears
        /// loadingAccounts in both cases, so the table always leaves its loading state.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                accounts = DataService.AccountsViewModelData;

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally 
            { 
                loadingAccounts = false; 
            }
        }

        /// <summary>
        /// Opens the form dialog with no parameters and waits for it to close. A cancel changes
        /// nothing. On confirm, the returned account is added only if no row already has the same
        /// PrimaryContact; otherwise the Email_Exist message is shown and the list is left as it
        /// was.
        /// </summary>
        async Task OpenAddAccountViewModelDialog()
        {
            var result = await _dialog.Show<AccountFormDialog>(_localizer["New_Account"], _dialogOption).Result;

            if (!result.Canceled)
            {
                AccountViewModel account = result.Data as AccountViewModel;
                if (!accounts.Any(c => c.PrimaryContact == account.PrimaryContact))
                {
                    accounts.Add(account);
                    _snakBar.Add(_localizer["Item_Added"], Severity.Success);
                }
                else
                {
                    _snakBar.Add(_localizer["Email_Exist"], Severity.Error);
                }


            }
        }
        /// <summary>
        /// A relative path, which NavigationManager resolves against the app's base URI.
        /// </summary>
        void AccountDetails(int accountNumber)
        {
            NavigationManager.NavigateTo($"AccountDetail/{accountNumber}");
        }
        /// <summary>
        /// Edits a copy of the row and writes it back only when the user confirms and the
        /// PrimaryContact is unchanged.
        /// </summary>
        async Task EditAccount(string PrimaryContact)
        {
            

            AccountViewModel model = accounts.Where(x => x.PrimaryContact == PrimaryContact).FirstOrDefault();

            // The dialog receives this clone under the "Account" parameter, so edits made and then
            // canceled never touch the row the table shows.
            var modelClone = CloneInstance.Clone(model);

            // The index is taken before the dialog opens. On confirm the edited object goes into
            // the same slot the original held, as long as the list has not been reordered while
            // the dialog was open.
            int index = accounts.IndexOf(model);

           

            DialogParameters parameters = new DialogParameters();
            parameters["Account"] = modelClone;

            var result = await _dialog.Show<AccountFormDialog>(_localizer["Edit"], parameters, _dialogOption).Result;

            if (!result.Canceled)
            {
                var account = result.Data as AccountViewModel;

                // Renaming the contact is rejected. For example, changing a row's contact from a@x
                // to b@x shows Invalid_Email and leaves the row unchanged, which keeps
                // PrimaryContact usable as the lookup key.
                if (account.PrimaryContact == PrimaryContact)
                {
                    accounts[index] = account;
                    _snakBar.Add(_localizer["Item_Updated"], Severity.Success);
                }
                else
                {
                    _snakBar.Add(_localizer["Invalid_Email"], Severity.Error);
                }
            }
        }
        /// <summary>
        /// Asks for confirmation with the text "Delete" followed by the account name, then removes
        /// the row on confirm.
        /// </summary>
        async Task DeleteAccount(string PrimaryContact)
        {
            DialogParameters parameters = new DialogParameters();
            var account = accounts.Where(x => x.PrimaryContact == PrimaryContact).FirstOrDefault();

            // The message uses account.AccountName, so the lookup above must find a row.
            parameters.Add("ContentText", $"{_localizer["Delete"]} {account.AccountName}");

            var result = await _dialog.Show<DeleteConfirmationDialog>(_localizer["Delete"], parameters).Result;

            if (!result.Canceled)
            {
                // Searches the list again after the dialog to check that a row with this contact
                // still exists; if none is found, Global_Error is shown instead.
                var item = accounts.Where(x => x.PrimaryContact == PrimaryContact).FirstOrDefault();

                if (item is not null)
                {
                    // Removes the object found before the dialog, not the item from the second
                    // lookup; with unique contacts, both refer to the same row.
                    accounts.Remove(account);
                    _snakBar.Add(_localizer["Item_Deleted"], Severity.Success);
                }
                else
                {
                    _snakBar.Add(_localizer["Global_Error"], Severity.Error);
                }

            }
        }
    }
}
