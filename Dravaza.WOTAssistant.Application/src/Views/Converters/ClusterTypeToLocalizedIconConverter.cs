/*
 * One-way converter that turns a DataServerClusterType into the matching login-page cluster icon,
 * loaded from a relative resource URI; ConvertBack always throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using Dravaza.WOTAssistant.Domain;
using System.Windows.Media.Imaging;

namespace Dravaza.WOTAssistant.Application.Views.Converters
{
	/// <summary>
	/// See http://msdn.microsoft.com/en-us/library/system.windows.data.ivalueconverter.aspx
	/// for more details about IValueConverter.
	/// </summary>
	public class ClusterTypeToLocalizedIconConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			DataServerClusterType type = (DataServerClusterType)value;
			// The Na cluster uses the Us icon file, and a new BitmapImage is created on every
			// conversion.
			switch (type)
			{
				case DataServerClusterType.Ru:
					return new BitmapImage(new Uri("../Resources/Images/LoginPage/LoginPageClusterListPickerRuIcon.png", UriKind.Relative));
				case DataServerClusterType.Na:
					return new BitmapImage(new Uri("../Resources/Images/LoginPage/LoginPageClusterListPickerUsIcon.png", UriKind.Relative));
				case DataServerClusterType.Eu:
					return new BitmapImage(new Uri("../Resources/Images/LoginPage/LoginPageClusterListPickerEuIcon.png", UriKind.Relative));
				// Any other cluster value yields an empty string instead of an image, so the
				// binding target receives a non-image value.
				default:
					return string.Empty;
			}
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
