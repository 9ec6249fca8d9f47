/*
 * An uploaded file's name, type, size and content bytes, all held in memory.
 */
namespace BlazorCRM.Model
{
    public class FileData
    {
        public string FileName { get; set; }
        public string FileType { get; set; }
        /// <summary>Size in MB.</summary>
        public double FileSize { get; set; }
        public byte[] FileBytes { get; set; }
    }
}
