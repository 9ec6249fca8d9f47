/*
 * Shows one account's fields beside a set of tabbed tables for that account, building the markup
 * by hand through a render tree instead of Razor markup. On initialization the route's account
 * number is looked up in DataService.AccountsViewModelData. The matched view model is what
 * BuildRenderTree reads. Field rows come from RenderField and tabs from RenderTab, and each wraps
 * its output in its own region so its internal sequence numbers start again at zero. The tab
 * tables get the account number as an integer AccountId parameter rather than the looked-up view
 * model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BlazorCRM.Data;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
namespace BlazorCRM.Pages.Accounts
{
    /// <summary>
    /// The route segment is bound to AccountNumber as text, and it is parsed to an integer
    /// separately by the lookup and by each tab.
    /// </summary>
    [Route("/AccountDetail/{AccountNumber}")]
    public class AccountDetails : ComponentBase
    {
        [Parameter] public string AccountNumber { get; set; }
        [Inject] IDialogService _dialog { get; set; }
        [Inject] ISnackbar _snakBar { get; set; }
        [Inject] IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] NavigationManager _navigator { get; set; }
        [Inject] ILocalStorageService _localStorage { get; set; }
        [Inject] IStringLocalizer<Resource> _localizer { get; set; }

        /// <summary>
        /// Starts as an empty view model so the first render, and any render after a failed lookup,
        /// has a non-null object to read fields from.
        /// </summary>
        public AccountViewModel Account { get; set; } = new();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // int.Parse throws for a null or non-numeric segment such as "abc", which lands in
                // the catch below. A numeric segment with no matching account yields a fresh empty
                // view model through the null-coalescing fallback, so the page renders blank
                // fields rather than failing.
                Account = DataService.AccountsViewModelData.Where(x => x.AccountNumber == int.Parse(AccountNumber)).FirstOrDefault() ?? new AccountViewModel();
            }
            catch (Exception ex)
            {
                // After a failure Account keeps whatever it held before, which on first load is
                // the empty initial view model.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Sequence numbers are literals so the diff can match frames between renders. Each nested
        /// RenderFragment gets its own builder, which is why numbering restarts at 0 inside every
        /// lambda.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddAttribute(1, "Style", "min-height:80vh;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudGrid>(0);
                card.AddAttribute(1, "Class", "mt-3");
                card.AddAttribute(2, "ChildContent", (RenderFragment)(outerGrid =>
                {
                    outerGrid.OpenComponent<MudItem>(0);
                    outerGrid.AddAttribute(1, "xs", 12);
                    outerGrid.AddAttribute(2, "md", 6);
                    outerGrid.AddAttribute(3, "Class", "pt-8 pb-10");
                    outerGrid.AddAttribute(4, "ChildContent", (RenderFragment)(detailsItem =>
                    {
                        detailsItem.OpenComponent<MudGrid>(0);
                        detailsItem.AddAttribute(1, "ChildContent", (RenderFragment)(detailsGrid =>
                        {
                            detailsGrid.OpenComponent<MudItem>(0);
                            detailsGrid.AddAttribute(1, "xs", 12);
                            detailsGrid.AddAttribute(2, "ChildContent", (RenderFragment)(titleItem =>
                            {
                                titleItem.OpenComponent<MudText>(0);
                                titleItem.AddAttribute(1, "Typo", Typo.h5);
                                titleItem.AddAttribute(2, "Class", "ml-10 mb-1");
                                titleItem.AddAttribute(3, "ChildContent", (RenderFragment)(title =>
                                {
                                    title.AddContent(0, _localizer["Account_Details"]);
                                }));
                                titleItem.CloseComponent();
                            }));
                            detailsGrid.CloseComponent();

                            // Each field gets a distinct sequence from 10 upward, and the region
                            // opened inside RenderField keeps the helper's 0–4 numbering apart
                            // from these outer numbers. Left-column fields pass the ml-10 margin
                            // class, while right-column ones pass null.
                            RenderField(detailsGrid, 10, 6, "ml-10 ", "Account_Name", Account.AccountName);
                            RenderField(detailsGrid, 11, 6, null, "Account_Number", Account.AccountNumber);
                            RenderField(detailsGrid, 12, 6, "ml-10 ", "Country", Account.Country);
                            RenderField(detailsGrid, 13, 6, null, "State", Account.State);
                            RenderField(detailsGrid, 14, 6, "ml-10 ", "Website", Account.Website);
                            RenderField(detailsGrid, 15, 6, null, "Fax", Account.Fax);
                            RenderField(detailsGrid, 16, 6, "ml-10 ", "City", Account.City);
                            RenderField(detailsGrid, 17, 6, null, "Street", Account.Street);
                            RenderField(detailsGrid, 18, 6, "ml-10 ", "Primary_Phone", Account.PrimaryPhone);
                            RenderField(detailsGrid, 19, 6, null, "Zip", Account.Zip);
                            RenderField(detailsGrid, 20, 6, "ml-10", "Secondary_Phone", Account.SecondaryPhone);
                            // Contacts take the full width of 12 columns so each sits on its own
                            // row, while the earlier fields use 6 and pair up two per row.
                            RenderField(detailsGrid, 21, 12, "ml-10", "Primary_Contact", Account.PrimaryContact);
                            RenderField(detailsGrid, 22, 12, "ml-10", "Secondary_Contact", Account.SecondaryContact);
                        }));
                        detailsItem.CloseComponent();
                    }));
                    outerGrid.CloseComponent();

                    // Continues numbering at 5 after the first MudItem's 0–4 so the two sibling
                    // items in this fragment never share a sequence number.
                    outerGrid.OpenComponent<MudItem>(5);
                    outerGrid.AddAttribute(6, "xs", 12);
                    outerGrid.AddAttribute(7, "md", 6);
                    outerGrid.AddAttribute(8, "ChildContent", (RenderFragment)(tabsItem =>
                    {
                        tabsItem.OpenComponent<MudTabs>(0);
                        tabsItem.AddAttribute(1, "Rounded", true);
                        tabsItem.AddAttribute(2, "MinimumTabWidth", "90px");
                        tabsItem.AddAttribute(3, "ApplyEffectsToContainer", true);
                        tabsItem.AddAttribute(4, "PanelClass", "py-4");
                        tabsItem.AddAttribute(5, "ChildContent", (RenderFragment)(tabs =>
                        {
                            // The order of these calls is the display order of the tabs. Each
                            // TTable is a component type that must accept an AccountId parameter.
                            RenderTab<AccountDetailsNoteTable>(tabs, 10, "Notes");
                            RenderTab<AccountDetailsTaskTable>(tabs, 11, "Tasks");
                            RenderTab<AccountDetailsContactTable>(tabs, 12, "Contacts");
                            RenderTab<AccountDetailsActivityTable>(tabs, 13, "Activities");
                            RenderTab<AccountDetailsAttachmentTable>(tabs, 14, "Attachments");
                        }));
                        tabsItem.CloseComponent();
                    }));
                    outerGrid.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one grid cell holding a localized label, a colon and the value in button
        /// typography. The caller's sequence becomes the region's number, so calls must use
        /// distinct values within the same builder.
        /// </summary>
        private void RenderField(RenderTreeBuilder builder, int sequence, int xs, string cssClass, string labelKey, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", xs);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(0);
                item.AddAttribute(1, "Typo", Typo.h6);
                // When cssClass is null the Class attribute is skipped entirely, leaving the
                // MudText's own default. Sequence 2 is then simply absent from that frame set.
                if (cssClass != null)
                {
                    item.AddAttribute(2, "Class", cssClass);
                }
                item.AddAttribute(3, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddContent(0, _localizer[labelKey]);
                    label.AddContent(1, ": ");
                    label.OpenComponent<MudText>(2);
                    label.AddAttribute(3, "Typo", Typo.button);
                    label.AddAttribute(4, "ChildContent", (RenderFragment)(text =>
                    {
                        // The value arrives as object and the builder writes its ToString text, so
                        // a number such as 42 prints as "42" and null prints nothing.
                        text.AddContent(0, value);
                    }));
                    label.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one MudTabPanel titled by the localized titleKey, whose body is a TTable given the
        /// account id. The region keeps this helper's sequences separate from the caller's.
        /// </summary>
        private void RenderTab<TTable>(RenderTreeBuilder builder, int sequence, string titleKey) where TTable : IComponent
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTabPanel>(0);
            builder.AddAttribute(1, "Text", _localizer[titleKey]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<MudItem>(0);
                panel.AddAttribute(1, "xs", 12);
                panel.AddAttribute(2, "Class", "py-3 pr-5");
                panel.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<TTable>(0);
                    // TryParse here, unlike int.Parse in OnInitializedAsync, never throws: "42"
                    // gives 42, while "abc" or null gives 0. The tables therefore still render,
                    // with id 0, for a bad route value.
                    item.AddAttribute(1, "AccountId", int.TryParse(AccountNumber, out var accountId) ? accountId : 0);
                    item.CloseComponent();
                }));
                panel.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
