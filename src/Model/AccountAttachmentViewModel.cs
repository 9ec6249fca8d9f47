/*
 * An attachment linking file data and its update time to an account through AccountId.
 */
namespace BlazorCRM.Model
{
    public class AccountAttachmentViewModel
    {
        public int Id { get; set; }
        public int AccountId { get; set; }
        public FileData File { get; set; }
        public DateTime UpdadedDate { get; set; }
    }
}
