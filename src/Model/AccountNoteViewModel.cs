/*
 * A note on an account. Id is nullable so that [Required] can catch an unset value.
 */
using System.ComponentModel.DataAnnotations;

namespace BlazorCRM.Model
{
    public class AccountNoteViewModel
    {
        [Required]
        public int? Id { get; set; }
        public int AccountId { get; set; }
        [Required]
        public string Description { get; set; }
    }
}
