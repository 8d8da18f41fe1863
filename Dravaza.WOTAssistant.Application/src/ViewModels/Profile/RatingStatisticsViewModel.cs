/*
 * Shows one rating as two rows, its value and its place, each a StatisticsItemViewModel carrying
 * the current string and the change against an earlier rating. The base class calls
 * ReinitializeCurrent for each new current rating and calls ReinitializeStatistics only once both
 * ratings are set. That order matters because the Rating extension methods throw on a null
 * current.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public class RatingStatisticsViewModel : StatisticsViewModelBase<Rating, Rating>
    {
        private StatisticsItemViewModel _place;
        private StatisticsItemViewModel _value;

        private readonly bool _hasStatistics;

        public RatingStatisticsViewModel(bool hasStatistics)
        {
            _hasStatistics = hasStatistics;
            _place = new StatisticsItemViewModel(hasStatistics);
            _value = new StatisticsItemViewModel(hasStatistics);
        }

        public StatisticsItemViewModel Place
        {
            get { return _place; }
            set
            {
                _place = value;
                NotifyOfPropertyChange(() => Place);
            }
        }

        public StatisticsItemViewModel Value
        {
            get { return _value; }
            set
            {
                _value = value;
                NotifyOfPropertyChange(() => Value);
            }
        }


        protected override void ReinitializeCurrent()
        {
            var current = Current;
            Value.CurrentValue = current.ToCultureAwareValueString();
            Place.CurrentValue = current.ToCultureAwarePlaceString();
        }

        protected override void ReinitializeStatistics()
        {
            var current = Current;
            var statistics = Statistics;
            // Value and place are compared independently; place uses the reversed subtraction, so
            // a smaller place number counts as Better.
            Value.UpdateValueStatistics(current, statistics);
            Place.UpdatePlaceStatistics(current, statistics);
        }

        public override void ClearStatistics()
        {
            Value.ClearStatistics();
            Place.ClearStatistics();
        }

        public override void Clear()
        {
            Value.Clear();
            Place.Clear();
        }
    }
}
