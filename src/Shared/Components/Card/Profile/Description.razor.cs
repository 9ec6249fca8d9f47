/*
 * Code-behind for a profile description card that holds a user profile model supplied by its
 * parent. On submit it shows a localized success notice, then hands the same model back to the
 * parent through a callback.
 */
using System;
using System.Threading.Tasks;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared.Components.Card.Profile
{
    public partial class Description
    {
        #region Page Parameters
		#endregion

        #region Page Injects
		// Medium Services
		[Inject] IDialogService _dialog {get;set;}
		[Inject] ISnackbar _snakBar {get;set;}
		
		// System Services
        [Inject] IClientPreferenceService _clientPreferenceService { get; set; }
		[Inject] NavigationManager _navigator {get;set;}
        [Inject] ILocalStorageService _localStorage {get;set;}
        #endregion

        #region Page Properties
        /// <summary>
        /// Set by the parent; Submit passes this same instance back unchanged.
        /// </summary>
        [Parameter] public UserProfileViewModel Model {get;set;}
        /// <summary>
        /// If the parent binds no handler, invoking this completes without effect.
        /// </summary>
        [Parameter] public EventCallback<UserProfileViewModel> onModelChange { get; set; }
        [Inject] private IStringLocalizer<BlazorCRM.Resources.Resource> _localizer { get; set; }
        #endregion

		#region Page return output holder
		#endregion

        #region Page Local methods
        public async Task Submit()
        {
            // The notice is added before the callback runs, so it shows no matter what the
            // parent's handler does.
            _snakBar.Add(_localizer["Item_Updated"], Severity.Success);
            await onModelChange.InvokeAsync(Model);
        }
        #endregion
    }
}
