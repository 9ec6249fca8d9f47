/*
 * Shows the attachments of one account in a MudBlazor table that is built by hand through
 * RenderTreeBuilder instead of markup. On initialization it filters the shared
 * DataService.AccountAttachmentViewModelData list by AccountId into AccountAttachments, and the
 * table binds to that list. Uploads and deletions change both the local list and the shared list,
 * so the two hold the same items. Each row can open, download or delete its file: open and
 * download go through the injected file manager service, and delete asks for confirmation in a
 * dialog first. Failures are reported to the user as snackbar messages.
 */
using BlazorCRM.Data;
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using BlazorCRM.Service;
using BlazorCRM.Shared.Components;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace BlazorCRM.Pages.Accounts;

public class AccountDetailsAttachmentTable : ComponentBase
{
     /// <summary>
     /// Starts true so the table shows its loading state until the finally block in
     /// OnInitializedAsync clears it, which happens even if the filtering throws.
     /// </summary>
     public bool loadingAccount = true;
     [Inject] private IFileManagerService _fileManagerService { get; set; }
     [Inject] private IDialogService _dialog { get; set; }
     [Inject] private ISnackbar _snakBar { get; set; }
     [Inject] private IClientPreferenceService _clientPreferenceService { get; set; }
     [Inject] private NavigationManager _navigator { get; set; }
     [Inject] private ILocalStorageService _localStorage { get; set; }
     [Inject] private IStringLocalizer<Resource> _localizer { get; set; }

    [Parameter]
    public int AccountId { get; set; }
    /// <summary>
    /// Stays null until OnInitializedAsync assigns it, and stays null if that query throws.
    /// </summary>
    public List<AccountAttachmentViewModel> AccountAttachments { get; set; }

