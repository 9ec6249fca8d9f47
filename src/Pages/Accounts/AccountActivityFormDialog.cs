/*
 * Renders a MudBlazor dialog form for creating or editing an account activity, built directly with
 * RenderTreeBuilder calls instead of Razor markup. On initialization the component copies the
 * AccountId parameter onto the model and splits the model's From and To timestamps into separate
 * date and time values for four pickers. Text fields and the type select write straight back into
 * AccountActivity, while the pickers write into the component's own fromDate, fromTime, toDate and
 * toTime properties. On a valid submit those pairs are recombined into From and To, an Id is
 * assigned when the model has none, and the dialog closes with the model as its result; Cancel
 * closes it as cancelled.
 */
using System;
using System.Threading.Tasks;
using BlazorCRM.Infrastructure;
using MudBlazor;
using Blazored.LocalStorage;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BlazorCRM.Resources;
using BlazorCRM.Model;
using BlazorCRM.Data;

namespace BlazorCRM.Pages.Accounts
{
    /// <summary>
    /// Dialog body component; it must be shown through a MudBlazor dialog so that the cascading
    /// MudDialogInstance exists, because both Cancel and OnValidSubmit close the dialog through it.
    /// </summary>
    public class AccountActivityFormDialog : ComponentBase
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
        /// Cascaded from the dialog host and used only to close the dialog, either as cancelled or
        /// with the edited model as an Ok result.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        /// <summary>
        /// Owning account's id; OnInitializedAsync always copies it onto AccountActivity.AccountId,
        /// overriding whatever the passed-in model held.
        /// </summary>
        [Parameter] public int AccountId { get; set; }
        /// <summary>
        /// The model being edited, mutated in place by the field callbacks and handed back in the
        /// dialog result; a model with Id 0 gets a new Id on submit, and From or To equal to
        /// DateTime.MinValue are treated as unset.
        /// </summary>
        [Parameter] public AccountActivityViewModel AccountActivity { get; set; } = new AccountActivityViewModel();

        /// <summary>
        /// Picker-bound halves of the From and To timestamps, kept apart from the model because
        /// each picker binds only a nullable date or time part; they are seeded in
        /// OnInitializedAsync and written back only in OnValidSubmit, so picker edits leave
        /// AccountActivity unchanged until submit.
        /// </summary>
        public TimeSpan? fromTime { get; set; }
        public DateTime? fromDate { get; set; }
        public TimeSpan? toTime { get; set; }
        public DateTime? toDate { get; set; }

        /// <summary>
        /// Each sequence number is a fixed constant per source position so the renderer's diff can
        /// match frames between renders; renumbering or sharing numbers across positions would
        /// disturb that matching. The form holds, in order, grids for the title, the description,
        /// the account id with the activity type, the From pair, the To pair, and a button row.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<EditForm>(2);
                dialog.AddAttribute(3, "Model", AccountActivity);
                // Runs only after the EditForm's validation passes; the Save button further down
                // is what triggers the submit.
                dialog.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
                dialog.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    // Turns on DataAnnotations validation for AccountActivity; the For expressions
                    // on the fields below tie each input to its property so its validation
                    // messages appear beside it.
                    form.OpenComponent<DataAnnotationsValidator>(6);
                    form.CloseComponent();

