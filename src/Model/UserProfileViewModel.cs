/*
 * A user profile: name and contact details plus nested work and education sections. Work and
 * Education start as empty objects, so code such as Model.Work.Designation can read a new profile
 * without a null check. Their dates are free text, such as Present.
 */
namespace BlazorCRM.Model
{
    public class UserProfileViewModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Location { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public WorkViewModel Work { get; set; } = new WorkViewModel();
        public EducationViewModel Education { get; set; } = new EducationViewModel();
    }

    public class WorkViewModel
    {
        public string Designation { get; set; }
        public string Organization { get; set; }
        public string StartingDate { get; set; }
        public string EndingDate { get; set; }
        public string PastWork { get; set; }
    }

    public class EducationViewModel
    {
        public string UniversityName { get; set; }
        public string StartingDate { get; set; }
        public string EndingDate { get; set; }
        public string Degree { get; set; }
    }
}
