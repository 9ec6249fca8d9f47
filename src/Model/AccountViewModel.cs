/*
 * An account's contact and address details, with AccountName, AccountNumber and PrimaryContact
 * required by validation. AccountNumber is nullable so that an empty field fails [Required]
 * instead of passing as zero. Other models refer to it through AccountId.
 */
using System.ComponentModel.DataAnnotations;

namespace BlazorCRM.Model
{
    public class AccountViewModel
    {
        [Required]
        public string AccountName { get; set; }
        [Required]
        public int? AccountNumber { get; set; }
        [Required]
        public string PrimaryContact { get; set; }
        public string SecondaryContact { get; set; }
        public string PrimaryPhone { get; set; }
        public string SecondaryPhone { get; set; }
        public string Fax { get; set; }
        public string Website { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
    }
}
