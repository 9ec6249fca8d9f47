/*
 * Plain carriers for the sign-in fields and the sign-up fields, with no validation attributes.
 */
namespace BlazorCRM.Model
{
    public class LoginRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class CreateAccount
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
