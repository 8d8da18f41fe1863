/*
 * Exposes an account's set of ratings through one settable property.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IRatingStatistics
    {
        Ratings Ratings { get; set; }
    }
}
