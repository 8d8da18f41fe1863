/*
 * Holds one displayed statistic: the current value as text, the signed change against an earlier
 * value, and whether that change is Better, Worse or Equal. The extension methods fill these
 * properties, and each setter raises a change notification so bound views refresh. ClearStatistics
 * resets only the comparison part, while Clear also drops the current text.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public class StatisticsItemViewModel : PartialViewModelBase
    {
        private StatisticsItemViewModelStatisticsValueType _statisticsValueType;
        private string _currentValue;
        private string _statisticsValue;

        private bool _hasStatisticsValue;
        private bool _isStatisticsInversed;

        /// <summary>
        /// hasStatistics only seeds HasStatisticsValue, and neither clear method resets it.
        /// </summary>
        public StatisticsItemViewModel(bool hasStatistics)
        {
            _hasStatisticsValue = hasStatistics;
        }

        public bool IsStatisticsInversed
        {
            get { return _isStatisticsInversed; }
            set
            {
                _isStatisticsInversed = value;
                NotifyOfPropertyChange(() => IsStatisticsInversed);
            }
        }

        public bool HasStatisticsValue
        {
            get { return _hasStatisticsValue; }
            set
            {
                _hasStatisticsValue = value;
                NotifyOfPropertyChange(() => HasStatisticsValue);
            }
        }

        public StatisticsItemViewModelStatisticsValueType StatisticsValueType
        {
            get { return _statisticsValueType; }
            set
            {
                // AreEqual, IsStatisticsBetter and IsStatisticsWorse are computed from this field
                // and have no setters. Their notifications must be raised here, or bound views
                // would keep showing the old mark.
                _statisticsValueType = value;
                NotifyOfPropertyChange(() => StatisticsValueType);
                NotifyOfPropertyChange(() => AreEqual);
                NotifyOfPropertyChange(() => IsStatisticsBetter);
                NotifyOfPropertyChange(() => IsStatisticsWorse);
            }
        }

        public bool AreEqual
        {
            get { return _statisticsValueType == StatisticsItemViewModelStatisticsValueType.Equal; }
        }

        public bool IsStatisticsBetter
        {
            get { return _statisticsValueType == StatisticsItemViewModelStatisticsValueType.Better; }
        }

        public bool IsStatisticsWorse
        {
            get { return _statisticsValueType == StatisticsItemViewModelStatisticsValueType.Worse; }
        }

        public string StatisticsValue
        {
            get { return _statisticsValue; }
            set
            {
                _statisticsValue = value;
                NotifyOfPropertyChange(() => StatisticsValue);
            }
        }

        public string CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = value;
                NotifyOfPropertyChange(() => CurrentValue);
            }
        }

        public override void Clear()
        {
            CurrentValue = null;
            ClearStatistics();
            base.Clear();
        }

        /// <summary>
        /// Resets to no change text, not inversed and Equal. This is the state the extension
        /// methods fall back to whenever a comparison can't be made.
        /// </summary>
        public void ClearStatistics()
        {
            StatisticsValue = null;
            IsStatisticsInversed = false;
            StatisticsValueType = StatisticsItemViewModelStatisticsValueType.Equal;
        }
    }
}
