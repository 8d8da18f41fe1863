/*
 * Adds one mutating call to the configuration, which the login page makes whenever the chosen
 * cluster changes.
 */
namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    using Dravaza.WOTAssistant.Domain;

    public interface IApplicationConfigurationManager : IApplicationConfiguration
    {
        void UpdateClusterType(DataServerClusterType dataServerClusterType);
    }
}
