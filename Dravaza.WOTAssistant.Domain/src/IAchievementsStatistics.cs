/*
 * Exposes an object's achievement and medal counts through one read-only property.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IAchievementsStatistics
    {
        IAchievements Achievements { get; }
    }
}
