/*
 * Shows the tasks of one account in a MudBlazor table whose whole render tree is built in code. On
 * initialization the matching entries are copied from the shared
 * Data.DataService.AccountTaskViewModelData list into AccountTasks, which the table binds to. The
 * toolbar button and each row's edit and delete buttons open dialogs. When a dialog is not
 * canceled, the handler changes both AccountTasks and the shared list so the two stay in step,
 * then reports the outcome in a snackbar. The loadingAccount flag drives the table's loading
 * indicator.
 */
using BlazorCRM.Helper;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BlazorCRM.Pages.Accounts
{
    public class AccountDetailsTaskTable : ComponentBase
    {
        /// <summary>
        /// Selects which tasks are loaded and is passed on to the add and edit dialogs. Filtering
        /// happens only in OnInitializedAsync, which Blazor runs once per component instance, so a
        /// later change to this value does not refilter the table.
        /// </summary>
        [Parameter] public int AccountId { get; set; }

        /// <summary>
        /// Stays null until OnInitializedAsync assigns it. It holds the same object references as
        /// the shared list, and the edit and delete handlers rely on that because they find items
        /// in the shared list by reference.
        /// </summary>
        public IList<AccountTaskViewModel> AccountTasks { get; set; }

        [Inject] private IDialogService _dialog { get; set; }
        [Inject] private ISnackbar _snakBar { get; set; }
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; }
        [Inject] private NavigationManager _navigator { get; set; }
        [Inject] private ILocalStorageService _localStorage { get; set; }
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; }

        /// <summary>
        /// Sequence numbers must stay fixed literals for each position, because Blazor compares
        /// them between renders to diff the tree. They should not be computed or reordered when
        /// markup is added.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<AccountTaskViewModel>>(0);
            // Shows the table's loading state until initialization clears loadingAccount.
            builder.AddAttribute(1, "Loading", loadingAccount);
            builder.AddAttribute(2, "Items", AccountTasks);
            builder.AddAttribute(3, "Hover", true);
            builder.AddAttribute(4, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudText>(5);
                toolbar.AddAttribute(6, "Typo", Typo.h6);
                toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, _localizer["Tasks"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudButton>(10);
                toolbar.AddAttribute(11, "Class", "ml-2");
                toolbar.AddAttribute(12, "Color", Color.Success);
                toolbar.AddAttribute(13, "StartIcon", Icons.Material.Filled.AddCircleOutline);
                toolbar.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAddTaskViewModelDialog(AccountId)));
                toolbar.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, _localizer["New_Task"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MudSpacer>(18);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(19, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(20);
                header.AddAttribute(21, "Class", "pl-5");
                header.AddAttribute(22, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudTableSortLabel<AccountTaskViewModel>>(23);
                    // Only the Name column gets a sort label, so it is the only column users can
                    // sort by.
                    cell.AddAttribute(24, "SortBy", new Func<AccountTaskViewModel, object>(x => x.Name));
                    cell.AddAttribute(25, "ChildContent", (RenderFragment)(label => label.AddContent(26, _localizer["Name"].Value)));
                    cell.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudTh>(28);
                header.AddAttribute(29, "ChildContent", (RenderFragment)(cell => cell.AddContent(30, _localizer["Id"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(32);
                header.AddAttribute(33, "ChildContent", (RenderFragment)(cell => cell.AddContent(34, _localizer["Description"].Value)));
                header.CloseComponent();

                header.OpenComponent<MudTh>(36);
                header.AddAttribute(37, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudItem>(38);
                    cell.AddAttribute(39, "Class", "d-flex justify-end align-center px-2");
                    cell.AddAttribute(40, "ChildContent", (RenderFragment)(item => item.AddContent(41, _localizer["Action"].Value)));
                    cell.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.AddAttribute(42, "NoRecordsContent", (RenderFragment)(empty =>
            {
                empty.OpenComponent<MudText>(43);
                empty.AddAttribute(44, "Typo", Typo.h5);
                empty.AddAttribute(45, "Class", "mud-text-secondary mt-16 mb-16");
                empty.AddAttribute(46, "ChildContent", (RenderFragment)(text => text.AddContent(47, _localizer["No_Tasks"].Value)));
                empty.CloseComponent();
            }));
            // Each item in AccountTasks arrives as context, and the buttons below capture that
            // row's task.
            builder.AddAttribute(48, "RowTemplate", (RenderFragment<AccountTaskViewModel>)(context => row =>
            {
                row.OpenComponent<MudTd>(49);
                row.AddAttribute(50, "Class", "pl-5");
                row.AddAttribute(51, "ChildContent", (RenderFragment)(cell => cell.AddContent(52, context.Name)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(54);
                row.AddAttribute(55, "ChildContent", (RenderFragment)(cell => cell.AddContent(56, context.Id)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(58);
                row.AddAttribute(59, "ChildContent", (RenderFragment)(cell => cell.AddContent(60, context.Description)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(62);
                row.AddAttribute(63, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudItem>(64);
                    cell.AddAttribute(65, "Class", "d-flex justify-end align-center");
                    cell.AddAttribute(66, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudIconButton>(67);
                        item.AddAttribute(68, "Size", Size.Small);
                        item.AddAttribute(69, "Icon", Icons.Material.Filled.Edit);
                        // A null Id becomes -1. EditTask and DeleteTask treat -1 as "no task" and
                        // return without opening a dialog.
                        item.AddAttribute(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditTask(context.Id ?? -1, AccountId)));
                        item.CloseComponent();

                        item.OpenComponent<MudIconButton>(72);
                        item.AddAttribute(73, "Size", Size.Small);
                        item.AddAttribute(74, "Icon", Icons.Material.Filled.Delete);
                        item.AddAttribute(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTask(context.Id ?? -1)));
                        item.CloseComponent();
                    }));
                    cell.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.AddAttribute(76, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(77);
                pager.AddAttribute(78, "RowsPerPageString", _localizer["Rows_Per_Page"].Value);
                pager.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // ToList creates a new list, so adding to or removing from AccountTasks leaves the
                // shared list untouched. For that reason every handler updates both lists
                // explicitly.
                AccountTasks = Data.DataService.AccountTaskViewModelData.Where(x => x.AccountId == AccountId).ToList();
            }
            catch (Exception ex)
            {
                // If filtering throws, AccountTasks stays null and only the message is written to
                // the console.
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Runs on success and on failure alike, so the loading indicator always clears.
                loadingAccount = false;
            }
        }

        private async Task EditTask(int Id, int AccountId)
        {
            if (Id != -1)
            {
                // If no task has this Id, selectedItem is null.
                var selectedItem = AccountTasks.Where(x => x.Id == Id).FirstOrDefault();
                // The dialog receives the result of Clone, not the displayed item. selectedItem is
                // kept so that both lists can be searched for it by reference after the dialog
                // closes.
                var task = CloneInstance.Clone<AccountTaskViewModel>(selectedItem);

                // The local position is read before the dialog opens. The slot at this index is
                // replaced later.
                var index = AccountTasks.IndexOf(selectedItem);

                var parameters = new DialogParameters { { "AccountTask", task }, { "AccountId", AccountId } };

                var result = await _dialog.Show<AccountTaskFormDialog>(_localizer["Edit"], parameters, _dialogOption).Result;
                if (!result.Canceled)
                {
                    var resultTask = result.Data as AccountTaskViewModel;

                    // The dialog must return the same Id that was edited. For example, if Id 7 is
                    // edited and the dialog returns Id 8, an Invalid_Id error is shown and neither
                    // list changes.
                    if (resultTask.Id == Id)
                    {
                        AccountTasks[index] = resultTask;
                        // The shared list is searched for selectedItem by reference, not by Id.
                        // Afterwards both lists point to the same resultTask object.
                        Data.DataService.AccountTaskViewModelData[Data.DataService.AccountTaskViewModelData.IndexOf(selectedItem)] = resultTask;

                        _snakBar.Add(_localizer["Item_Updated"], Severity.Success);
                    }
                    else
                    {
                        _snakBar.Add(_localizer["Invalid_Id"], Severity.Error);
                    }
                }
            }
        }

        private async Task DeleteTask(int Id)
        {
            if (Id != -1)
            {
                var paramaters = new DialogParameters();
                var task = AccountTasks.Where(x => x.Id == Id).FirstOrDefault();

                // The confirmation text is the localized "Delete" word followed by the task's
                // name.
                paramaters.Add("ContentText", _localizer["Delete"] + " " + task.Name);

                var result = await _dialog.Show<Shared.Components.DeleteConfirmationDialog>(_localizer["Delete"], paramaters).Result;
                if (!result.Canceled)
                {
                    // After the dialog closes, this checks again that a task with this Id is still
                    // in AccountTasks. If it is not, a generic error is shown and nothing is
                    // removed.
                    if (AccountTasks.Where(x => x.Id == Id).FirstOrDefault() is not null)
                    {
                        // Removes the captured task by reference from the local list, then from
                        // the shared list.
                        AccountTasks.Remove(task);
                        Data.DataService.AccountTaskViewModelData.Remove(task);

                        _snakBar.Add(_localizer["Item_Deleted"], Severity.Success);
                    }
                    else
                    {
                        _snakBar.Add(_localizer["Global_Error"], Severity.Error);
                    }
                }
            }
        }

        private async Task OpenAddTaskViewModelDialog(int AccountId)
        {
            var parameters = new DialogParameters { { "AccountId", AccountId } };
            var result = await _dialog.Show<AccountTaskFormDialog>(_localizer["New_Task"], parameters, _dialogOption).Result;
            if (!result.Canceled)
            {
                var newTask = result.Data as AccountTaskViewModel;

                // Duplicate Ids are checked only against this account's tasks, not against the
                // whole shared list. For example, with existing Ids 1 and 2, a new task with Id 2
                // shows Id_Exist and is not added.
                if (AccountTasks.Any(c => c.Id == newTask.Id) is not true)
                {
                    // The new task is added to both lists, so the shared list keeps it after this
                    // component is gone.
                    AccountTasks.Add(newTask);
                    Data.DataService.AccountTaskViewModelData.Add(newTask);

                    _snakBar.Add(_localizer["Item_Added"], Severity.Success);
                }
                else
                {
                    _snakBar.Add(_localizer["Id_Exist"], Severity.Error);
                }
            }
        }

        /// <summary>
        /// Used by the add and edit dialogs only. They open at medium width stretched to full
        /// width, show a close button, and ignore clicks on the backdrop. The delete confirmation
        /// dialog is shown with default options.
        /// </summary>
        DialogOptions _dialogOption = new() { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false, CloseButton = true };

        /// <summary>
        /// Starts as true so that the table shows its loading state until OnInitializedAsync
        /// finishes.
        /// </summary>
        public bool loadingAccount = true;
    }
}
