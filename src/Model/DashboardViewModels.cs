/*
 * Rows for the dashboard lists and tables. Every figure is held as display text, not as a number:
 * ConversionRate carries its percent sign, and Money and ProductCost carry their currency sign and
 * separators. Any arithmetic or numeric sort must parse them first.
 */
namespace BlazorCRM.Model
{
    public class UserConversionRateViewModel
    {
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        public string Designation { get; set; }
        public string ConversionRate { get; set; }
    }

    public class CountrywiseSalesViewModel
    {
        public string ImageUrl { get; set; }
        public string Country { get; set; }
        public string Money { get; set; }
    }

    public class ProductSummaryViewModel
    {
        public int Id { get; set; }
        public string ClientName { get; set; }
        public string ProductId { get; set; }
        public string Product { get; set; }
        public string ProductCost { get; set; }
        public string PaymentMode { get; set; }
        public string Status { get; set; }
        /// <summary>The name of a MudBlazor <c>Color</c>, such as Success.</summary>
        public string Color { get; set; }
    }
}
