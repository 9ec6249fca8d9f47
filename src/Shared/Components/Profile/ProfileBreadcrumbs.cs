using BlazorCRM.Shared.Components.Dashboard;

namespace BlazorCRM.Shared.Components.Profile
{
    /// <summary>The dashboard's trail, ending on Profile.</summary>
    public class ProfileBreadcrumbs : DashboardBreadcrumbs
    {
        protected override string PageKey => "Profile";
    }
}
