/*
 * Shows a MudBlazor dialog holding an edit form for a ContactViewModel: name, email, country code,
 * phone, city, state and a country picker. Each text field is bound by a Value/ValueChanged pair
 * that writes the typed text straight into the matching Model property, and
 * DataAnnotationsValidator applies the model's validation attributes. OnInitializedAsync fills the
 * country list from DataService before the select's items are built. The Save button submits the
 * form, and OnValidSubmit validates again and closes the dialog with Model as its Ok result, while
 * the Cancel button closes it through MudDialog.Cancel.
 */
using System.Linq.Expressions;
using Blazored.LocalStorage;
using BlazorCRM.Data;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Pages.Contact
{
    /// <summary>
    /// Dialog body component; it relies on being shown through the dialog service so that a
    /// MudDialogInstance cascades into it.
    /// </summary>
    public class ContactFormDialog : ComponentBase
    {
        #region Properties
        /// <summary>
        /// Cascaded by the dialog host; Cancel and OnValidSubmit both call into it, so the
        /// component has to be opened as a dialog for either button to work.
        /// </summary>
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Inject] IDialogService _dialog { get; set; }
        [Inject] ISnackbar _snakBar { get; set; }
        [Inject] IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] NavigationManager _navigator { get; set; }

        [Inject] ILocalStorageService _localStorage { get; set; }

        [Inject] IStringLocalizer<Resource> _localizer { get; set; }

        /// <summary>
        /// Starts as an empty instance and is replaced when the caller passes a Model parameter;
        /// every ValueChanged callback writes into whichever instance this property holds, and that
        /// same instance is returned on a valid submit.
        /// </summary>
        [Parameter] public ContactViewModel Model { get; set; } = new ContactViewModel();

        /// <summary>
        /// Starts as an empty list so the select builds zero items, rather than failing, if it is
        /// rendered before OnInitializedAsync assigns the data.
        /// </summary>
        public IList<CountryViewModel> countries = new List<CountryViewModel>();
        #endregion

        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can match frames between
        /// renders; gaps such as 7, 20 and 31 are allowed, but the numbers must not be computed at
        /// run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            // The whole form goes into the dialog's DialogContent slot.
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<EditForm>(2);
                dialogBuilder.AddAttribute(3, "Model", Model);
                // EditForm calls this callback only after its own validation of Model succeeds.
                dialogBuilder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
                // Child content is typed on EditContext, but the fields are bound to Model
                // directly and the context argument is not read.
                dialogBuilder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    // Links the data annotation attributes on ContactViewModel to the EditContext,
                    // which drives both the per-field messages and whether OnValidSubmit fires.
                    formBuilder.OpenComponent<DataAnnotationsValidator>(6);
                    formBuilder.CloseComponent();

                    // MudGrid rows are 12 columns wide, so the two xs 6 items put first and last
                    // name side by side at half width each.
                    formBuilder.OpenComponent<MudGrid>(8);
                    formBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<MudItem>(10);
                        gridBuilder.AddAttribute(11, "xs", 6);
                        gridBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<string>>(13);
                            itemBuilder.AddAttribute(14, "Label", _localizer["First_Name"]);
                            itemBuilder.AddAttribute(15, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(16, "Margin", Margin.Dense);
                            // The For expression tells the field which model property it stands
                            // for, so it can show that property's validation message.
                            itemBuilder.AddAttribute(17, "For", (Expression<Func<string>>)(() => Model.FirstName));
                            // Value and ValueChanged together act like two-way binding; because
                            // the callback is created with this as receiver, the component
                            // re-renders after Model.FirstName is updated.
                            itemBuilder.AddAttribute(18, "Value", Model.FirstName);
                            itemBuilder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.FirstName = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<MudItem>(21);
                        gridBuilder.AddAttribute(22, "xs", 6);
                        gridBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<string>>(24);
                            itemBuilder.AddAttribute(25, "Label", _localizer["Last_Name"]);
                            itemBuilder.AddAttribute(26, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(27, "Margin", Margin.Dense);
                            itemBuilder.AddAttribute(28, "For", (Expression<Func<string>>)(() => Model.LastName));
                            itemBuilder.AddAttribute(29, "Value", Model.LastName);
                            itemBuilder.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.LastName = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    // The email item sits directly in the form rather than inside a MudGrid, and
                    // xs 12 gives it the full row width.
                    formBuilder.OpenComponent<MudItem>(32);
                    formBuilder.AddAttribute(33, "xs", 12);
                    formBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudTextField<string>>(35);
                        itemBuilder.AddAttribute(36, "Label", _localizer["Email"]);
                        itemBuilder.AddAttribute(37, "Class", "mt-4");
                        itemBuilder.AddAttribute(38, "Variant", Variant.Outlined);
                        itemBuilder.AddAttribute(39, "For", (Expression<Func<string>>)(() => Model.Email));
                        itemBuilder.AddAttribute(40, "Margin", Margin.Dense);
                        itemBuilder.AddAttribute(41, "Value", Model.Email);
                        itemBuilder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Email = value));
                        itemBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    // Country code and phone number share one row as xs 4 plus xs 8, filling the
                    // 12 columns.
                    formBuilder.OpenComponent<MudGrid>(44);
                    formBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<MudItem>(46);
                        gridBuilder.AddAttribute(47, "xs", 4);
                        gridBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<string>>(49);
                            itemBuilder.AddAttribute(50, "Label", _localizer["CountryCode"]);
                            itemBuilder.AddAttribute(51, "Class", "mt-4");
                            itemBuilder.AddAttribute(52, "Margin", Margin.Dense);
                            itemBuilder.AddAttribute(53, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(54, "For", (Expression<Func<string>>)(() => Model.CountryCode));
                            itemBuilder.AddAttribute(55, "Value", Model.CountryCode);
                            itemBuilder.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.CountryCode = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<MudItem>(58);
                        gridBuilder.AddAttribute(59, "xs", 8);
                        gridBuilder.AddAttribute(60, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<string>>(61);
                            itemBuilder.AddAttribute(62, "Label", _localizer["Phone_Number"]);
                            itemBuilder.AddAttribute(63, "Class", "mt-4");
                            itemBuilder.AddAttribute(64, "Margin", Margin.Dense);
                            itemBuilder.AddAttribute(65, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(66, "For", (Expression<Func<string>>)(() => Model.PhoneNumber));
                            itemBuilder.AddAttribute(67, "Value", Model.PhoneNumber);
                            itemBuilder.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.PhoneNumber = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    // City and state share one row at xs 6 each.
                    formBuilder.OpenComponent<MudGrid>(70);
                    formBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<MudItem>(72);
                        gridBuilder.AddAttribute(73, "xs", 6);
                        gridBuilder.AddAttribute(74, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<string>>(75);
                            itemBuilder.AddAttribute(76, "Label", _localizer["City"]);
                            itemBuilder.AddAttribute(77, "Margin", Margin.Dense);
                            itemBuilder.AddAttribute(78, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(79, "For", (Expression<Func<string>>)(() => Model.City));
                            itemBuilder.AddAttribute(80, "Value", Model.City);
                            itemBuilder.AddAttribute(81, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.City = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<MudItem>(83);
                        gridBuilder.AddAttribute(84, "xs", 6);
                        gridBuilder.AddAttribute(85, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<string>>(86);
                            itemBuilder.AddAttribute(87, "Label", _localizer["State"]);
                            itemBuilder.AddAttribute(88, "Margin", Margin.Dense);
                            itemBuilder.AddAttribute(89, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(90, "For", (Expression<Func<string>>)(() => Model.State));
                            itemBuilder.AddAttribute(91, "Value", Model.State);
                            itemBuilder.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.State = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<MudItem>(94);
                    formBuilder.AddAttribute(95, "xs", 12);
                    formBuilder.AddAttribute(96, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        // The country picker is a string select bound to Model.Country; Required
                        // marks it as mandatory for MudBlazor's own field validation.
                        itemBuilder.OpenComponent<MudSelect<string>>(97);
                        itemBuilder.AddAttribute(98, "Label", _localizer["Select_Country"]);
                        itemBuilder.AddAttribute(99, "AnchorOrigin", Origin.BottomCenter);
                        itemBuilder.AddAttribute(100, "Required", true);
                        itemBuilder.AddAttribute(101, "Class", "mt-4");
                        itemBuilder.AddAttribute(102, "Margin", Margin.Dense);
                        itemBuilder.AddAttribute(103, "Variant", Variant.Outlined);
                        itemBuilder.AddAttribute(104, "For", (Expression<Func<string>>)(() => Model.Country));
                        itemBuilder.AddAttribute(105, "Value", Model.Country);
                        itemBuilder.AddAttribute(106, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Country = value));
                        itemBuilder.AddAttribute(107, "ChildContent", (RenderFragment)(selectBuilder =>
                        {
                            // One option per loaded country, each using CountryName as its value;
                            // reusing sequence number 108 inside the loop is the usual pattern for
                            // repeated frames, and an empty list produces a select with no
                            // options.
                            foreach (CountryViewModel e in countries)
                            {
                                selectBuilder.OpenComponent<MudSelectItem<string>>(108);
                                selectBuilder.AddAttribute(109, "Value", e.CountryName);
                                selectBuilder.CloseComponent();
                            }
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    // Right-aligned button row at the end of the form.
                    formBuilder.OpenElement(111, "div");
                    formBuilder.AddAttribute(112, "class", "mt-4 d-flex justify-end");
                    formBuilder.OpenComponent<MudButton>(113);
                    formBuilder.AddAttribute(114, "Class", "form-cancel-btn");
                    // The cancel button has no submit type, so clicking it skips validation and
                    // only calls Cancel.
                    formBuilder.AddAttribute(115, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                    formBuilder.AddAttribute(116, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(117, _localizer["Cancel"]);
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<MudButton>(119);
                    formBuilder.AddAttribute(120, "Class", "form-submit-btn");
                    formBuilder.AddAttribute(121, "Color", Color.Primary);
                    // Submit type makes the click submit the EditForm, which validates and then
                    // calls OnValidSubmit.
                    formBuilder.AddAttribute(122, "ButtonType", ButtonType.Submit);
                    formBuilder.AddAttribute(123, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(124, _localizer["Save"]);
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Cancel btn
        /// </summary>
        private void Cancel() => MudDialog.Cancel();


        /// <summary>
        /// Reads the country list once when the component is first initialised; the body has no
        /// await, so it finishes synchronously before the first render.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            try
            {
                // Assigns the list returned by the DataService property to the field, replacing
                // the initial empty list used by the select.
                countries = DataService.CountryViewModelData;
            }
            catch (Exception ex)
            {

                // A failure is only written to the console; the dialog still opens, and countries
                // keeps its previous empty list, so the select has no options.
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// On Sub
        /// </summary>
        /// <param name="context"></param>
        private void OnValidSubmit(EditContext context)
        {


            // Validation runs again on the same context before closing; if it fails the dialog
            // stays open with the messages shown, otherwise DialogResult.Ok hands Model to whoever
            // awaits the dialog result.
            if (context.Validate())
                MudDialog.Close(DialogResult.Ok(Model));

        }



    }
}
