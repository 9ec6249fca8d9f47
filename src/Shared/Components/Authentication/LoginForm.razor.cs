/*
 * Checks a login attempt against the one account held in browser local storage, then navigates
 * home or shows a localized error.
 */
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Runtime.CompilerServices;
using BlazorCRM.Model;
using Microsoft.Extensions.Localization;
using BlazorCRM.Infrastructure;

namespace BlazorCRM.Shared.Components.Authentication;
public partial class LoginForm
{
    [Inject] private IDialogService _dialog { get; set; } = default!;
    [Inject] private ISnackbar _snakBar { get; set; } = default!;
    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] NavigationManager _navigator { get; set; } = default!;
    [Inject] ILocalStorageService _localStorage { get; set; } = default!;
    [Inject] IStringLocalizer<Resource> _localizer { get; set; } = default!;


    public LoginRequest _userLogin = new ();

    public async Task Submit()
    {
        // When nothing is stored under RegisterForm's key the result is null, which falls to the
        // error branch.
        var account = await _localStorage.GetItemAsync<CreateAccount>(RegisterForm.AccountStorageKey);
        // Hashes the entered password with the stored password's text before its first '.', then
        // requires an exact match with the stored value.
        if (account != null && account.Email == _userLogin.Email && account.Password == RegisterForm.HashPassword(_userLogin.Password, account.Password?.Split('.')[0]))
        {
            _navigator.NavigateTo("/");
        }
        else
        {
            _snakBar.Add(_localizer["Invalid_Login"], Severity.Error);
        }
    }
}
