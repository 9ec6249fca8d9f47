/*
 * Tests sign-up and sign-in against an account kept in browser localStorage under the key account,
 * reached through mocked JavaScript interop. Sign-up must store the name, the email and a hashed
 * password, and sign-in reads that JSON back to compare against.
 */
using System.Text.Json;
using BlazorCRM.Model;
using BlazorCRM.Pages.Authentication;
using BlazorCRM.Shared.Components.Authentication;
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace BlazorCRM.Tests;

public class AuthenticationTests : CrmTestContext
{
    private NavigationManager Navigator => Services.GetRequiredService<NavigationManager>();

    private static void Type(IRenderedComponent<ContainerFragment> page, string placeholder, string value)
    {
        // Fields are found by their placeholder text, and Change raises the change event that the
        // input's binding listens to.
        page.Find($"input[placeholder='{placeholder}']").Change(value);
        Settle(page);
    }

    private IRenderedComponent<ContainerFragment> SignIn(CreateAccount stored, string email, string password)
    {
        // Stubs localStorage.getItem for the key account. A null account makes the stub return
        // null, as if nothing were stored.
        JSInterop.Setup<string>("localStorage.getItem", "account").SetResult(stored == null ? null : JsonSerializer.Serialize(stored));
        Navigator.NavigateTo("/login");
        var page = RenderPage<Login>();
        Type(page, "Enter your email", email);
        Type(page, "Enter your password", password);
        page.Find("form").Submit();
        Settle(page);
        return page;
    }

    [Fact]
    public void Sign_up_stores_the_account_says_so_and_opens_sign_in()
    {
        Navigator.NavigateTo("/register");
        var page = RenderPage<Register>();

        Type(page, "Enter your name", "Ada Lovelace");
        Type(page, "Enter your email", "ada@example.com");
        Type(page, "Enter your password", "analytical");
        page.Find("form").Submit();
        Settle(page);

        var stored = JSInterop.VerifyInvoke("localStorage.setItem");
        Assert.Equal("account", stored.Arguments[0]);
        var account = JsonSerializer.Deserialize<CreateAccount>((string)stored.Arguments[1]);
        Assert.Equal(("Ada Lovelace", "ada@example.com"), (account.Name, account.Email));
        Assert.DoesNotContain("analytical", account.Password);
        // The stored password is not the plain text. Passing the part before its first dot back to
        // HashPassword with the password must reproduce the whole stored value.
        Assert.Equal(RegisterForm.HashPassword("analytical", account.Password.Split('.')[0]), account.Password);
        AssertSnackbar(page, "Your account was created");
        Assert.EndsWith("/login", Navigator.Uri);
    }

    [Fact]
    public void Sign_in_with_the_stored_email_and_password_opens_the_dashboard()
    {
        SignIn(new CreateAccount { Name = "Ada", Email = "ada@example.com", Password = RegisterForm.HashPassword("analytical") }, "ada@example.com", "analytical");

        // A successful sign-in navigates to the base URI, where the dashboard lives.
        Assert.Equal(Navigator.BaseUri, Navigator.Uri);
    }

    [Fact]
    public void Sign_in_with_a_wrong_password_or_an_unknown_email_shows_an_error_and_stays()
    {
        var stored = new CreateAccount { Name = "Ada", Email = "ada@example.com", Password = RegisterForm.HashPassword("analytical") };
        var plain = new CreateAccount { Name = "Ada", Email = "ada@example.com", Password = "analytical" };
        // Four failures share one message: a wrong password, an unknown email, no stored account,
        // and a stored password kept in plain text rather than hashed.
        foreach (var (account, email, password) in new[] { (stored, "ada@example.com", "wrong"), (stored, "bob@example.com", "analytical"), (null, "ada@example.com", "analytical"), (plain, "ada@example.com", "analytical") })
        {
            var page = SignIn(account, email, password);

            AssertSnackbar(page, "The email or the password is wrong");
            Assert.EndsWith("/login", Navigator.Uri);
        }
    }

    [Fact]
    public void The_links_between_the_forms_open_the_other_page()
    {
        var login = RenderPage<Login>();
        // Each form's first link points to the other form's route.
        Assert.Equal("/register", login.Find("a").GetAttribute("href"));

        var register = RenderPage<Register>();
        Assert.Equal("/login", register.Find("a").GetAttribute("href"));
    }
}
