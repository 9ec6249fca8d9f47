/*
 * Shows a MudBlazor dialog where the user picks, by email, contacts that are not yet linked to the
 * given account. Before the first render, OnInitializedAsync builds the list of those contacts.
 * BuildRenderTree then draws a multi-select over that list, bound to selectedContacts, with Cancel
 * and Save buttons. Save closes the dialog with the chosen emails as the result, and Cancel closes
 * it as canceled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using BlazorCRM.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Pages.Accounts
{
    public class AccountContactFormDialog : ComponentBase
    {
        [Inject]
        private IDialogService _dialog { get; set; } = null!;
        [Inject]
        private ISnackbar _snakBar { get; set; }  = null!;
        [Inject]
        private Infrastructure.IClientPreferenceService _clientPreferenceService { get; set; } = null!;
        [Inject]
        private NavigationManager _navigator { get; set; } = null!;
        [Inject]
        private Blazored.LocalStorage.ILocalStorageService _localStorage { get; set; } = null!;
        [Inject]
        private IStringLocalizer<Resources.Resource> _localizer { get; set; } = null!;
        /// <summary>
        /// The dialog host cascades this instance, and Cancel and OnSubmit both close the dialog
        /// through it, so the component only works when it is opened as a dialog.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

        /// <summary>
        /// Holds the selected emails, starting empty. The select's change callback replaces the
        /// whole collection rather than editing it.
        /// </summary>
        IEnumerable<string> selectedContacts { get; set; } = new HashSet<string>();
        public List<ContactViewModel> Contacts { get; set; } = new List<ContactViewModel>();
        /// <summary>
        /// This is a resource key, not display text; it is looked up through _localizer at render
        /// time.
        /// </summary>
        public string label { get; set; } = "Select_Contacts";

        /// <summary>
        /// Must be set before initialization, because OnInitializedAsync reads its ContactsEmail
        /// list.
        /// </summary>
        [Parameter] public AccountContactViewModel AccountContacts { get; set; } = null!;

        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can diff frames; items
        /// inside the loop reuse 10–19 on each pass.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudSelect<string>>(2);
                content.AddAttribute(3, "Label", _localizer[label]);
                content.AddAttribute(4, "SelectAllText", _localizer["Select_All"]);
                content.AddAttribute(5, "MultiSelection", true);
                content.AddAttribute(6, "SelectAll", true);
                content.AddAttribute(7, "SelectedValues", selectedContacts);
                // Binds the selection by hand: the select reports new values and this callback
                // stores them back into selectedContacts.
                content.AddAttribute(8, "SelectedValuesChanged",
                    EventCallback.Factory.Create<IEnumerable<string>>(this, value => selectedContacts = value));
                content.AddAttribute(9, "ChildContent", (RenderFragment)(items =>
                {
                    foreach (var contact in Contacts)
                    {
                        items.OpenComponent<MudSelectItem<string>>(10);
                        // The email is the item's value, so two contacts with the same email share
                        // one selected value. The text reads "FirstName LastName - Email -
                        // Country".
                        items.AddAttribute(11, "Value", contact.Email);
                        items.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(13, contact.FirstName);
                            text.AddContent(14, " ");
                            text.AddContent(15, contact.LastName);
                            text.AddContent(16, " - ");
                            text.AddContent(17, contact.Email);
                            text.AddContent(18, " - ");
                            text.AddContent(19, contact.Country);
                        }));
                        items.CloseComponent();
                    }
                }));
                content.CloseComponent();
                content.AddMarkupContent(20, "\r\n        ");
                content.OpenElement(21, "div");
                content.AddAttribute(22, "class", "mt-4 d-flex justify-end");
                content.OpenComponent<MudButton>(23);
                content.AddAttribute(24, "Class", "form-cancel-btn");
                content.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                content.AddAttribute(26, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(27, _localizer["Cancel"]);
                }));
                content.CloseComponent();
                content.AddMarkupContent(28, "\r\n            ");
                content.OpenComponent<MudButton>(29);
                content.AddAttribute(30, "Class", "form-submit-btn");
                content.AddAttribute(31, "Color", Color.Primary);
                content.AddAttribute(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
                content.AddAttribute(33, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(34, _localizer["Save"]);
                }));
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        void Cancel()
        {
            MudDialog.Cancel();
        }
        /// <summary>
        /// Keeps only contacts whose email is not already in the account's list: with three
        /// contacts and one already linked, two are offered. If none remain, the label key changes
        /// so the select shows that no contacts are available.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Contacts = Data.DataService.ContactViewModelData.Where(x => !AccountContacts.ContactsEmail.Contains(x.Email)).ToList();
            if (Contacts.Count() == 0)
                label = "No_Contacts_Available";
        }
        void OnSubmit()
        {
            // Returns a List<string> of the selected emails as the dialog's result data; with
            // nothing picked, the list is empty.
            MudDialog.Close(DialogResult.Ok(selectedContacts.ToList()));
        }

        }
}
