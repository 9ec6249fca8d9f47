/*
 * Shows the contacts at /Contact as a MudBlazor table written directly in BuildRenderTree, with a
 * toolbar add button, a sortable name header, edit and delete icons on each row, and a pager.
 * OnInitializedAsync takes the list from DataService.ContactViewModelData, and every later add,
 * replace and remove acts on that list object. The add and edit handlers open ContactFormDialog
 * and read a ContactViewModel back from the dialog result. Email works as the contact's key: rows
 * are found by it, duplicates are rejected by it, and account links are rewritten when it changes.
 * After the first render, the table's page size is set to the first pager option.
 */
using BlazorCRM.Data;
using BlazorCRM.Helper;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using BlazorCRM.Shared.Components;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Pages.Contact
{
    [Route("/Contact")]
    public class Contact : ComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; }
        [Inject] private ISnackbar _snakBar { get; set; }
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] private NavigationManager _navigator { get; set; }
        [Inject] private ILocalStorageService _localStorage { get; set; }
        [Inject] IStringLocalizer<Resource> _localizer { get; set; }

        /// <summary>
        /// Starts as an empty list so the table has items before initialization, then is replaced
        /// by the data service list. Handlers find entries by exact Email match and take the first
        /// one.
        /// </summary>
        public IList<ContactViewModel> contacts = new List<ContactViewModel>();

        private MudTable<ContactViewModel> table;
        /// <summary>
        /// The first entry, 5, is applied after the first render. The int.MaxValue entry lets one
        /// page hold every row.
        /// </summary>
        private int[] _pageSizeOptions = { 5, 10, 25, 50, int.MaxValue };

        /// <summary>
        /// Starts true so the table shows its loading state. OnInitializedAsync clears it in a
        /// finally block, so it is cleared even when reading the data throws.
        /// </summary>
        public bool loadingContacts = true;

        /// <summary>
        /// Used by the add and edit dialogs but not by the delete confirmation. BackdropClick =
        /// false means a click outside the dialog does not close it, so only the close button or
        /// the dialog's own actions end it.
        /// </summary>
        private DialogOptions _dialogOption = new DialogOptions()
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true,
            BackdropClick = false,
            CloseButton = true
        };

        /// <summary>
        /// The integer sequence numbers are what Blazor's diffing uses to match frames between
        /// renders. They must stay constant for each call site and increase within each builder.
        /// Gaps are allowed, but renumbering or reusing them changes how updates are matched.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<ContactViewModel>>(0);
            builder.AddAttribute(1, "Loading", loadingContacts);
            builder.AddAttribute(2, "Items", contacts);
            builder.AddAttribute(3, "Hover", true);
            builder.AddAttribute(4, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudText>(5);
                toolbar.AddAttribute(6, "Typo", Typo.h6);
                toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, _localizer["Contacts"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudButton>(10);
                toolbar.AddAttribute(11, "Class", "ml-2");
                toolbar.AddAttribute(12, "Color", Color.Success);
                toolbar.AddAttribute(13, "StartIcon", Icons.Material.Filled.AddCircleOutline);
                // Passing this as the receiver makes the component re-render after the handler's
                // task completes, which is how an added contact appears without an explicit
                // StateHasChanged.
                toolbar.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddContactViewModelDialog));
                toolbar.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, _localizer["Add_Contact"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudSpacer>(18);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(19, "ColGroup", (RenderFragment)(colGroup =>
                colGroup.AddMarkupContent(20, "<col>\r\n        <col>\r\n        <col>\r\n        <col>\r\n        <col>\r\n        <col>")));
            builder.AddAttribute(21, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(22);
                header.AddAttribute(23, "ChildContent", (RenderFragment)(th =>
                {
                    th.OpenComponent<MudTableSortLabel<ContactViewModel>>(24);
                    // Sorting uses FirstName only, even though the cell below shows first and last
                    // name together.
                    th.AddAttribute(25, "SortBy", new Func<ContactViewModel, object>(x => x.FirstName));
                    th.AddAttribute(26, "ChildContent", (RenderFragment)(label => label.AddContent(27, _localizer["Name"].Value)));
                    th.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudTh>(29);
                header.AddAttribute(30, "ChildContent", (RenderFragment)(th => th.AddContent(31, _localizer["Email"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(33);
                header.AddAttribute(34, "ChildContent", (RenderFragment)(th => th.AddContent(35, _localizer["Phone"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(37);
                header.AddAttribute(38, "ChildContent", (RenderFragment)(th => th.AddContent(39, _localizer["City"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(41);
                header.AddAttribute(42, "ChildContent", (RenderFragment)(th => th.AddContent(43, _localizer["State"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(45);
                header.AddAttribute(46, "ChildContent", (RenderFragment)(th => th.AddContent(47, _localizer["Country"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(49);
                header.AddAttribute(50, "ChildContent", (RenderFragment)(th =>
                {
                    th.OpenComponent<MudItem>(51);
                    th.AddAttribute(52, "Class", "d-flex justify-end align-center px-2");
                    th.AddAttribute(53, "ChildContent", (RenderFragment)(item => item.AddContent(54, _localizer["Action"].Value)));
                    th.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.AddAttribute(55, "NoRecordsContent", (RenderFragment)(noRecords =>
            {
                noRecords.OpenComponent<MudText>(56);
                noRecords.AddAttribute(57, "Typo", Typo.h5);
                noRecords.AddAttribute(58, "Class", "mud-text-secondary mt-16 mb-16");
                noRecords.AddAttribute(59, "ChildContent", (RenderFragment)(text => text.AddContent(60, _localizer["No_Contacts"].Value)));
                noRecords.CloseComponent();
            }));
            // Called once per item with that item as context. Each call emits the seven cells in
            // the same order as the header columns.
            builder.AddAttribute(61, "RowTemplate", (RenderFragment<ContactViewModel>)(context => row =>
            {
                row.OpenComponent<MudTd>(62);
                row.AddAttribute(63, "ChildContent", (RenderFragment)(td =>
                {
                    td.AddContent(64, context.FirstName);
                    td.AddContent(65, " ");
                    td.AddContent(66, context.LastName);
                }));
                row.CloseComponent();

                row.OpenComponent<MudTd>(68);
                row.AddAttribute(69, "ChildContent", (RenderFragment)(td => td.AddContent(70, context.Email)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(72);
                row.AddAttribute(73, "ChildContent", (RenderFragment)(td =>
                {
                    // The phone cell joins the country code and number with a space, for example
                    // "+1" and "5550100" show as "+1 5550100".
                    td.AddContent(74, context.CountryCode);
                    td.AddContent(75, " ");
                    td.AddContent(76, context.PhoneNumber);
                }));
                row.CloseComponent();

                row.OpenComponent<MudTd>(78);
                row.AddAttribute(79, "ChildContent", (RenderFragment)(td => td.AddContent(80, context.City)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(82);
                row.AddAttribute(83, "ChildContent", (RenderFragment)(td => td.AddContent(84, context.State)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(86);
                row.AddAttribute(87, "ChildContent", (RenderFragment)(td => td.AddContent(88, context.Country)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(90);
                row.AddAttribute(91, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<MudItem>(92);
                    td.AddAttribute(93, "Class", "d-flex justify-end align-center");
                    td.AddAttribute(94, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudIconButton>(95);
                        item.AddAttribute(96, "Size", Size.Small);
                        item.AddAttribute(97, "Icon", Icons.Material.Filled.Edit);
                        // Each closure captures the row's Email rather than the object, so the
                        // edit and delete handlers look the contact up again by that email when
                        // clicked.
                        item.AddAttribute(98, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditContact(context.Email)));
                        item.CloseComponent();

                        item.OpenComponent<MudIconButton>(100);
                        item.AddAttribute(101, "Size", Size.Small);
                        item.AddAttribute(102, "Icon", Icons.Material.Filled.Delete);
                        item.AddAttribute(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteContact(context.Email)));
                        item.CloseComponent();
                    }));
                    td.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.AddAttribute(104, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(105);
                pager.AddAttribute(106, "PageSizeOptions", _pageSizeOptions);
                pager.CloseComponent();
            }));
            // The reference is assigned during rendering, so table is null until the first render
            // has happened. OnAfterRenderAsync depends on this order.
            builder.AddComponentReferenceCapture(107, value => table = (MudTable<ContactViewModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Contains no await, so it finishes synchronously. If the read throws, only the message is
        /// written to the console and contacts stays the empty list.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                contacts = DataService.ContactViewModelData;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                loadingContacts = false;
            }
        }

        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs only on the first render, so a page size the user picks later is not reset to 5
            // by further renders.
            if (firstRender)
                table.SetRowsPerPage(_pageSizeOptions[0]);
            return base.OnAfterRenderAsync(firstRender);
        }

        private async Task OpenAddContactViewModelDialog()
        {
            // Opens the form without parameters, so the dialog starts with no model supplied here.
            var result = await _dialog.Show<ContactFormDialog>(_localizer["New_Contact"], _dialogOption).Result;
            if (!result.Canceled)
            {
                var contact = result.Data as ContactViewModel;

                if (!contacts.Any(c => c.Email == contact.Email))
                {

                    contacts.Add(contact);
                    _snakBar.Add(_localizer["Item_Added"], Severity.Success);
                }
                else
                {
                    _snakBar.Add(_localizer["Email_Exist"], Severity.Error);
                }
            }

        }

        private async Task EditContact(string Email)
        {

            var model = contacts.Where(x => x.Email == Email).FirstOrDefault();

            //clone current value
            var modelClone = CloneInstance.Clone(model);
            // The position is taken before the dialog opens so that a confirmed edit replaces the
            // row in place and keeps its place in the table.
            var index = contacts.IndexOf(model);

            //open dialog with value
            var parameters = new DialogParameters { ["Model"] = modelClone };
            // The dialog is given the clone, not the listed object, so the row in the table
            // changes only through the replacement below.
            var result = await _dialog.Show<ContactFormDialog>(_localizer["Edit"], parameters, _dialogOption).Result;

            if (!result.Canceled)
            {
                var contact = result.Data as ContactViewModel;
                // Accepts the edit if the email is unchanged, or if the new email belongs to no
                // contact. For example, changing "a@x" to "b@x" while "b@x" exists gives
                // Email_Exist, while changing it to "c@x" is accepted.
                if (contact.Email == Email || !contacts.Any(p => p.Email == contact.Email))
                {
                    contacts[index] = contact;
                    // Renaming an email carries the change into every account link. Each link's
                    // ContactsEmail list is rebuilt with the old address swapped for the new one
                    // and all other entries kept in order.
                    foreach (var link in DataService.AccountsContactViewModelData)
                        link.ContactsEmail = link.ContactsEmail.Select(e => e == Email ? contact.Email : e).ToList();
                    _snakBar.Add(_localizer["Item_Updated"], Severity.Success);
                }
                else
                {
                    _snakBar.Add(_localizer["Email_Exist"], Severity.Error);
                }

            }
        }

        private async Task DeleteContact(string Email)
        {
            var parameters = new DialogParameters();
            // This first lookup only supplies the first name for the confirmation text.
            var model = contacts.Where(x => x.Email == Email).FirstOrDefault();
            parameters.Add("ContentText", $"{_localizer["Delete"]} {model.FirstName}");
            var result = await _dialog.Show<DeleteConfirmationDialog>(_localizer["Delete"], parameters).Result;
            if (!result.Canceled)
            {

                // The contact is looked up again after the dialog closes. If none matches,
                // Global_Error is shown instead of removing anything.
                var item = contacts.Where(x => x.Email == Email).FirstOrDefault();
                if (item != null)
                {
                    // Removes the object found before the dialog. Since both lookups use the same
                    // email on the same list, this is the same entry that item found.
                    contacts.Remove(model);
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
