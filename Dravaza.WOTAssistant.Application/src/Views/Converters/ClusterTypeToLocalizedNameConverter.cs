/*
 * Turns a data server cluster value into localized display text for bindings. The Russia,
 * UnitedStates and Europe values get resource strings, any other value yields an empty string, and
 * converting back is not supported.
 */
namespace Dravaza.WOTAssistant.Application.Views.Converters
{
    using System;
    using System.Windows.Data;

    using Dravaza.WOTAssistant.Domain;

    public class ClusterTypeToLocalizedNameConverter : IValueConverter
    {
        #region IValueConverter Members

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes the value directly, so a null value or one of another type throws instead of
            // falling to the default branch.
            switch ((DataServerClusterType)value)
            {
                case DataServerClusterType.Russia:
                    return Dravaza.WOTAssistant.Localization.ApplicationResources.LoginPageClusterServerTypeNameRussia;
                case DataServerClusterType.UnitedStates:
                    return Dravaza.WOTAssistant.Localization.ApplicationResources.LoginPageClusterServerTypeNameUnitedStates;
                case DataServerClusterType.Europe:
                    return Dravaza.WOTAssistant.Localization.ApplicationResources.LoginPageClusterServerTypeNameEuro;
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a two-way binding that writes back through this converter throws.
            throw new System.NotSupportedException();
        }

        #endregion // Implementation of IValueConverter

        #endregion // IValueConverter Members
    }
}
