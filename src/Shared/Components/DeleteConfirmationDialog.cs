/*
 * Renders a confirmation dialog showing ContentText, with Cancel and Delete buttons. It must be
 * opened through the dialog service, so that the surrounding MudDialogProvider cascades the dialog
 * instance that the buttons close. The caller awaits the dialog's result and deletes only when the
 * result is not canceled: Cancel yields a canceled result, and Delete closes with Ok(true).
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components
{
    public class DeleteConfirmationDialog : ComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; } = default!;
        [Inject] private ISnackbar _snakBar { get; set; } = default!;
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
        [Inject] private NavigationManager _navigator { get; set; } = default!;
        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        /// <summary>
        /// Supplied by the dialog provider when the dialog is opened through the dialog service.
        /// Placing this component directly in markup leaves it unset, and both buttons would then
        /// fail.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = default!;

        /// <summary>
        /// The message to show, normally passed in the dialog parameters by name. If it is null,
        /// the dialog shows empty text.
        /// </summary>
        [Parameter] public string ContentText { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(2);
                content.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, ContentText)));
                content.CloseComponent();
            }));
            builder.AddAttribute(5, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(6);
                // Cancel marks the result as canceled, so the caller skips the delete.
                actions.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MudDialog.Cancel()));
                actions.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, _localizer["Cancel"].Value)));
                actions.CloseComponent();

                actions.OpenComponent<MudButton>(10);
                actions.AddAttribute(11, "Color", Color.Error);
                actions.AddAttribute(12, "Variant", Variant.Filled);
                // The only path that confirms: the caller reads Data as true. A red filled button
                // marks this as the destructive choice.
                actions.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MudDialog.Close(DialogResult.Ok(true))));
                actions.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, _localizer["Delete"].Value)));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
