/*
 * A contact with a required FirstName and Email. The phone is kept as a separate CountryCode and
 * PhoneNumber, and the address as City, State and Country text.
 */
using System.ComponentModel.DataAnnotations;

namespace BlazorCRM.Model
{
    public class ContactViewModel
    {
        [Required]
        public string FirstName { get; set; }
        public string LastName { get; set; }
        [Required]
        public string Email { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public string City { get; set; }
        public string State { get; set; }
    }
}
