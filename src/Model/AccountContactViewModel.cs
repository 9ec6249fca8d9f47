/*
 * The contact emails linked to one account; the list starts out empty.
 */
namespace BlazorCRM.Model
{
    public class AccountContactViewModel
    {
        public int AccountId { get; set; }
        public List<string> ContactsEmail { get; set; } = new List<string>();
    }
}
