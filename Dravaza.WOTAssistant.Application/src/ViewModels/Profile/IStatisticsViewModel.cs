/*
 * Describes a view model pairing a current value with statistics, updated together or separately,
 * refreshed, or cleared fully or statistics only.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public interface IStatisticsViewModel<TCurrent, TStatistics>
    {
        TCurrent Current { get; }
        TStatistics Statistics { get; }

        void Update(TCurrent current, TStatistics statistics);
        
        void UpdateCurrent(TCurrent current);
        void UpdateStatistics(TStatistics statistics);

        void Refresh();

        void ClearStatistics();
        void Clear();
    }
}
