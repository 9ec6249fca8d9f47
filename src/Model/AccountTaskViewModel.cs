/*
 * A task on an account with a required Name. The nullable Id lets [Required] reject a missing
 * value.
 */
using System.ComponentModel.DataAnnotations;

namespace BlazorCRM.Model
{
    public class AccountTaskViewModel
    {
        [Required]
        public int? Id { get; set; }
        public int AccountId { get; set; }
        [Required]
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
