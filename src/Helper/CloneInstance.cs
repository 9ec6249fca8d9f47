using System.Text.Json;

namespace BlazorCRM.Helper
{
    public static class CloneInstance
    {
        /// <summary>A deep copy, so that an edit dialog can work on it and Cancel leaves the original as it was.</summary>
        public static T Clone<T>(this T source) =>
            JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(source));
    }
}
