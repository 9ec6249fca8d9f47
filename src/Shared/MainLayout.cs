/*
 * Builds the app's main layout in code rather than markup: an app bar with a menu button and a
 * localized title, a drawer whose nav menu is generated from a fixed link table, and the routed
 * page inside a wide container. AuthLayout.AddProviders writes into the same builder at sequence
 * 0, ahead of the MudLayout tree. The drawer's visibility lives in a single field that the menu
 * button flips and the drawer's OpenChanged callback writes back, and each render reads it again.
 */
using BlazorCRM.Infrastructure;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BlazorCRM.Shared
{
    public class MainLayout : LayoutComponentBase
    {
        [Inject] private IDialogService _dialog { get; set; } = default!;
        [Inject] private ISnackbar _snakBar { get; set; } = default!;
        [Inject] private IClientPreferenceService _clientPreferenceService { get; set; } = default!;
        [Inject] private NavigationManager _navigator { get; set; } = default!;
        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
        [Inject] private IStringLocalizer<Resource> _localizer { get; set; } = default!;

        /// <summary>
        /// The drawer starts open. Both the menu button and the drawer's own callback write this
        /// field, so they never disagree.
        /// </summary>
        private bool _drawerOpen = true;

        /// <summary>
        /// Each entry gives the route, the resource key that is passed to the localizer for the
        /// label, and the icon. Array order is the order of the links in the drawer.
        /// </summary>
        private static readonly (string Href, string Key, string Icon)[] _navLinks =
        {
            ("/", "Dashboard", Icons.Material.Filled.Dashboard),
            ("/Account", "Accounts", Icons.Material.Filled.Business),
            ("/Contact", "Contacts", Icons.Material.Filled.Contacts),
            ("/Activity", "Activities", Icons.Material.Filled.Event),
            ("/Profile", "Profile", Icons.Material.Filled.Person),
            ("/login", "Sign_In", Icons.Material.Filled.Login),
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            AuthLayout.AddProviders(builder, 0);

            builder.OpenComponent<MudLayout>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudAppBar>(3);
                layout.AddAttribute(4, "Elevation", 1);
                layout.AddAttribute(5, "ChildContent", (RenderFragment)(appBar =>
                {
                    appBar.OpenComponent<MudIconButton>(6);
                    appBar.AddAttribute(7, "Icon", Icons.Material.Filled.Menu);
                    appBar.AddAttribute(8, "Color", Color.Inherit);
                    appBar.AddAttribute(9, "Edge", Edge.Start);
                    // The callback is created with this component as receiver, so Blazor
                    // re-renders MainLayout after the click and the flipped value reaches the
                    // drawer's Open attribute.
                    appBar.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _drawerOpen = !_drawerOpen));
                    appBar.CloseComponent();

                    appBar.OpenComponent<MudText>(11);
                    appBar.AddAttribute(12, "Typo", Typo.h5);
                    appBar.AddAttribute(13, "Class", "ml-3");
                    appBar.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, _localizer["App_Name"].Value)));
                    appBar.CloseComponent();
                }));
                layout.CloseComponent();

                layout.OpenComponent<MudDrawer>(16);
                layout.AddAttribute(17, "Open", _drawerOpen);
                // Stores whatever open state the drawer reports, so that the next render does not
                // push a stale value back into the drawer.
                layout.AddAttribute(18, "OpenChanged", EventCallback.Factory.Create<bool>(this, open => _drawerOpen = open));
                layout.AddAttribute(19, "ClipMode", DrawerClipMode.Always);
                layout.AddAttribute(20, "Elevation", 2);
                layout.AddAttribute(21, "ChildContent", (RenderFragment)(drawer =>
                {
                    drawer.OpenComponent<MudNavMenu>(22);
                    drawer.AddAttribute(23, "ChildContent", (RenderFragment)(menu =>
                    {
                        foreach (var (href, key, icon) in _navLinks)
                        {
                            // The sequence numbers 24 to 29 are the same on every pass of the loop
                            // because they are constants in the source, which is the form Blazor's
                            // diffing expects.
                            menu.OpenComponent<MudNavLink>(24);
                            menu.AddAttribute(25, "Href", href);
                            // Prefix matching on "/" would match every URL and keep Dashboard
                            // always highlighted, so the root uses exact matching. Other routes
                            // use Prefix, so for example "/Account/5" still highlights Accounts.
                            menu.AddAttribute(26, "Match", href == "/" ? NavLinkMatch.All : NavLinkMatch.Prefix);
                            menu.AddAttribute(27, "Icon", icon);
                            menu.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, _localizer[key].Value)));
                            menu.CloseComponent();
                        }
                    }));
                    drawer.CloseComponent();
                }));
                layout.CloseComponent();

                layout.OpenComponent<MudMainContent>(30);
                layout.AddAttribute(31, "ChildContent", (RenderFragment)(main =>
                {
                    main.OpenComponent<MudContainer>(32);
                    main.AddAttribute(33, "MaxWidth", MaxWidth.ExtraExtraLarge);
                    main.AddAttribute(34, "Class", "my-6");
                    // Body is the routed page's content, which LayoutComponentBase supplies.
                    main.AddAttribute(35, "ChildContent", Body);
                    main.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
