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
                var byteArray = fileData.FileBytes;
                var fileName = fileData.FileName;
                using (var streamRef = new DotNetStreamReference(stream: new MemoryStream(byteArray)))
                {
                    await _jsRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async Task OpenFile(FileData fileData)
        {
            try
            {
                var byteArray = fileData.FileBytes;
                var fileType = fileData.FileType;
                await _jsRuntime.InvokeVoidAsync("openFileInNewTab", fileData.FileBytes, fileType);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
