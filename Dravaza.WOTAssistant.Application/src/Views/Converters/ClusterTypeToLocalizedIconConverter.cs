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
		/// <summary>
		/// The value must be a DataServerClusterType; anything else throws on the cast. Unknown
		/// clusters yield an empty string instead of an image, so no icon is shown.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			DataServerClusterType type = (DataServerClusterType)value;
			switch (type)
			{
				case DataServerClusterType.Ru:
					// Relative URIs resolve against the page, hence the leading "../" to reach the
					// Resources folder.
					var BitmapImageRu = new BitmapImage(new Uri("../Resources/Images/LoginPage/LoginPageClusterListPickerRuIcon.png", UriKind.Relative));
					return BitmapImageRu;
				case DataServerClusterType.Na:
					var BitmapImageUs = new BitmapImage(new Uri("../Resources/Images/LoginPage/LoginPageClusterListPickerUsIcon.png", UriKind.Relative));
					return BitmapImageUs;
				case DataServerClusterType.Eu:
					var BitmapImageEu = new BitmapImage(new Uri("../Resources/Images/LoginPage/LoginPageClusterListPickerEuIcon.png", UriKind.Relative));
					return BitmapImageEu;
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
