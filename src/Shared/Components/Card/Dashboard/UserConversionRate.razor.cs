/*
 * Supplies a dashboard card with user conversion rate rows taken from a static data source,
 * clearing a loading flag once the attempt ends.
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

namespace BlazorCRM.Shared.Components.Card.Dashboard;
public partial class UserConversionRate
{
    [Inject] private IDialogService _dialog { get; set; } = default!;
    [Inject] private ISnackbar _snakBar { get; set; } = default!;
    [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
    [Inject] NavigationManager _navigator { get; set; } = default!;
    [Inject] ILocalStorageService _localStorage { get; set; } = default!;
    [Inject] IStringLocalizer<Resource> _localizer { get; set; } = default!;

    /// <summary>
    /// Starts as an empty list so the collection is not null before initialization assigns the
    /// data.
    /// </summary>
    public IList<UserConversionRateViewModel> userConversionRates = new List<UserConversionRateViewModel>();
    public bool isLoading = true;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            userConversionRates= Data.DataService.UserConversionRateViewModelData;

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        finally
        {
            // Runs whether the assignment succeeds or throws, so the loading state ends either
            // way; after a failure the list stays empty.
            isLoading= false;
        }
    }
   
}
