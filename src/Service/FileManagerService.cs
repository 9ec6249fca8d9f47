/*
 * Hands file bytes from .NET to two page JavaScript functions: one receives the bytes as a stream
 * with the file name, the other the raw bytes with the file type. Both methods log a failure's
 * message to the console and rethrow it unchanged.
 */
namespace BlazorCRM.Service
{
    using Microsoft.JSInterop;
    using BlazorCRM.Model;

    public class FileManagerService : IFileManagerService
    {

        private readonly IJSRuntime _jsRuntime;
        public FileManagerService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async Task DownloadFile(FileData fileData)
        {
            try
            {
                // The using block disposes the stream reference once the awaited call returns.
                using (var streamRef = new DotNetStreamReference(stream: new MemoryStream(fileData.FileBytes)))
                {
                    await _jsRuntime.InvokeVoidAsync("downloadFileFromStream", fileData.FileName, streamRef);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public async Task OpenFile(FileData fileData)
        {
            try
            {
                await _jsRuntime.InvokeVoidAsync("openFileInNewTab", fileData.FileBytes, fileData.FileType);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
