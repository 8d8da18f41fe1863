/*
 * Holds one account's public statistics for three periods, a day, a week and two weeks, keyed by
 * account id.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IUserPublicInfoStatistics
    {
        long AccountId { get; set; }

        IUserPublicInfo DayStatisticsPublicInfo { get; set; }

        IUserPublicInfo WeekStatisticsPublicInfo { get; set; }

        IUserPublicInfo TwoWeeksStatisticsPublicInfo { get; set; }
    }
}
