/*
 * Holds one statistic that can show a percent, a numeric value or both, and raises change
 * notifications both for the stored values and for the flags derived from them. There are two
 * pairs of flags: the container flags say which kinds of value the entry is meant to hold, while
 * the defined flags say which values are actually present. Each setter raises its own name plus
 * every derived property that depends on it, because the derived getters have no setters of their
 * own to announce changes.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class SummaryEntry : NotifyingEntity
    {
        public SummaryEntry()
        {
        }

        /// <summary>
        /// This constructor writes the fields directly, so no change events fire during
        /// construction.
        /// </summary>
        public SummaryEntry(bool isPercentValueContainer, bool isNumericValueContainer, double? percentValue, long? integerValue, double? realValue)
        {
            _isPercentValueContainer = isPercentValueContainer;
            _isNumericValueContainer = isNumericValueContainer;
            _percentValue = percentValue;
            _integerValue = integerValue;
            _realValue = realValue;
        }

        private bool _isPercentValueContainer;
        public bool IsPercentValueContainer
        {
            get { return _isPercentValueContainer; }
            set
            {
                _isPercentValueContainer = value;
                OnPropertyChanged(() => IsPercentValueContainer);
                OnPropertyChanged(() => IsCompleteValueContainer);
            }
        }

        private bool _isNumericValueContainer;
        public bool IsNumericValueContainer
        {
            get { return _isNumericValueContainer; }
            set
            {
                _isNumericValueContainer = value;
                OnPropertyChanged(() => IsNumericValueContainer);
                OnPropertyChanged(() => IsCompleteValueContainer);
            }
        }

        /// <summary>
        /// True only when the entry is meant to show both kinds; for example, percent true and
        /// numeric false gives false.
        /// </summary>
        public bool IsCompleteValueContainer { get { return IsPercentValueContainer && IsNumericValueContainer; } }

        public bool IsPercentValueDefined { get { return PercentValue.HasValue; } }

        /// <summary>
        /// Either numeric form counts: IntegerValue 42 with RealValue null is defined.
        /// </summary>
        public bool IsNumericValueDefined { get { return RealValue.HasValue || IntegerValue.HasValue; } }

        /// <summary>
        /// Both sides are needed: PercentValue 55.3 with no integer or real value gives false.
        /// </summary>
        public bool IsCompleteValueDefined { get { return IsPercentValueDefined && IsNumericValueDefined; } }

        private double? _percentValue;
        public double? PercentValue
        {
            get { return _percentValue; }
            set
            {
                _percentValue = value;
                // Events fire even when the new value equals the old one, because the setters do
                // not compare values.
                OnPropertyChanged(() => PercentValue);
                OnPropertyChanged(() => IsPercentValueDefined);
                OnPropertyChanged(() => IsCompleteValueDefined);
            }
        }

        private long? _integerValue;
        public long? IntegerValue
        {
            get { return _integerValue; }
            set
            {
                _integerValue = value;
                OnPropertyChanged(() => IntegerValue);
                OnPropertyChanged(() => IsNumericValueDefined);
                OnPropertyChanged(() => IsCompleteValueDefined);
            }
        }

        private double? _realValue;
        public double? RealValue
        {
            get { return _realValue; }
            set
            {
                _realValue = value;
                OnPropertyChanged(() => RealValue);
                OnPropertyChanged(() => IsNumericValueDefined);
                OnPropertyChanged(() => IsCompleteValueDefined);
            }
        }
	}
}
