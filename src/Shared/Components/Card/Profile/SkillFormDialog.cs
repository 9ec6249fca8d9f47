/*
 * Renders a modal form for entering one skill name and hands the edited SkillViewModel back to
 * whoever opened the dialog. It runs inside a MudBlazor dialog, which supplies the
 * MudDialogInstance cascade. Cancel and a valid Save both end the dialog through that instance, so
 * the opener's awaited result is either cancelled or carries Model.
 */
using MudBlazor;

using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;

namespace BlazorCRM.Shared.Components.Card.Profile;

public class SkillFormDialog : ComponentBase
{
    #region dependency Area  
    /// <summary>
    /// Supplied by the dialog host when this component is opened through IDialogService; both
    /// Cancel and OnValidSubmit need it to close the dialog.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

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
    #endregion dependency Area 

    #region Parameter Area 
    /// <summary>
    /// Bound to the form and returned as the dialog's data; when the opener passes no value, each
    /// dialog instance starts with a fresh empty model.
    /// </summary>
    [Parameter]
    public SkillViewModel Model { get; set; } = new();
    #endregion Parameter Area   

    /// <summary>
    /// Builds the markup by hand with constant sequence numbers, which Blazor uses to match
    /// elements between renders, so each number must stay tied to its own call.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<EditForm>(2);
            dialogContent.AddAttribute(3, "Model", Model);
            dialogContent.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            dialogContent.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Checks the data annotations on the model, so EditForm invokes OnValidSubmit only
                // when they pass.
                form.OpenComponent<DataAnnotationsValidator>(6);
                form.CloseComponent();

                form.OpenComponent<MudItem>(8);
                form.AddAttribute(9, "xs", 12);
                form.AddAttribute(10, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenComponent<MudTextField<string>>(11);
                    field.AddAttribute(12, "Label", _localizer["Skill_Name"].Value);
                    field.AddAttribute(13, "Class", "mt-4");
                    field.AddAttribute(14, "Variant", Variant.Outlined);
                    // Lets the text field find and show the validation messages that belong to
                    // SkillName.
                    field.AddAttribute(15, "For", (Expression<Func<string>>)(() => Model.SkillName));
                    field.AddAttribute(16, "Margin", Margin.Dense);
                    // Value and ValueChanged form a manual two-way binding: each edit is written
                    // straight into Model, the same object returned on save.
                    field.AddAttribute(17, "Value", Model.SkillName);
                    field.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.SkillName = value));
                    field.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenElement(20, "div");
                form.AddAttribute(21, "class", "mt-4 d-flex justify-end");

                form.OpenComponent<MudButton>(22);
                form.AddAttribute(23, "Class", "form-cancel-btn");
                form.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                form.AddAttribute(25, "ChildContent", (RenderFragment)(text => text.AddContent(26, _localizer["Cancel"].Value)));
                form.CloseComponent();

                form.OpenComponent<MudButton>(28);
                form.AddAttribute(29, "Class", "form-submit-btn");
                form.AddAttribute(30, "Color", Color.Primary);
                // A submit button triggers the EditForm, which validates before calling
                // OnValidSubmit; Cancel is a plain click handler and skips validation.
                form.AddAttribute(31, "ButtonType", ButtonType.Submit);
                form.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, _localizer["Save"].Value)));
                form.CloseComponent();

                form.CloseElement();
            }));
            dialogContent.CloseComponent();
        }));
        builder.CloseComponent();
    }

    void Cancel() => MudDialog.Cancel();

    private void OnValidSubmit(EditContext context)
    {
        // Validates once more before closing; on success the opener receives Model through
        // DialogResult.Ok.
        if (context.Validate())
            MudDialog.Close(DialogResult.Ok<SkillViewModel>(Model));
    }


}
