/*
 * Serves the /login route inside AuthLayout and renders a single LoginForm component with no
 * parameters, so all sign-in fields and behaviour are defined by that child component.
 */
using Blazored.LocalStorage;
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using BlazorCRM.Shared;
using BlazorCRM.Shared.Components.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using MudBlazor.Services;

namespace BlazorCRM.Pages.Authentication
{
    [Route("/login")]
    [Layout(typeof(AuthLayout))]
    public class Login : ComponentBase
    {
        #region Properties                              

        [Inject] IDialogService _dialog { get; set; }
        [Inject] ISnackbar _snakBar { get; set; }
        [Inject] IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] NavigationManager _navigator { get; set; }

        [Inject] ILocalStorageService _localStorage { get; set; }

        [Inject] IStringLocalizer<Resource> _localizer { get; set; }


        #endregion

        /// <summary>
        /// Builds the render tree by hand rather than from Razor markup; the one component frame
        /// uses sequence number 0 and is closed immediately because LoginForm gets no attributes or
        /// child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LoginForm>(0);
            builder.CloseComponent();
        }
    }
}
