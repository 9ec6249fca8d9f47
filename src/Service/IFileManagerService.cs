/*
 * Declares async download and open actions on a FileData.
 */
using BlazorCRM.Model;

namespace BlazorCRM.Service
{
    public interface IFileManagerService
    {
        Task DownloadFile(FileData fileData);
        Task OpenFile(FileData fileData);
    }
}
