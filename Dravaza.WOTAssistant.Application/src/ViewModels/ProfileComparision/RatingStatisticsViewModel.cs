/*
 * Puts two ratings side by side, one row for value and one for place, and flags which side is
 * better in each row. Reinitialize fills both rows from LeftModel and RightModel and clears them
 * when both are missing. When only one side exists, its text is shown but neither side is flagged.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public class RatingStatisticsViewModel : ComparisionViewModelBase<Rating>
    {
        private ComparisionItemViewModel _place = new ComparisionItemViewModel();
        private ComparisionItemViewModel _value = new ComparisionItemViewModel();

        public ComparisionItemViewModel Place
        {
            get { return _place; }
            set
            {
                // A null assignment is replaced with an empty item, so Reinitialize and Clear can
                // use the field without null checks.
                _place = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => Place);
            }
        }

        public ComparisionItemViewModel Value
        {
            get { return _value; }
            set
            {
                _value = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => Value);
            }
        }

        protected override void Reinitialize()
        {
            base.Reinitialize();

            if (LeftModel == null && RightModel == null)
            {
                _value.Clear();
                _value.Refresh();

                _place.Clear();
                _place.Refresh();
                return;
            }

            _value.LeftValue = ToValue(LeftModel);
            _value.RightValue = ToValue(RightModel);
            _value.IsLeftValueBetter = IsValueGreater(LeftModel, RightModel);
            _value.IsRightValueBetter = IsValueGreater(RightModel, LeftModel);

            _place.LeftValue = ToPlace(LeftModel);
            _place.RightValue = ToPlace(RightModel);
            _place.IsLeftValueBetter = IsPlaceGreater(LeftModel, RightModel);
            _place.IsRightValueBetter = IsPlaceGreater(RightModel, LeftModel);
        }

        private static bool IsValueGreater(Rating first, Rating second)
        {
            // The higher value wins, and a tie flags neither side.
            return first != null && second != null && first.Value > second.Value;
        }

        private static bool IsPlaceGreater(Rating first, Rating second)
        {
            // The lower place wins, and a side with a place beats one without. For example, left
            // place 50 against a missing right place flags only left, and two missing places flag
            // neither side.
            return first != null && second != null && first.Place != null && (second.Place == null || first.Place.Value < second.Place.Value);
        }

        private static string ToValue(Rating model)
        {
            return model.ToCultureAwareValueString();
        }

        private static string ToPlace(Rating model)
        {
            return model.ToCultureAwarePlaceString();
        }

        public override void Clear()
        {
            _place.Clear();
            _value.Clear();
            base.Clear();
        }
    }
}
