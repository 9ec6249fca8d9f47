/*
 * Holds one country name, as used in the country list.
 */
namespace BlazorCRM.Model
{
    public class CountryViewModel
    {
        public string CountryName { get; set; }
    }
}