    /// <summary>
    /// Each picked file is added here before its stream is read, so the list also holds files whose
    /// upload then failed.
    /// </summary>
    private IList<IBrowserFile> files = new List<IBrowserFile>();

    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can match frames between renders.
    /// Each nested fragment gets its own builder, so numbering starts again at 0 inside it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<AccountAttachmentViewModel>>(0);
        builder.AddAttribute(1, "Loading", loadingAccount);
        builder.AddAttribute(2, "Items", AccountAttachments);
        builder.AddAttribute(3, "Hover", true);
        builder.AddAttribute(4, "ToolBarContent", (RenderFragment)RenderToolBar);
        builder.AddAttribute(5, "HeaderContent", (RenderFragment)RenderHeader);
        builder.AddAttribute(6, "NoRecordsContent", (RenderFragment)RenderNoRecords);
        // MudTable calls this with each row item, and the returned fragment passes that item on to
        // RenderRow.
        builder.AddAttribute(7, "RowTemplate", (RenderFragment<AccountAttachmentViewModel>)(context => rowBuilder => RenderRow(rowBuilder, context)));
        builder.AddAttribute(8, "PagerContent", (RenderFragment)RenderPager);
        builder.CloseComponent();
    }

    private void RenderToolBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "Typo", Typo.h6);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, _localizer["Attachments"].Value)));
        builder.CloseComponent();

        // The upload component calls UploadFiles with the picked files, and its activator button
        // opens the picker.
        builder.OpenComponent<MudFileUpload<IReadOnlyList<IBrowserFile>>>(3);
        builder.AddAttribute(4, "FilesChanged", EventCallback.Factory.Create<IReadOnlyList<IBrowserFile>>(this, UploadFiles));
        builder.AddAttribute(5, "ActivatorContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudButton>(0);
            b.AddAttribute(1, "Class", "ml-2");
            b.AddAttribute(3, "Color", MudBlazor.Color.Success);
            b.AddAttribute(4, "StartIcon", Icons.Material.Filled.AddCircleOutline);
            b.AddAttribute(6, "ChildContent", (RenderFragment)(c => c.AddContent(0, _localizer["New_Attachments"].Value)));
            b.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudSpacer>(6);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        // Each sortable header uses its base sequence plus 0 to 2, so the bases are spaced by 10
        // to keep them apart from each other and from the Action column at 30.
        RenderSortableHeader(builder, 0, x => x.File.FileName, "File_Name");
        RenderSortableHeader(builder, 10, x => x.File.FileSize, "File_Size_MB");
        RenderSortableHeader(builder, 20, x => x.UpdadedDate, "Uploaded_Date");

        builder.OpenComponent<MudTh>(30);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudItem>(0);
            b.AddAttribute(1, "Class", "d-flex justify-end align-center px-8");
            b.AddAttribute(2, "ChildContent", (RenderFragment)(c => c.AddContent(0, _localizer["Action"].Value)));
            b.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The sortBy selector gives MudTableSortLabel the value to sort on. For the size column that
    /// is the numeric FileSize, not the formatted text.
    /// </summary>
    private void RenderSortableHeader(RenderTreeBuilder builder, int sequence, Func<AccountAttachmentViewModel, object> sortBy, string titleKey)
    {
        builder.OpenComponent<MudTh>(sequence);
        builder.AddAttribute(sequence + 1, "Class", "pl-5");
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudTableSortLabel<AccountAttachmentViewModel>>(0);
            b.AddAttribute(1, "SortBy", sortBy);
            b.AddAttribute(2, "ChildContent", (RenderFragment)(c => c.AddContent(0, _localizer[titleKey].Value)));
            b.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderNoRecords(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "Typo", Typo.h5);
        builder.AddAttribute(2, "Class", "mud-text-secondary mt-16 mb-16");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, _localizer["No_Attachments"].Value)));
        builder.CloseComponent();
    }

    private void RenderRow(RenderTreeBuilder builder, AccountAttachmentViewModel context)
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddAttribute(1, "Class", "pl-5");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, context.File.FileName)));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(3);
        builder.AddAttribute(4, "Class", "pl-5");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(b => b.AddContent(0, GetFileSize(context.File.FileSize))));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(6);
        builder.AddAttribute(7, "Class", "pl-5");
        // "D" is the long date pattern of the current culture, and .Date drops the time of day.
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(b => b.AddContent(0, context.UpdadedDate.Date.ToString("D"))));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(9);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<MudItem>(0);
            b.AddAttribute(1, "Class", "d-flex justify-end align-center");
            b.AddAttribute(2, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<MudIconButton>(0);
                c.AddAttribute(1, "Size", MudBlazor.Size.Small);
                c.AddAttribute(2, "Icon", Icons.Material.Filled.FileOpen);
                // Each lambda captures its own row's context, so the buttons act on that row's
                // item only.
                c.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAttachment(context.File)));
                c.CloseComponent();

                c.OpenComponent<MudIconButton>(4);
                c.AddAttribute(5, "Size", MudBlazor.Size.Small);
                c.AddAttribute(6, "Icon", Icons.Material.Filled.Download);
                c.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadAttachment(context.File)));
                c.CloseComponent();

                c.OpenComponent<MudIconButton>(8);
                c.AddAttribute(9, "Size", MudBlazor.Size.Small);
                c.AddAttribute(10, "Icon", Icons.Material.Filled.Delete);
                // Only the Id is passed, and DeleteAttachment looks the item up again in
                // AccountAttachments.
                c.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteAttachment(context.Id)));
                c.CloseComponent();
            }));
            b.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderPager(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTablePager>(0);
        builder.AddAttribute(1, "RowsPerPageString", _localizer["Rows_Per_Page"].Value);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // ToList builds a new list, but its elements are the same objects as in the shared
            // list. Because of that, Remove on both lists in DeleteAttachment finds the same item.
            AccountAttachments = DataService.AccountAttachmentViewModelData.Where(x => x.AccountId == AccountId).ToList();
        }
        catch(Exception e)
        {
            // The error is only written to the console, and the user sees no message.
            Console.WriteLine(e.Message);
        }
        finally
        {
            loadingAccount = false;
        }
       
    }

    private async Task UploadFiles(IReadOnlyList<IBrowserFile> uploadedFiles)
    {

        foreach (var file in uploadedFiles)
        {
            try
            {
                files.Add(file);
                using var memoryStream = new MemoryStream();
                // The limit is 10 * 1024 * 1024 = 10,485,760 bytes. Reading a larger file fails,
                // and the catch below reports it with the size message when the failure is an
                // IOException.
                await file.OpenReadStream(maxAllowedSize: 10 * 1024 * 1024).CopyToAsync(memoryStream);
                // Id is a non-negative random int. FileSize is in megabytes: for example 2,621,440
                // bytes / 1024 / 1024 = 2.5. UpdadedDate is local time.
                AccountAttachments.Add(new AccountAttachmentViewModel {
                    Id = new Random().Next(),
                    AccountId = AccountId,
                    File = new FileData { 
                        FileName = file.Name, 
                        FileSize =  file.Size / 1024.0 / 1024.0, 
                        FileType = file.ContentType,
                        FileBytes = memoryStream.ToArray(),
                    },
                    UpdadedDate = DateTime.Now,
                });
                // [^1] is the item that was just added, so the same object goes into the shared
                // list.
                DataService.AccountAttachmentViewModelData.Add(AccountAttachments[^1]);
            }
            catch (Exception ex)
            {
                // An IOException is reported as a size problem, and any other exception gets a
                // generic message naming the file. The loop then goes on with the next file.
                if(ex is IOException)
                    _snakBar.Add($"\"{file.Name}\" failed to upload. File must be less than 10MB.", Severity.Error);
                    else
                        _snakBar.Add($"{file.Name} upload failed.", Severity.Error);
            }
        }

        
    }

    /// <summary>
    /// Sizes up to 0.01 MB show as "0.01", so a 0.004 MB file does not round away to no digits.
    /// Larger values are rounded to at most two decimals with trailing zeros dropped and no leading
    /// zero: 2.5 gives "2.5", 3.0 gives "3" and 0.5 gives ".5".
    /// </summary>
    private string GetFileSize(double size)
    {
        if (size <= 0.01)
            return "0.01";
        return size.ToString("#.##");
    }

    private async Task OpenAttachment(FileData file)
    {
        try
        {
            // Any exception from the service is replaced by the localized Global_Error snackbar.
            await _fileManagerService.OpenFile(file);
        }
        catch (Exception)
        {
            _snakBar.Add(_localizer["Global_Error"], Severity.Error);
        }
    }
    private async Task DownloadAttachment(FileData file)
    {
        try
        {
            // Errors are handled the same way as in OpenAttachment.
            await _fileManagerService.DownloadFile(file);
        }
        catch (Exception)
        {
            _snakBar.Add(_localizer["Global_Error"], Severity.Error);
        }
    }

    private async Task DeleteAttachment(int id)
    {
        // The item is looked up before the dialog opens. If no item has that Id, the dialog still
        // appears, and the error is shown only after confirmation.
        var accountAttachment = AccountAttachments
            .Where(x => x.Id == id)
            .FirstOrDefault();
        var dialog = _dialog.Show<DeleteConfirmationDialog>(_localizer["Delete"]);
        var result = await dialog.Result;
        // Cancelling leaves both lists unchanged.
        if (!result.Canceled)
        {
            if (accountAttachment != null)
            {
                // Removes by reference from both lists. This works because uploads and the initial
                // filter put the same object into each list.
                AccountAttachments.Remove(accountAttachment);
                DataService.AccountAttachmentViewModelData.Remove(accountAttachment);
                _snakBar.Add(_localizer["Item_Deleted"], Severity.Success);
            }
            else
            {
                _snakBar.Add(_localizer["Global_Error"], Severity.Error);
            }

        }
    }
   
}
