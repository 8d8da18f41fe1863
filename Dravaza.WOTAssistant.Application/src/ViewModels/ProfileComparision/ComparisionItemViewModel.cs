/*
 * Holds one compared statistic: the display string for each side and a flag per side saying that
 * side is better. AreValuesEqual is derived from the two flags, so each flag setter also notifies
 * it. The parameterless Clear resets fields without notifying anyone, and Clear(false) raises the
 * notifications afterwards.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public class ComparisionItemViewModel : PartialViewModelBase
    {
        #region Fields

        /// <summary>
        /// The strings are stored as given; the item does no formatting or comparing of its own.
        /// </summary>
        private string _leftValue;
        private string _rightValue;
        private bool _isLeftValueBetter;
        private bool _isRightValueBetter;

        #endregion

        #region Properties

        /// <summary>
        /// Левое значение сравнения (в строковом представлении значения)
        /// </summary>
        public string LeftValue
        {
            get { return _leftValue; }
            set
            {
                _leftValue = value;
                NotifyOfPropertyChange(()=> LeftValue);
            }
        }

        /// <summary>
        /// Правое значение сравнения (в строковом представлении значения)
        /// </summary>
        public string RightValue
        {
            get { return _rightValue; }
            set
            {
                _rightValue = value;
                NotifyOfPropertyChange(()=> RightValue);
            }
        }

        /// <summary>
        /// Левое значение лучше
        /// </summary>
        public bool IsLeftValueBetter
        {
            get { return _isLeftValueBetter; }
            set
            {
                _isLeftValueBetter = value; 
                NotifyOfPropertyChange(()=> IsLeftValueBetter);
                // AreValuesEqual has no field of its own, so a change to either flag must announce
                // it here.
                NotifyOfPropertyChange(() => AreValuesEqual);
            }
        }

        /// <summary>
        /// Правое значение лучше
        /// </summary>
        public bool IsRightValueBetter
        {
            get { return _isRightValueBetter; }
            set
            {
                _isRightValueBetter = value; 
                NotifyOfPropertyChange(()=> IsRightValueBetter);
                NotifyOfPropertyChange(() => AreValuesEqual);
            }
        }

        /// <summary>
        /// Значения равны (т.е. оба не лучшие или оба лучшие)
        /// </summary>
        public bool AreValuesEqual
        {
            // True when neither side is flagged, which is what the comparers produce for equal or
            // missing values, and also true when both sides are flagged.
            get { return IsLeftValueBetter == IsRightValueBetter; }
        }

        #endregion

        #region Overrides

        public override void Clear()
        {
            // The fields are written directly rather than through the setters, so no notifications
            // are raised; callers that need the view updated use Clear(false) or Refresh.
            _isLeftValueBetter = false;
            _isRightValueBetter = false;

            _leftValue = null;
            _rightValue = null;

            base.Clear();
        }

        /// <summary>
        /// With silent set to true this behaves like Clear(); with false it then announces every
        /// property, including the derived AreValuesEqual.
        /// </summary>
        public void Clear(bool silent)
        {
            Clear();
            if (silent)
            {
                return;
            }

            NotifyOfPropertyChange(() => RightValue);
            NotifyOfPropertyChange(() => LeftValue);
            NotifyOfPropertyChange(() => IsLeftValueBetter);
            NotifyOfPropertyChange(() => IsRightValueBetter);
            NotifyOfPropertyChange(() => AreValuesEqual);

        }

        #endregion
    }
}
