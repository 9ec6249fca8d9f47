/*
 * An empty interface and implementation, registered per scope so that components can inject them.
 */
namespace BlazorCRM.Infrastructure
{
    public interface IClientPreferenceService
    {
    }

    public class ClientPreferenceService : IClientPreferenceService
    {
    }
}
