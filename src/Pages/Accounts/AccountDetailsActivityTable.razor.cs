/*
 * Code-behind for a component that shows one account's activities and lets the user add, edit and
 * delete them. On initialization it copies the matching entries from the shared
 * `DataService.AccountsActivityViewModelData` list into `AccountActivities`. Each later change
 * opens a MudBlazor dialog, applies the result to both the local list and the shared list so the
 * two stay in step, and reports the outcome with a snackbar. The handlers work on
 * `AccountActivities`, so they rely on initialization having filled it.
 */
using BlazorCRM.Model;
using BlazorCRM.Shared.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Blazored.LocalStorage;
using BlazorCRM.Infrastructure;
using BlazorCRM.Helper;
using Microsoft.Extensions.Localization;
using BlazorCRM.Resources;
using BlazorCRM.Data;

namespace BlazorCRM.Pages.Accounts;
public partial class AccountDetailsActivityTable
{
    [Inject]
    private IDialogService _dialog { get; set; }
    [Inject]
    private ISnackbar _snakBar { get; set; }
    [Inject]
    private IClientPreferenceService _clientPreferenceService { get; set; }
    [Inject]
    private NavigationManager _navigator { get; set; }
    [Inject] private ILocalStorageService _localStorage { get; set; }
    [Inject] private IStringLocalizer<Resource> _localizer { get; set; }
    [Parameter]
    public int AccountId { get; set; }

    public IList<AccountActivityViewModel> AccountActivities { get; set; }
    public bool loadingAccount = true;
    /// <summary>
    /// Shared by the add and edit dialogs: small and full width, not closed by a backdrop click,
    /// with a close button.
    /// </summary>
    private DialogOptions _dialogOption = new()
    {
        MaxWidth = MaxWidth.Small,
        FullWidth = true,
        BackdropClick = false,
        CloseButton = true
    };

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // `ToList` builds a separate list, so adding or removing here does not touch the
            // shared list; that is why every handler updates both.
            AccountActivities = DataService.AccountsActivityViewModelData.Where(x => x.AccountId == AccountId).ToList();
        }
        catch(Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        finally
        {
            // Runs even if filtering throws, so the loading state always ends; `AccountActivities`
            // then stays null.
            loadingAccount = false;
        }
    }

    private async Task EditActivity(int Id, int AccountId)
    {

        var selectedItem = AccountActivities.Where(x => x.Id == Id).FirstOrDefault();
        var itemToUpdate = selectedItem.Clone();
        var selectedItemIndex = AccountActivities.IndexOf(selectedItem);
        DialogParameters data = new DialogParameters()
        {
            [nameof(AccountActivityFormDialog.AccountActivity)] = itemToUpdate,
            [nameof(AccountActivityFormDialog.AccountId)] = AccountId
        };
        var result = await _dialog.Show<AccountActivityFormDialog>(_localizer["Edit"], data, _dialogOption).Result;
        if (!result.Canceled)
        {
            try
            {
                var updatedItem = result.Data as AccountActivityViewModel;
                AccountActivities[selectedItemIndex] = updatedItem;
                // The shared list is searched for the original item, not the edited one, because
                // that is the entry it holds.
                DataService.AccountsActivityViewModelData[DataService.AccountsActivityViewModelData.IndexOf(selectedItem)] = updatedItem;
                _snakBar.Add(_localizer["Item_Updated"], Severity.Success);
            }
            catch (Exception)
            {
                _snakBar.Add(_localizer["Global_Error"], Severity.Error);
            }
        }
    }

    private async Task DeleteActivity(int Id)
    {
        var parameters = new DialogParameters();
        var AccountActivity = AccountActivities.Where(x => x.Id == Id).FirstOrDefault();

        // Confirmation text is the localized "Delete" followed by the activity's title.
        parameters.Add("ContentText", $"{_localizer["Delete"]} {AccountActivity.Title}");

        var result = await _dialog.Show<DeleteConfirmationDialog>(_localizer["Delete"], parameters).Result;
        if (!result.Canceled)
        {
        
            // The lookup runs again after the dialog closes; if nothing matches, an error snackbar
            // is shown and neither list changes.
            if (AccountActivities.Where(x => x.Id == Id).FirstOrDefault() is not null)
            {
                AccountActivities.Remove(AccountActivity);
                DataService.AccountsActivityViewModelData.Remove(AccountActivity);
                _snakBar.Add(_localizer["Item_Deleted"], Severity.Success);
            }
            else
            {
                _snakBar.Add(_localizer["Global_Error"], Severity.Error);
            }
        }
    }

    private async Task OpenAddActivityViewModelDialog(int AccountId)
    {
        DialogParameters data = new DialogParameters()
        {
            [nameof(AccountActivityFormDialog.AccountId)] = AccountId
        };
        var result = await _dialog.Show<AccountActivityFormDialog>(_localizer["New_Activity"], data, _dialogOption).Result;

        if (!result.Canceled)
        {
            // `as` yields null when the dialog returns data of another type.
            var item = result.Data as AccountActivityViewModel;
            try
            {
                AccountActivities.Add(item);
                DataService.AccountsActivityViewModelData.Add(item);
                _snakBar.Add(_localizer["Item_Added"], Severity.Success);
            }
            catch (Exception)
            {
                _snakBar.Add(_localizer["Global_Error"], Severity.Error);
            }
        }
    }
}
