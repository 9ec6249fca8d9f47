/*
 * A routed page that shows account activities in a paged MudTable, built by hand with
 * RenderTreeBuilder calls rather than markup. OnInitializedAsync reads the activity and account
 * lists from DataService, then clears the loading flag so the table leaves its loading state. Each
 * rendered row calls FetchAccountName, which searches Accounts for the row's AccountId, so
 * Accounts must be set before rows render. AddHeaderCell and AddCell wrap each cell in its own
 * region, so inner sequence numbers never clash with the caller's.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Pages
{
    [Route("/Activity")]
    public class Activities : ComponentBase
    {
        /// <summary>
        /// Format for the From and To cells; hh is a 12-hour clock, so an hour of 14 renders as 02,
        /// with tt adding the PM designator in an English culture.
        /// </summary>
        private const string DateFormat = "dd MMMM yyyy hh:mm tt";

        [Inject]
        private IDialogService _dialog { get; set; } = default!;

        [Inject]
        private ISnackbar _snakBar { get; set; } = default!;

        [Inject]
        private IClientPreferenceService _clientPreferenceService { get; set; } = default!;

        [Inject]
        private NavigationManager _navigator { get; set; } = default!;

        [Inject]
        private Blazored.LocalStorage.ILocalStorageService _localStorage { get; set; } = default!;

        [Inject]
        private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        /// <summary>
        /// Bound to the table's Items; stays null until OnInitializedAsync assigns it.
        /// </summary>
        public IList<BlazorCRM.Model.AccountActivityViewModel> AccountActivies { get; set; }
        /// <summary>
        /// Searched once per rendered row to turn an activity's AccountId into a display name.
        /// </summary>
        public IList<BlazorCRM.Model.AccountViewModel> Accounts { get; set; }

        /// <summary>
        /// Starts true so the first render shows the table as loading; the finally block in
        /// OnInitializedAsync sets it to false.
        /// </summary>
        public bool loadingAccount = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<AccountActivityViewModel>>(0);
            builder.AddAttribute(1, "Loading", loadingAccount);
            builder.AddAttribute(2, "Items", AccountActivies);
            builder.AddAttribute(3, "Hover", true);
            // Six col entries, one per column in header and row order; the Account name, From and
            // To columns are fixed at 150px and the rest share the remaining width.
            builder.AddAttribute(4, "ColGroup", (RenderFragment)(colGroup =>
                colGroup.AddMarkupContent(0, "<col>\r\n        <col style=\"width: 150px;\">\r\n        <col>\r\n        <col>\r\n        <col style=\"width: 150px;\">\r\n        <col style=\"width: 150px;\">")));
            // The localized title comes first, and MudSpacer pushes anything placed after it to
            // the far edge of the toolbar.
            builder.AddAttribute(5, "ToolBarContent", (RenderFragment)(toolBar =>
            {
                toolBar.OpenComponent<MudText>(0);
                toolBar.AddAttribute(1, "Typo", Typo.h6);
                toolBar.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, _localizer["Activities"].Value)));
                toolBar.CloseComponent();
                toolBar.OpenComponent<MudSpacer>(3);
                toolBar.CloseComponent();
            }));
            // Sequences 0–3 and 6 are taken by AddHeaderCell regions and 4–5 by the inline From
            // cell, so no two siblings share a number.
            builder.AddAttribute(6, "HeaderContent", (RenderFragment)(header =>
            {
                AddHeaderCell(header, 0, "Title", "pl-5");
                AddHeaderCell(header, 1, "Account_Name");
                AddHeaderCell(header, 2, "Description");
                AddHeaderCell(header, 3, "Type");
                // Only the From column gets a sort label; it sorts rows by the From value.
                header.OpenComponent<MudTh>(4);
                header.AddAttribute(5, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudTableSortLabel<AccountActivityViewModel>>(0);
                    cell.AddAttribute(1, "SortBy", new Func<AccountActivityViewModel, object>(x => x.From));
                    cell.AddAttribute(2, "ChildContent", (RenderFragment)(label => label.AddContent(0, _localizer["From"].Value)));
                    cell.CloseComponent();
                }));
                header.CloseComponent();
                AddHeaderCell(header, 6, "To");
            }));
            // Rendered by the table in place of rows when Items holds no activities.
            builder.AddAttribute(7, "NoRecordsContent", (RenderFragment)(noRecords =>
            {
                noRecords.OpenComponent<MudText>(0);
                noRecords.AddAttribute(1, "Typo", Typo.h5);
                noRecords.AddAttribute(2, "Class", "mud-text-secondary mt-16 mb-16");
                noRecords.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, _localizer["No_Activities"].Value)));
                noRecords.CloseComponent();
            }));
            // The cells must stay in the same order as the header cells and the ColGroup columns,
            // or the titles and widths line up with the wrong data.
            builder.AddAttribute(8, "RowTemplate", (RenderFragment<AccountActivityViewModel>)(context => row =>
            {
                AddCell(row, 0, context.Title, "pl-5");
                // Runs a linear search over Accounts on every render of the row; a null name from
                // FetchAccountName leaves the cell empty.
                AddCell(row, 1, FetchAccountName(context.AccountId));
                AddCell(row, 2, context.Description);
                AddCell(row, 3, context.Type);
                AddCell(row, 4, context.From.ToString(DateFormat));
                AddCell(row, 5, context.To.ToString(DateFormat));
            }));
            builder.AddAttribute(9, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(0);
                pager.AddAttribute(1, "RowsPerPageString", _localizer["Rows_Per_Page"].Value);
                pager.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one MudTh holding the localized text for key. The region gives the helper a
        /// private sequence space starting at 0. The Class attribute is written only when cssClass
        /// is given; otherwise sequence 1 is simply skipped.
        /// </summary>
        private void AddHeaderCell(RenderTreeBuilder builder, int sequence, string key, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTh>(0);
            if (cssClass != null)
            {
                builder.AddAttribute(1, "Class", cssClass);
            }
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, _localizer[key].Value)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same shape as AddHeaderCell but emits a MudTd. The content object is captured by the
        /// child fragment and written with AddContent, so null produces an empty cell.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, int sequence, object? content, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTd>(0);
            if (cssClass != null)
            {
                builder.AddAttribute(1, "Class", cssClass);
            }
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, content)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Nothing here is awaited; it only assigns whatever the two DataService properties return.
        /// If reading them throws, the message goes to the console and both lists keep their
        /// previous values.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                AccountActivies = BlazorCRM.Data.DataService.AccountsActivityViewModelData;
                Accounts = BlazorCRM.Data.DataService.AccountsViewModelData;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally { loadingAccount = false; }
        }

        private string FetchAccountName(int accountId)
        {


            // When several accounts share an AccountNumber, the first one in list order wins; when
            // none match, FirstOrDefault returns null and the null-conditional yields a null name.
            var account = Accounts.Where(x => x.AccountNumber == accountId).FirstOrDefault();
            return account?.AccountName;
        }
    }
}
