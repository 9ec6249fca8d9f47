/*
 * Holds every list of demo records as a static, get-only property, each built once when the class
 * is first used. All pages therefore share the same collections and objects. Records in different
 * lists are joined by plain values, not by references: AccountId in the contact, activity, note
 * and task lists matches an AccountNumber, and ContactsEmail entries match a ContactViewModel
 * Email. Nothing in this class keeps those links in step, so removing an account here leaves its
 * child records in place.
 */
using BlazorCRM.Model;

namespace BlazorCRM.Data
{
    /// <summary>
    /// The demo data every page reads, held in memory: pages add to and remove from the lists they are handed,
    /// and a reload of the app starts afresh.
    /// </summary>
    public static class DataService
    {
        /// <summary>
        /// Used by the dashboard rows below. The profile card writes the same path as its own
        /// literal, so changing this constant does not reach that card.
        /// </summary>
        private const string PlaceholderImage = "images/placeholder.jpg";

        /// <summary>
        /// AccountNumber values 1 to 3 are the keys that the AccountId fields in the other lists
        /// refer to. Only the first account fills the secondary contact, secondary phone and fax;
        /// the others leave them null.
        /// </summary>
        public static List<AccountViewModel> AccountsViewModelData { get; } = new()
        {
            new() { AccountNumber = 1, AccountName = "Acme Corporation", PrimaryContact = "john.smith@acme.com", SecondaryContact = "mary.jones@acme.com", PrimaryPhone = "+1 415 555 0100", SecondaryPhone = "+1 415 555 0101", Fax = "+1 415 555 0199", Website = "www.acme.com", Country = "United States", State = "California", City = "San Francisco", Street = "1 Market Street", Zip = "94105" },
            new() { AccountNumber = 2, AccountName = "Globex GmbH", PrimaryContact = "anna.schmidt@globex.de", PrimaryPhone = "+49 30 5550 100", Website = "www.globex.de", Country = "Germany", State = "Berlin", City = "Berlin", Street = "Unter den Linden 5", Zip = "10117" },
            new() { AccountNumber = 3, AccountName = "Initech Ltd", PrimaryContact = "oliver.brown@initech.co.uk", PrimaryPhone = "+44 20 5550 1000", Website = "www.initech.co.uk", Country = "United Kingdom", State = "England", City = "London", Street = "10 Baker Street", Zip = "NW1 6XE" },
        };

        /// <summary>
        /// Each phone is split into CountryCode and PhoneNumber, whereas the accounts keep one
        /// phone string.
        /// </summary>
        public static List<ContactViewModel> ContactViewModelData { get; } = new()
        {
            new() { FirstName = "John", LastName = "Smith", Email = "john.smith@acme.com", CountryCode = "+1", PhoneNumber = "415 555 0100", City = "San Francisco", State = "California", Country = "United States" },
            new() { FirstName = "Anna", LastName = "Schmidt", Email = "anna.schmidt@globex.de", CountryCode = "+49", PhoneNumber = "30 5550 100", City = "Berlin", State = "Berlin", Country = "Germany" },
            new() { FirstName = "Lucia", LastName = "Garcia", Email = "lucia.garcia@example.es", CountryCode = "+34", PhoneNumber = "91 555 0100", City = "Madrid", State = "Madrid", Country = "Spain" },
            new() { FirstName = "Priya", LastName = "Sharma", Email = "priya.sharma@example.in", CountryCode = "+91", PhoneNumber = "22 5550 1000", City = "Mumbai", State = "Maharashtra", Country = "India" },
        };

        /// <summary>
        /// Only account 1 has linked contacts, and both of its emails also appear in
        /// ContactViewModelData.
        /// </summary>
        public static List<AccountContactViewModel> AccountsContactViewModelData { get; } = new()
        {
            new() { AccountId = 1, ContactsEmail = new() { "john.smith@acme.com", "lucia.garcia@example.es" } },
        };

        /// <summary>
        /// In every entry, From comes before To. The dashboard Activity card sorts this list by
        /// From, newest first, and shows at most four, so adding entries can push older ones out of
        /// view.
        /// </summary>
        public static List<AccountActivityViewModel> AccountsActivityViewModelData { get; } = new()
        {
            new() { Id = 1, AccountId = 1, Title = "Kick-off call", Description = "Introduce the team and agree on the plan", Type = ActivityType.Call, From = new DateTime(2026, 11, 2, 9, 0, 0), To = new DateTime(2026, 11, 2, 10, 0, 0) },
            new() { Id = 2, AccountId = 1, Title = "Send proposal", Description = "Mail the signed proposal", Type = ActivityType.Email, From = new DateTime(2026, 11, 9, 14, 0, 0), To = new DateTime(2026, 11, 9, 14, 30, 0) },
            new() { Id = 3, AccountId = 2, Title = "Quarterly review", Description = "Review the quarter's orders", Type = ActivityType.Meeting, From = new DateTime(2026, 11, 16, 11, 0, 0), To = new DateTime(2026, 11, 16, 12, 30, 0) },
        };