                    form.OpenComponent<MudGrid>(8);
                    form.AddAttribute(9, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(10);
                        grid.AddAttribute(11, "xs", 12);
                        grid.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<string>>(13);
                            item.AddAttribute(14, "Label", _localizer["Title"]);
                            item.AddAttribute(15, "Variant", Variant.Outlined);
                            item.AddAttribute(16, "Margin", Margin.Dense);
                            item.AddAttribute(17, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => AccountActivity.Title));
                            item.AddAttribute(18, "Value", AccountActivity.Title);
                            // Stores each change straight into the model, and the Value attribute
                            // above reads it back on the next render.
                            item.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => AccountActivity.Title = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<MudGrid>(21);
                    form.AddAttribute(22, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(23);
                        grid.AddAttribute(24, "xs", 12);
                        grid.AddAttribute(25, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<string>>(26);
                            item.AddAttribute(27, "Label", _localizer["Description"]);
                            item.AddAttribute(28, "Class", "mt-4");
                            item.AddAttribute(29, "Lines", 3);
                            item.AddAttribute(30, "Variant", Variant.Outlined);
                            item.AddAttribute(31, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => AccountActivity.Description));
                            item.AddAttribute(32, "Margin", Margin.Dense);
                            item.AddAttribute(33, "Value", AccountActivity.Description);
                            item.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => AccountActivity.Description = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<MudGrid>(36);
                    form.AddAttribute(37, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(38);
                        grid.AddAttribute(39, "xs", 6);
                        grid.AddAttribute(40, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<int>>(41);
                            // Read-only because the value is forced from the AccountId parameter
                            // at initialization, so the ValueChanged callback below is not reached
                            // by typing.
                            item.AddAttribute(42, "ReadOnly", true);
                            item.AddAttribute(43, "Label", _localizer["Account_Id"]);
                            item.AddAttribute(44, "Variant", Variant.Outlined);
                            item.AddAttribute(45, "Margin", Margin.Dense);
                            item.AddAttribute(46, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => AccountActivity.AccountId));
                            item.AddAttribute(47, "Value", AccountActivity.AccountId);
                            item.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => AccountActivity.AccountId = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(50);
                        grid.AddAttribute(51, "xs", 6);
                        grid.AddAttribute(52, "Class", "");
                        grid.AddAttribute(53, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudSelect<ActivityType>>(54);
                            item.AddAttribute(55, "Variant", Variant.Outlined);
                            item.AddAttribute(56, "Label", _localizer["Activity_Type"]);
                            item.AddAttribute(57, "Margin", Margin.Dense);
                            item.AddAttribute(58, "Value", AccountActivity.Type);
                            item.AddAttribute(59, "ValueChanged", EventCallback.Factory.Create<ActivityType>(this, (ActivityType value) => AccountActivity.Type = value));
                            item.AddAttribute(60, "ChildContent", (RenderFragment)(select =>
                            {
                                // Enum.GetValues returns boxed values, so activity is an object;
                                // one option is emitted per enum member, reusing sequence 61 on
                                // each pass as loops allow, and the option text is the value's
                                // ToString, that is the member name.
                                foreach (var activity in Enum.GetValues(typeof(ActivityType)))
                                {
                                    select.OpenComponent<MudSelectItem<ActivityType>>(61);
                                    select.AddAttribute(62, "value", activity);
                                    select.AddAttribute(63, "ChildContent", (RenderFragment)(option => option.AddContent(64, activity)));
                                    select.CloseComponent();
                                }
                            }));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<MudGrid>(66);
                    form.AddAttribute(67, "Class", "px-1");
                    form.AddAttribute(68, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(69);
                        grid.AddAttribute(70, "xs", 6);
                        grid.AddAttribute(71, "ChildContent", (RenderFragment)(item =>
                        {
                            // Edits only the date half of From; DateChanged stores into fromDate,
                            // not into the model.
                            item.OpenComponent<MudDatePicker>(72);
                            item.AddAttribute(73, "Rounded", true);
                            item.AddAttribute(74, "PickerVariant", PickerVariant.Dialog);
                            item.AddAttribute(75, "AutoClose", true);
                            item.AddAttribute(76, "Label", _localizer["From"]);
                            // Typed input is read in this fixed day.month.year pattern regardless
                            // of culture, because Editable allows typing as well as picking.
                            item.AddAttribute(77, "DateFormat", "dd.MM.yyyy");
                            item.AddAttribute(78, "Editable", true);
                            item.AddAttribute(79, "Placeholder", _localizer["Select_Date"]);
                            item.AddAttribute(80, "Date", fromDate);
                            item.AddAttribute(81, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => fromDate = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(83);
                        grid.AddAttribute(84, "xs", 6);
                        grid.AddAttribute(85, "ChildContent", (RenderFragment)(item =>
                        {
                            // Edits only the time-of-day half of From, stored in fromTime until
                            // submit.
                            item.OpenComponent<MudTimePicker>(86);
                            item.AddAttribute(87, "Rounded", true);
                            item.AddAttribute(88, "PickerVariant", PickerVariant.Dialog);
                            item.AddAttribute(89, "AutoClose", true);
                            item.AddAttribute(90, "Label", _localizer["Time"]);
                            item.AddAttribute(91, "Editable", true);
                            item.AddAttribute(92, "Placeholder", _localizer["Time"]);
                            item.AddAttribute(93, "Time", fromTime);
                            item.AddAttribute(94, "TimeChanged", EventCallback.Factory.Create<TimeSpan?>(this, (TimeSpan? value) => fromTime = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<MudGrid>(96);
                    form.AddAttribute(97, "Class", "px-1");
                    form.AddAttribute(98, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(99);
                        grid.AddAttribute(100, "xs", 6);
                        grid.AddAttribute(101, "ChildContent", (RenderFragment)(item =>
                        {
                            // Same pair shape as From but for To, using the secondary colour to
                            // set it apart visually.
                            item.OpenComponent<MudDatePicker>(102);
                            item.AddAttribute(103, "Color", Color.Secondary);
                            item.AddAttribute(104, "Rounded", true);
                            item.AddAttribute(105, "PickerVariant", PickerVariant.Dialog);
                            item.AddAttribute(106, "AutoClose", true);
                            item.AddAttribute(107, "Label", _localizer["To"]);
                            item.AddAttribute(108, "DateFormat", "dd.MM.yyyy");
                            item.AddAttribute(109, "Editable", true);
                            item.AddAttribute(110, "Placeholder", _localizer["Select_Date"]);
                            item.AddAttribute(111, "Date", toDate);
                            item.AddAttribute(112, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => toDate = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(114);
                        grid.AddAttribute(115, "xs", 6);
                        grid.AddAttribute(116, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTimePicker>(117);
                            item.AddAttribute(118, "Color", Color.Secondary);
                            item.AddAttribute(119, "Rounded", true);
                            item.AddAttribute(120, "PickerVariant", PickerVariant.Dialog);
                            item.AddAttribute(121, "AutoClose", true);
                            item.AddAttribute(122, "Label", _localizer["Time"]);
                            item.AddAttribute(123, "Editable", true);
                            item.AddAttribute(124, "Placeholder", _localizer["Time"]);
                            item.AddAttribute(125, "Time", toTime);
                            item.AddAttribute(126, "TimeChanged", EventCallback.Factory.Create<TimeSpan?>(this, (TimeSpan? value) => toTime = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    form.CloseComponent();

                    // Right-aligned button row placed inside the EditForm so the Save button can
                    // submit it.
                    form.OpenElement(128, "div");
                    form.AddAttribute(129, "class", "mt-4 d-flex justify-end");
                    form.OpenComponent<MudButton>(130);
                    form.AddAttribute(131, "Class", "form-cancel-btn");
                    // Cancel has no submit type, so clicking it closes the dialog without running
                    // validation or OnValidSubmit.
                    form.AddAttribute(132, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                    form.AddAttribute(133, "ChildContent", (RenderFragment)(button => button.AddContent(134, _localizer["Cancel"])));
                    form.CloseComponent();
                    form.OpenComponent<MudButton>(136);
                    form.AddAttribute(137, "Class", "form-submit-btn");
                    form.AddAttribute(138, "Color", Color.Primary);
                    // Submit type makes Save run the EditForm's validation and, only when that
                    // passes, OnValidSubmit.
                    form.AddAttribute(139, "ButtonType", ButtonType.Submit);
                    form.AddAttribute(140, "ChildContent", (RenderFragment)(button => button.AddContent(141, _localizer["Save"])));
                    form.CloseComponent();
                    form.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Prepares the model and the picker values before the first render; no awaits occur, so
        /// everything here completes synchronously.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AccountActivity.AccountId = AccountId;
            // DateTime.MinValue stands for an unset timestamp and is replaced by the current
            // moment; otherwise the value is split, so a From at 14:30 on some day gives fromDate
            // as that day at midnight and fromTime as 14:30.
            fromDate = AccountActivity.From == DateTime.MinValue ? DateTime.Now.Date : AccountActivity.From.Date;
            fromTime = AccountActivity.From == DateTime.MinValue ? DateTime.Now.TimeOfDay : AccountActivity.From.TimeOfDay;
            // To gets the same treatment independently, so a model with only From set still shows
            // the current date and time in the To pickers.
            toDate = AccountActivity.To == DateTime.MinValue ? DateTime.Now.Date : AccountActivity.To.Date;
            toTime = AccountActivity.To == DateTime.MinValue ? DateTime.Now.TimeOfDay : AccountActivity.To.TimeOfDay;
        }

        /// <summary>
        /// Closes the dialog as cancelled, so the caller receives a cancelled result and
        /// AccountActivity is returned to no one.
        /// </summary>
        void Cancel() => MudDialog.Cancel();
        /// <summary>
        /// Finalizes the model and closes the dialog; it assigns the Id and combined timestamps
        /// before validating again, so validation rules see the final From and To values.
        /// </summary>
        void OnValidSubmit(EditContext context)
        {
            // An Id of 0 marks a new activity, which receives one more than the largest Id in
            // DataService.AccountsActivityViewModelData: with Ids 3 and 7 present it gets 8, and
            // with an empty list DefaultIfEmpty yields 0 so it gets 1.
            if (AccountActivity.Id == 0)
                AccountActivity.Id = DataService.AccountsActivityViewModelData.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
            // Adding a nullable TimeSpan to a nullable DateTime yields null when either part is
            // null, so clearing the date or the time makes From fall back to the current moment;
            // otherwise midnight of a day plus 14:30 gives that day at 14:30.
            AccountActivity.From = (fromDate + fromTime) ?? DateTime.Now;
            // To is rebuilt the same way from toDate and toTime, independently of From.
            AccountActivity.To = (toDate + toTime) ?? DateTime.Now;
            // Validates the whole model again after the writes above and closes with an Ok result
            // carrying AccountActivity only when it passes; on failure the dialog stays open with
            // the messages shown.
            if (context.Validate())
                MudDialog.Close(DialogResult.Ok(AccountActivity));
        }
    }
}
