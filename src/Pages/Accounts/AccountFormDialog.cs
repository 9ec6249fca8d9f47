/*
 * Shows a dialog form for an account. An EditForm bound to the Account parameter lays out
 * MudBlazor grid rows of text fields, a country select, and Cancel and Save buttons. Each input
 * writes its new value straight back into a property of Account through its change callback. The
 * country options come from a list that OnInitializedAsync fills once. Save closes the cascaded
 * dialog with Account as an Ok result, and Cancel closes it as cancelled, so both buttons need the
 * surrounding dialog to supply MudDialog.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BlazorCRM.Pages.Accounts
{
    /// <summary>
    /// The UI is described entirely in BuildRenderTree. The members below supply the bound model,
    /// the country list and the two button handlers that the render tree refers to.
    /// </summary>
    public class AccountFormDialog : ComponentBase
    {
        /// <summary>
        /// The integer after each builder call's component or attribute is a sequence number that
        /// Blazor's diff uses to match frames between renders. Each number must stay fixed for its
        /// code position, so a new field should get fresh numbers rather than renumbering the
        /// existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudDialog>(0);
            // Only the DialogContent slot of MudDialog is filled, so the Save and Cancel buttons
            // live inside the form body, not in a separate actions area.
            __builder.AddAttribute(1, "DialogContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<EditForm>(2);
                __builder2.AddAttribute(3, "Model", this.Account);
                // EditForm invokes this callback only when a submit passes validation, so invalid
                // input never reaches OnValidSubmit.
                __builder2.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
                __builder2.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder3) => {
                    // The validator must sit inside the EditForm to pick up its cascaded
                    // EditContext. Without it no data-annotation rules are registered, and every
                    // submit would count as valid.
                    __builder3.OpenComponent<DataAnnotationsValidator>(6);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(7, "\r\n            ");
                    // Each grid row holds two items of xs 6, which is half of MudBlazor's
                    // twelve-column width, so the fields appear in pairs side by side.
                    __builder3.OpenComponent<MudGrid>(8);
                    __builder3.AddAttribute(9, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudItem>(10);
                        __builder4.AddAttribute(11, "xs", 6);
                        __builder4.AddAttribute(12, "ChildContent", (RenderFragment)((__builder5) => {
                            // This is the binding pattern for the text fields: localized text,
                            // outlined dense styling, a property expression, the current value,
                            // and a callback that assigns the typed value to Account. Creating the
                            // callback with this as receiver makes the component re-render after
                            // each change.
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_0(__builder5, 13, 14, _localizer["Account_Name"], 15, Variant.Outlined, 16, Margin.Dense, 17, () => this.Account.AccountName, 18, this.Account.AccountName, 19, EventCallback.Factory.Create<string>(this, __value => this.Account.AccountName = __value));
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(20, "\r\n                ");
                        __builder4.OpenComponent<MudItem>(21);
                        __builder4.AddAttribute(22, "xs", 6);
                        __builder4.AddAttribute(23, "ChildContent", (RenderFragment)((__builder5) => {
                            // The callback is typed int?, so this field's value is a nullable
                            // number and the property can end up null rather than zero.
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_1(__builder5, 24, 25, _localizer["Account_Number"], 26, Variant.Outlined, 27, Margin.Dense, 28, () => this.Account.AccountNumber, 29, this.Account.AccountNumber, 30, EventCallback.Factory.Create<int?>(this, __value => this.Account.AccountNumber = __value));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(31, "\r\n            ");
                    __builder3.OpenComponent<MudGrid>(32);
                    __builder3.AddAttribute(33, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudItem>(34);
                        __builder4.AddAttribute(35, "xs", 6);
                        __builder4.AddAttribute(36, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_2(__builder5, 37, 38, _localizer["Primary_Contact"], 39, Variant.Outlined, 40, Margin.Dense, 41, () => this.Account.PrimaryContact, 42, this.Account.PrimaryContact, 43, EventCallback.Factory.Create<string>(this, __value => this.Account.PrimaryContact = __value));
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(44, "\r\n                ");
                        __builder4.OpenComponent<MudItem>(45);
                        __builder4.AddAttribute(46, "xs", 6);
                        __builder4.AddAttribute(47, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_3(__builder5, 48, 49, _localizer["Secondary_Contact"], 50, Variant.Outlined, 51, Margin.Dense, 52, () => this.Account.SecondaryContact, 53, this.Account.SecondaryContact, 54, EventCallback.Factory.Create<string>(this, __value => this.Account.SecondaryContact = __value));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(55, "\r\n            ");
                    __builder3.OpenComponent<MudGrid>(56);
                    __builder3.AddAttribute(57, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudItem>(58);
                        __builder4.AddAttribute(59, "xs", 6);
                        __builder4.AddAttribute(60, "ChildContent", (RenderFragment)((__builder5) => {
                            // From here on, the text-field calls pass the value and callback but
                            // no property expression, unlike the first four fields.
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_4(__builder5, 61, 62, _localizer["Primary_Phone"], 63, Variant.Outlined, 64, Margin.Dense, 65, this.Account.PrimaryPhone, 66, EventCallback.Factory.Create<string>(this, __value => this.Account.PrimaryPhone = __value));
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(67, "\r\n                ");
                        __builder4.OpenComponent<MudItem>(68);
                        __builder4.AddAttribute(69, "xs", 6);
                        __builder4.AddAttribute(70, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_5(__builder5, 71, 72, _localizer["Secondary_Phone"], 73, Variant.Outlined, 74, Margin.Dense, 75, this.Account.SecondaryPhone, 76, EventCallback.Factory.Create<string>(this, __value => this.Account.SecondaryPhone = __value));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(77, "\r\n            ");
                    __builder3.OpenComponent<MudGrid>(78);
                    __builder3.AddAttribute(79, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudItem>(80);
                        __builder4.AddAttribute(81, "xs", 6);
                        __builder4.AddAttribute(82, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_6(__builder5, 83, 84, _localizer["Fax"], 85, Variant.Outlined, 86, Margin.Dense, 87, this.Account.Fax, 88, EventCallback.Factory.Create<string>(this, __value => this.Account.Fax = __value));
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(89, "\r\n                ");
                        __builder4.OpenComponent<MudItem>(90);
                        __builder4.AddAttribute(91, "xs", 6);
                        __builder4.AddAttribute(92, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_7(__builder5, 93, 94, _localizer["Website"], 95, Variant.Outlined, 96, Margin.Dense, 97, this.Account.Website, 98, EventCallback.Factory.Create<string>(this, __value => this.Account.Website = __value));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(99, "\r\n            ");
                    __builder3.OpenComponent<MudGrid>(100);
                    __builder3.AddAttribute(101, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudItem>(102);
                        __builder4.AddAttribute(103, "xs", 6);
                        __builder4.AddAttribute(104, "ChildContent", (RenderFragment)((__builder5) => {
                            // The select is typed to string, so the chosen option's value is a
                            // plain string written straight into Account.Country.
                            __builder5.OpenComponent<MudSelect<string>>(105);
                            __builder5.AddAttribute(106, "Label", _localizer["Select_Country"]);
                            __builder5.AddAttribute(107, "AnchorOrigin", Origin.BottomCenter);
                            __builder5.AddAttribute(108, "Margin", Margin.Dense);
                            __builder5.AddAttribute(109, "Variant", Variant.Outlined);
                            // The For expression, Value and ValueChanged together form a two-way
                            // binding. Picking an option runs the callback, which stores it on
                            // Account and re-renders.
                            __builder5.AddAttribute(110, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => this.Account.Country));
                            __builder5.AddAttribute(111, "Value", this.Account.Country);
                            __builder5.AddAttribute(112, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => this.Account.Country = __value));
                            __builder5.AddAttribute(113, "ChildContent", (RenderFragment)((__builder6) => {
                                // One option is added per country, in list order. An empty list
                                // yields a select with no options. Because no key is set, options
                                // are matched by position between renders, and duplicate names
                                // would produce duplicate options with the same value.
                                foreach (var item in countries)
                                {
                                    // CountryName serves as the option value, so Account.Country
                                    // stores the country's name, not any other identifier.
                                    global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudSelectItem_8(__builder6, 114, 115, item.CountryName);
                                }
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(116, "\r\n                ");
                        __builder4.OpenComponent<MudItem>(117);
                        __builder4.AddAttribute(118, "xs", 6);
                        __builder4.AddAttribute(119, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_9(__builder5, 120, 121, _localizer["State"], 122, Variant.Outlined, 123, Margin.Dense, 124, this.Account.State, 125, EventCallback.Factory.Create<string>(this, __value => this.Account.State = __value));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(126, "\r\n            ");
                    __builder3.OpenComponent<MudGrid>(127);
                    __builder3.AddAttribute(128, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudItem>(129);
                        // The address row uses three items of xs 4. Three times four fills the
                        // twelve columns, so street, city and zip share one line.
                        __builder4.AddAttribute(130, "xs", 4);
                        __builder4.AddAttribute(131, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_10(__builder5, 132, 133, _localizer["Street"], 134, Variant.Outlined, 135, Margin.Dense, 136, this.Account.Street, 137, EventCallback.Factory.Create<string>(this, __value => this.Account.Street = __value));
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(138, "\r\n                ");
                        __builder4.OpenComponent<MudItem>(139);
                        __builder4.AddAttribute(140, "xs", 4);
                        __builder4.AddAttribute(141, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_11(__builder5, 142, 143, _localizer["City"], 144, Variant.Outlined, 145, Margin.Dense, 146, this.Account.City, 147, EventCallback.Factory.Create<string>(this, __value => this.Account.City = __value));
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(148, "\r\n                ");
                        __builder4.OpenComponent<MudItem>(149);
                        __builder4.AddAttribute(150, "xs", 4);
                        __builder4.AddAttribute(151, "ChildContent", (RenderFragment)((__builder5) => {
                            global::__Blazor.BlazorCRM.Pages.Accounts.AccountFormDialog.TypeInference.CreateMudTextField_12(__builder5, 152, 153, _localizer["Zip"], 154, Variant.Outlined, 155, Margin.Dense, 156, this.Account.Zip, 157, EventCallback.Factory.Create<string>(this, __value => this.Account.Zip = __value));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(158, "\r\n            ");
                    // This div sits outside the grids, after all the rows. Its utility classes add
                    // top margin and push the two buttons to the right edge.
                    __builder3.OpenElement(159, "div");
                    __builder3.AddAttribute(160, "class", "mt-4 d-flex justify-end");
                    __builder3.OpenComponent<MudButton>(161);
                    __builder3.AddAttribute(162, "Class", "form-cancel-btn");
                    // MudButton defaults to an ordinary button type, so clicking Cancel does not
                    // submit the form and skips validation entirely.
                    __builder3.AddAttribute(163, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                    __builder3.AddAttribute(164, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(165, _localizer["Cancel"]);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(166, "\r\n                ");
                    __builder3.OpenComponent<MudButton>(167);
                    __builder3.AddAttribute(168, "Class", "form-submit-btn");
                    __builder3.AddAttribute(169, "Color", Color.Primary);
                    // The Submit type makes this button submit the enclosing EditForm. That submit
                    // runs validation and, on success, calls OnValidSubmit.
                    __builder3.AddAttribute(170, "ButtonType", ButtonType.Submit);
                    __builder3.AddAttribute(171, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(172, _localizer["Save"]);
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        /// <summary>
        /// The MudBlazor dialog host supplies this cascading value. If the component were rendered
        /// outside a dialog it would stay null, and both Cancel and OnValidSubmit would throw a
        /// NullReferenceException when they call it.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        private void Cancel()
        {
            // Closes the dialog with a cancelled result to whoever awaited it. No validation runs
            // and nothing is returned.
            MudDialog.Cancel();
        }
        [Inject] private IDialogService _dialog { get; set; }
        [Inject] private ISnackbar _snakBar { get; set; }
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] private NavigationManager _navigator { get; set; }
        [Inject] private ILocalStorageService _localStorage { get; set; }
        /// <summary>
        /// Every label and button caption is looked up by key on each render, so the texts follow
        /// the resource entries for the current culture.
        /// </summary>
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; }
        /// <summary>
        /// The default instance lets the form render and bind even when the caller passes no
        /// Account. A supplied parameter replaces it when parameters are set.
        /// </summary>
        [Parameter] public AccountViewModel Account { get; set; } = new AccountViewModel();
        /// <summary>
        /// The field starts as an empty list, so the select loop has something to iterate before
        /// initialization. If initialization assigned null, that foreach would throw during render.
        /// </summary>
        public IList<CountryViewModel> countries = new List<CountryViewModel>();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The assignment stores a reference to the list from Data.DataService rather than
                // building a new one. With no awaited work before it, the list is in place when
                // the first render builds the select options.
                countries = Data.DataService.CountryViewModelData;
            }
            catch(Exception ex)
            {
                // Any exception is only written to the console. Countries keeps its empty initial
                // list, so the dialog still opens but the country select has no options.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// EditForm already validated before calling this method. Validate runs the registered
        /// validators again on the same context. When it returns false, nothing happens and the
        /// dialog stays open with its messages shown.
        /// </summary>
        private void OnValidSubmit(EditContext context)
        {
            if (context.Validate())
            {
                // The Ok result carries the Account instance itself, so the caller reads the
                // edited values from the dialog result's data once the dialog closes.
                MudDialog.Close(DialogResult.Ok(Account));
            }
        }
    }
}
