// Stand-in for Silverlight's System.Windows.Thickness: the four sides and their XAML text form.
using System.Globalization;

namespace System.Windows
{
    public struct Thickness
    {
        /// <summary>
        /// Silverlight's one-value uniform constructor has no match here.
        /// </summary>
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
        }
    }
}
