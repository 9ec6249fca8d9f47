/*
 * An activity tied to an account through AccountId, with a required Title, a kind and a From–To
 * time span.
 */
using System.ComponentModel.DataAnnotations;

namespace BlazorCRM.Model
{
    public enum ActivityType
    {
        Call,
        Email,
        Meeting
    }

    public class AccountActivityViewModel
    {
        public int Id { get; set; }
        public int AccountId { get; set; }
        [Required]
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Defaults to Call, the enum's first member, when not set.
        /// </summary>
        public ActivityType Type { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
