/*
 * Maps a read flag to a text brush: true gives the shared grey brush, false gives white; value
 * must be a boxed bool.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Dravaza.WOTAssistant.Application.Views.Converters
{
	public class BooleanToReadArticleConverter : IValueConverter
	{
		private static readonly SolidColorBrush ReadColor = new SolidColorBrush(Color.FromArgb(255, 0x7C, 0x7C, 0x7C));
		private static readonly SolidColorBrush UnreadColor = new SolidColorBrush(Colors.White);

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return !(bool)value ? UnreadColor : ReadColor;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Compares by reference, so only the exact static grey brush instance converts back to
			// true.
			return value == ReadColor;
		}
	}
}
