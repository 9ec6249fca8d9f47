namespace BlazorCRM.Resources
{
    /// <summary>The type behind <c>IStringLocalizer&lt;Resource&gt;</c>; its strings are in Resource.resx.</summary>
    public class Resource
    {
    }
}