        /// <summary>
        /// Id is int? so that [Required] in the model can reject an unset value instead of seeing
        /// 0.
        /// </summary>
        public static List<AccountNoteViewModel> AccountNoteViewModelData { get; } = new()
        {
            new() { Id = 1, AccountId = 1, Description = "Prefers contact by email" },
            new() { Id = 2, AccountId = 2, Description = "Renewal due in March" },
        };

        /// <summary>
        /// Same shape as the notes: one task each for accounts 1 and 2.
        /// </summary>
        public static List<AccountTaskViewModel> AccountTaskViewModelData { get; } = new()
        {
            new() { Id = 1, AccountId = 1, Name = "Prepare contract", Description = "Draft the service contract" },
            new() { Id = 2, AccountId = 2, Name = "Schedule demo", Description = "Show the new dashboard" },
        };

        /// <summary>
        /// Starts empty, so attachments exist only after they are added at run time, each with its
        /// file bytes held in memory.
        /// </summary>
        public static List<AccountAttachmentViewModel> AccountAttachmentViewModelData { get; } = new();

        /// <summary>
        /// The five names match, as text, the Country values in the account and contact lists,
        /// which store the name rather than a reference to this list.
        /// </summary>
        public static List<CountryViewModel> CountryViewModelData { get; } = new()
        {
            new() { CountryName = "United States" },
            new() { CountryName = "Germany" },
            new() { CountryName = "United Kingdom" },
            new() { CountryName = "Spain" },
            new() { CountryName = "India" },
        };

        /// <summary>
        /// Plain names only; SkillName is [Required] in the model.
        /// </summary>
        public static List<SkillViewModel> SkillViewModelData { get; } = new()
        {
            new() { SkillName = "C#" },
            new() { SkillName = "Blazor" },
            new() { SkillName = "SQL" },
            new() { SkillName = "Sales" },
        };

        /// <summary>
        /// ConversionRate is display text that includes the percent sign, so ordering or averaging
        /// these values needs parsing first.
        /// </summary>
        public static List<UserConversionRateViewModel> UserConversionRateViewModelData { get; } = new()
        {
            new() { ImageUrl = PlaceholderImage, Name = "Emma Wilson", Designation = "Sales Manager", ConversionRate = "68%" },
            new() { ImageUrl = PlaceholderImage, Name = "Liam Carter", Designation = "Account Executive", ConversionRate = "54%" },
            new() { ImageUrl = PlaceholderImage, Name = "Sofia Rossi", Designation = "Sales Representative", ConversionRate = "47%" },
        };

        /// <summary>
        /// Money is preformatted dollar text. Sorted as strings, "$8,750" would come after
        /// "$12,400".
        /// </summary>
        public static List<CountrywiseSalesViewModel> CountrywiseSalesViewModelData { get; } = new()
        {
            new() { ImageUrl = PlaceholderImage, Country = "United States", Money = "$12,400" },
            new() { ImageUrl = PlaceholderImage, Country = "Germany", Money = "$8,750" },
            new() { ImageUrl = PlaceholderImage, Country = "United Kingdom", Money = "$6,320" },
            new() { ImageUrl = PlaceholderImage, Country = "India", Money = "$4,180" },
        };

        /// <summary>
        /// Each Status is paired with the Color name that renders it: Paid with Success, Pending
        /// with Warning, Cancelled with Error, and In Progress with Info. The first client appears
        /// twice, under Ids 1 and 4.
        /// </summary>
        public static List<ProductSummaryViewModel> ProductSummaryViewModelData { get; } = new()
        {
            new() { Id = 1, ClientName = "Acme Corporation", ProductId = "PR-1001", Product = "CRM Licence", ProductCost = "$1,200", PaymentMode = "Credit Card", Status = "Paid", Color = "Success" },
            new() { Id = 2, ClientName = "Globex GmbH", ProductId = "PR-1002", Product = "Support Plan", ProductCost = "$450", PaymentMode = "Bank Transfer", Status = "Pending", Color = "Warning" },
            new() { Id = 3, ClientName = "Initech Ltd", ProductId = "PR-1003", Product = "Training", ProductCost = "$800", PaymentMode = "PayPal", Status = "Cancelled", Color = "Error" },
            new() { Id = 4, ClientName = "Acme Corporation", ProductId = "PR-1004", Product = "Data Migration", ProductCost = "$2,100", PaymentMode = "Bank Transfer", Status = "In Progress", Color = "Info" },
        };

        /// <summary>
        /// A single profile object, not a list, and a property despite its Get prefix. Its Work and
        /// Education are replaced here, which overrides the model's empty defaults.
        /// </summary>
        public static UserProfileViewModel GetUserProfileData { get; } = new()
        {
            FirstName = "Alex",
            LastName = "Sample",
            Location = "San Francisco, CA",
            Website = "www.alexsample.com",
            Email = "alex.sample@example.com",
            PhoneNumber = "(+00) 555 0100 000",
            Work = new() { Designation = "Sales Director", Organization = "BlazorCRM Inc.", StartingDate = "2019", EndingDate = "Present", PastWork = "Account Manager at Globex" },
            Education = new() { UniversityName = "Stanford University", StartingDate = "2011", EndingDate = "2015", Degree = "B.Sc. Business Administration" },
        };
    }
}
