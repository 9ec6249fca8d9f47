/*
 * Shows a MudBlazor dialog with an edit form for one account note and hands the edited note back
 * to whoever opened the dialog. The caller passes AccountId and optionally an existing
 * AccountNote, and OnInitializedAsync copies AccountId into the note before the first render. Each
 * text field writes its changes straight back into AccountNote. Saving runs data annotation
 * validation and closes the dialog with the note as an Ok result, while Cancel closes it as
 * canceled.
 */
#pragma warning disable 1591

namespace BlazorCRM.Pages.Accounts
{
    using System.Linq.Expressions;
    using Blazored.LocalStorage;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using MudBlazor;
    using BlazorCRM.Infrastructure;
    using BlazorCRM.Model;
    using BlazorCRM.Resources;


    public class AccountNoteFormDialog : ComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; } = default!;

        [Inject] private ISnackbar _snakBar { get; set; } = default!;

        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;

        [Inject] private NavigationManager _navigator { get; set; } = default!;

        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;

        [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        /// <summary>
        /// Cascaded by the MudDialog host when this component is opened through the dialog service;
        /// Cancel and OnValidSubmit both end the dialog through it.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = default!;

        /// <summary>
        /// The object the form edits and returns on save; when the caller passes none, a fresh
        /// empty view model is edited instead.
        /// </summary>
        [Parameter] public AccountNoteViewModel AccountNote { get; set; } = new();

        /// <summary>
        /// Account the note belongs to; for example, AccountId 42 is copied at initialization so
        /// the disabled field shows 42 and the saved note carries 42.
        /// </summary>
        [Parameter] public int AccountId { get; set; }

        /// <summary>
        /// Builds the markup by hand: MudDialog wraps an EditForm holding two grids of fields and a
        /// right-aligned button row. Sequence numbers are constants in source order that Blazor's
        /// diff uses to match frames between renders, so a new field needs its own unused numbers
        /// rather than a renumbering of the others.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<EditForm>(2);
                dialogBuilder.AddAttribute(3, "Model", AccountNote);
                dialogBuilder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
                dialogBuilder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    // Connects the data annotation attributes on the view model to the form's
                    // EditContext, so submit validation and the field messages use them.
                    formBuilder.OpenComponent<DataAnnotationsValidator>(6);
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<MudGrid>(7);
                    formBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<MudItem>(9);
                        // Six of the grid's twelve columns, so the Id and account fields sit side
                        // by side.
                        gridBuilder.AddAttribute(10, "xs", 6);
                        gridBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            // Nullable so the Id box can be left empty, giving null for a note
                            // that has no Id yet.
                            itemBuilder.OpenComponent<MudTextField<int?>>(12);
                            itemBuilder.AddAttribute(13, "Label", _localizer["Id"]);
                            itemBuilder.AddAttribute(14, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(15, "Margin", Margin.Dense);
                            // For links this field to the Id property's validation messages; Value
                            // and ValueChanged form the two-way binding back into AccountNote.
                            itemBuilder.AddAttribute(16, "For", (Expression<Func<int?>>)(() => AccountNote.Id));
                            itemBuilder.AddAttribute(17, "Value", AccountNote.Id);
                            itemBuilder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => AccountNote.Id = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<MudItem>(19);
                        gridBuilder.AddAttribute(20, "xs", 6);
                        gridBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<int>>(22);
                            // Disabled because the account comes from the AccountId parameter, so
                            // the user sees it but cannot change it.
                            itemBuilder.AddAttribute(23, "Disabled", true);
                            itemBuilder.AddAttribute(24, "Label", _localizer["Account_Id"]);
                            itemBuilder.AddAttribute(25, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(26, "Margin", Margin.Dense);
                            itemBuilder.AddAttribute(27, "For", (Expression<Func<int>>)(() => AccountNote.AccountId));
                            itemBuilder.AddAttribute(28, "Value", AccountNote.AccountId);
                            itemBuilder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<int>(this, value => AccountNote.AccountId = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<MudGrid>(30);
                    formBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<MudItem>(32);
                        gridBuilder.AddAttribute(33, "xs", 12);
                        gridBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudTextField<string>>(35);
                            itemBuilder.AddAttribute(36, "Label", _localizer["Description"]);
                            itemBuilder.AddAttribute(37, "Class", "mt-4");
                            itemBuilder.AddAttribute(38, "Variant", Variant.Outlined);
                            itemBuilder.AddAttribute(39, "For", (Expression<Func<string>>)(() => AccountNote.Description));
                            itemBuilder.AddAttribute(40, "Margin", Margin.Dense);
                            itemBuilder.AddAttribute(41, "Value", AccountNote.Description);
                            itemBuilder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => AccountNote.Description = value));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenElement(43, "div");
                    formBuilder.AddAttribute(44, "class", "mt-4 d-flex justify-end");

                    formBuilder.OpenComponent<MudButton>(45);
                    formBuilder.AddAttribute(46, "Class", "form-cancel-btn");
                    // A plain click handler rather than a submit button, so cancelling skips
                    // validation.
                    formBuilder.AddAttribute(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                    formBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(49, _localizer["Cancel"]);
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<MudButton>(50);
                    formBuilder.AddAttribute(51, "Class", "form-submit-btn");
                    formBuilder.AddAttribute(52, "Color", Color.Primary);
                    // Submit type routes the click through EditForm, which validates before
                    // calling OnValidSubmit.
                    formBuilder.AddAttribute(53, "ButtonType", ButtonType.Submit);
                    formBuilder.AddAttribute(54, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(55, _localizer["Save"]);
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs once after the first parameters are set; a later change to AccountId on the same
        /// instance does not reach AccountNote.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AccountNote.AccountId = AccountId;
        }

        /// <summary>
        /// Ends the dialog with a canceled result; edits already written into AccountNote through
        /// the bindings are not undone here.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();

        /// <summary>
        /// Validates the EditContext again and closes with the edited note as the Ok result only
        /// when it passes; otherwise the dialog stays open showing the messages.
        /// </summary>
        private void OnValidSubmit(EditContext context)
        {
            if (context.Validate())
            {
                MudDialog.Close(DialogResult.Ok(AccountNote));
            }
        }
    }
}
