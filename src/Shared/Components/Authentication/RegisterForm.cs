/*
 * Renders a sign-up card from MudBlazor components built by hand through RenderTreeBuilder, with
 * name, email and password fields bound to the shared `register` model. BuildRenderTree draws the
 * outer card, BuildCardContent adds the title and an EditForm whose valid submit calls Submit, and
 * BuildFormFields lays out three fields through FieldItem plus the submit button and a sign-in
 * link. Each field's ValueChanged writes straight into `register`, so rendering and Submit read
 * the same instance. Submit saves a copy of the account to browser local storage with the password
 * replaced by HashPassword's salted hash, then shows a snackbar and navigates to /login.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace BlazorCRM.Shared.Components.Authentication
{
    public class RegisterForm : ComponentBase
    {
        /// <summary>
        /// Shared state for the whole form: EditForm uses it as its model, the field setters write
        /// into it, and Submit reads it. Submit builds a new CreateAccount from it, so the plain
        /// password held here is not what gets stored.
        /// </summary>
        public CreateAccount register = new CreateAccount();

        [Inject]
        private IDialogService? _dialog { get; set; }

        [Inject]
        private ISnackbar? _snakBar { get; set; }

        [Inject]
        private IClientPreferenceService? _clientPreferenceService { get; set; }

        [Inject]
        private NavigationManager? _navigator { get; set; }

        /// <summary>
        /// Used only by Submit, which writes the account under AccountStorageKey.
        /// </summary>
        [Inject]
        private ILocalStorageService? _localStorage { get; set; }

        [Inject]
        private IStringLocalizer<Resource> _localizer { get; set; }

        /// <summary>
        /// Sequence numbers must be constant and increasing within one render fragment so the diff
        /// can match frames; each nested ChildContent lambda is its own fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "d-flex justify-center align-center align-content-center");
            builder.AddAttribute(2, "Style", "height:80vh");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCard>(4);
                cardBuilder.AddAttribute(5, "Style", "width:full;height:auto");
                cardBuilder.AddAttribute(6, "Elevation", 1);
                cardBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudCardContent>(8);
                    contentBuilder.AddAttribute(9, "Class", "px-14");
                    // Passed as a method group, so BuildCardContent gets its own builder and its
                    // sequence numbers start again at 0.
                    contentBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(BuildCardContent));
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Class", "mt-8 pb-3");
            builder.AddAttribute(2, "Align", Align.Center);
            builder.AddAttribute(3, "Typo", Typo.h5);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titleBuilder =>
                titleBuilder.AddContent(5, _localizer["Signup to Your Account"])));
            builder.CloseComponent();

            builder.OpenComponent<EditForm>(6);
            builder.AddAttribute(7, "Model", register);
            // Submit runs only after the EditContext validates the model without messages; passing
            // `this` as receiver re-renders this component once the callback finishes.
            builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            // EditForm's ChildContent is a RenderFragment<EditContext>, hence the curried form
            // that takes the context first and then the builder.
            builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => gridBuilder =>
            {
                gridBuilder.OpenComponent<MudGrid>(10);
                gridBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenComponent<MudItem>(12);
                    rowBuilder.AddAttribute(13, "xs", 12);
                    rowBuilder.AddAttribute(14, "Class", "d-flex flex-column justify-center align-center gap-4");
                    // A single item spanning all 12 grid columns at every size stacks the fields,
                    // button and footer vertically in one column.
                    rowBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(BuildFormFields));
                    rowBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // Each field receives its property three ways: an expression that MudTextField uses
            // through For to tie the input to that model property, the value captured at render
            // time, and a setter. After the setter runs, the re-render passes the new value back
            // in.
            builder.AddContent(0, FieldItem("Name", _localizer["Enter_your_name"],
                () => register.Name, register.Name, value => register.Name = value, false));
            builder.AddContent(1, FieldItem("Email", _localizer["Enter_your_email"],
                () => register.Email, register.Email, value => register.Email = value, false));
            // The final true masks this input as a password.
            builder.AddContent(2, FieldItem("Password", _localizer["Enter_your_password"],
                () => register.Password, register.Password, value => register.Password = value, true));

            builder.OpenComponent<MudItem>(3);
            builder.AddAttribute(4, "Class", "align-self-center");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenComponent<MudButton>(6);
                buttonBuilder.AddAttribute(7, "Style", "width:14rem;background:#8060fb");
                buttonBuilder.AddAttribute(8, "Variant", Variant.Filled);
                // A submit-type button submits the enclosing EditForm, which validates and then
                // calls Submit, so no click handler is needed.
                buttonBuilder.AddAttribute(9, "ButtonType", ButtonType.Submit);
                buttonBuilder.AddAttribute(10, "Color", Color.Info);
                buttonBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(textBuilder =>
                    textBuilder.AddContent(12, _localizer["Create_Account"])));
                buttonBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(13);
            builder.AddAttribute(14, "Class", "d-flex flex-column flex-md-row justify-start align-center gap-1 flex-wrap");
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(footerBuilder =>
            {
                footerBuilder.OpenComponent<MudItem>(16);
                footerBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudText>(18);
                    itemBuilder.AddAttribute(19, "Typo", Typo.inherit);
                    itemBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(21, _localizer["Already have an account?"])));
                    itemBuilder.CloseComponent();
                }));
                footerBuilder.CloseComponent();

                footerBuilder.OpenComponent<MudItem>(22);
                footerBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudLink>(24);
                    itemBuilder.AddAttribute(25, "Style", "color:#8060fb");
                    // Same target Submit navigates to after saving.
                    itemBuilder.AddAttribute(26, "Href", "/login");
                    itemBuilder.AddAttribute(27, "Underline", Underline.None);
                    itemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(29, _localizer["Sign In"])));
                    itemBuilder.CloseComponent();
                }));
                footerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a closure rather than rendering directly; it is emitted through AddContent, so
        /// its numbering starts at 0 independently of the caller. The label is shown as given,
        /// while callers pass an already localized placeholder.
        /// </summary>
        private RenderFragment FieldItem(string label, string placeholder, Expression<Func<string>> field,
            string value, Action<string> setValue, bool isPassword) => builder =>
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudText>(2);
                itemBuilder.AddAttribute(3, "Typo", Typo.inherit);
                itemBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(textBuilder =>
                    textBuilder.AddContent(5, label)));
                itemBuilder.CloseComponent();

                itemBuilder.OpenComponent<MudItem>(6);
                itemBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(inputBuilder =>
                {
                    inputBuilder.OpenComponent<MudTextField<string>>(8);
                    // When isPassword is false, sequence 9 is simply skipped; gaps are allowed as
                    // long as numbers keep increasing.
                    if (isPassword)
                    {
                        inputBuilder.AddAttribute(9, "InputType", InputType.Password);
                    }
                    inputBuilder.AddAttribute(10, "Placeholder", placeholder);
                    inputBuilder.AddAttribute(11, "Margin", Margin.Dense);
                    inputBuilder.AddAttribute(12, "Class", "mt-2");
                    inputBuilder.AddAttribute(13, "Variant", Variant.Outlined);
                    inputBuilder.AddAttribute(14, "For", field);
                    inputBuilder.AddAttribute(15, "Value", value);
                    // Wraps the Action<string> so that each change updates `register` and then
                    // re-renders, keeping the Value at 15 in step with what was typed.
                    inputBuilder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                    inputBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>The local storage key of the signed-up account: there is no sign-in server, local storage stands in for it.</summary>
        public const string AccountStorageKey = "account";

        /// <summary>The stored form of a password: a random salt and the password's PBKDF2 hash with it, "salt.hash" in Base64; pass the stored value's salt to check a password. 10,000 rounds: the browser runs .NET's own PBKDF2, about 0.15 ms a round.</summary>
        public static string HashPassword(string password, string salt = null)
        {
            // With no salt given, 16 random bytes become a 24-character Base64 string, ending in
            // "==". The salt's UTF-8 text, not its decoded bytes, is what goes into PBKDF2, so a
            // check must pass the same string. Base64 never contains '.', so the first '.'
            // separates salt from hash.
            salt ??= Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
            // A null password is hashed as the empty string. The 32-byte result is 44 Base64
            // characters, so the stored value is 24 + 1 + 44 = 69 characters when the salt is
            // generated here.
            var hash = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? ""), Encoding.UTF8.GetBytes(salt), 10_000, HashAlgorithmName.SHA256, 32);
            return $"{salt}.{Convert.ToBase64String(hash)}";
        }

        public async Task Submit()
        {
            // The write is awaited first, so the snackbar and navigation happen only after it
            // completes. If it throws, neither runs. Each sign-up overwrites whatever account was
            // stored under the same key, so only one account is kept.
            await _localStorage.SetItemAsync(AccountStorageKey, new CreateAccount { Name = register.Name, Email = register.Email, Password = HashPassword(register.Password) });
            _snakBar.Add(_localizer["Account_Created"], Severity.Success);
            _navigator.NavigateTo("/login");
        }
    }
}
