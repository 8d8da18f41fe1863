/*
 * A templated control that shows a statistic Value with an optional Prefix and colours it by
 * comparison status. Changes to IsBetterValue, IsWorseValue or IsValueInversed all rerun
 * OnValueStatusChanged. That method rebuilds Prefix and Foreground from the current values of all
 * three flags, so the order in which they are set does not change the final result. IsVisible is
 * mapped straight onto Visibility. The original Foreground is kept in _cachedBrush so it can be
 * restored when neither status applies.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Controls
{
    public class StatisticsItemControl : Control
    {
        /// <summary>
        /// Filled on the first status evaluation, before any status brush is applied, so it holds
        /// the original Foreground. It is never refreshed afterwards.
        /// </summary>
        private Brush _cachedBrush;

        /// <summary>
        /// Defaults to true. The callback fires only on a change, so Visibility is left alone until
        /// IsVisible is first set to false.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(StatisticsItemControl), new PropertyMetadata(true, OnIsVisibleChanged));
        /// <summary>
        /// Inversion swaps only the prefix text, not the brush. For example, IsBetterValue true
        /// with IsValueInversed true shows WorseValuePrefix but still uses
        /// BetterValueForegroundBrush.
        /// </summary>
        public static readonly DependencyProperty IsValueInversedProperty = DependencyProperty.Register("IsValueInversed", typeof(bool), typeof(StatisticsItemControl), new PropertyMetadata(false, OnIsValueInversedChanged));
        /// <summary>
        /// The two prefix-visibility flags have no callbacks and are not read by this class. They
        /// are only stored for bindings.
        /// </summary>
        public static readonly DependencyProperty IsBetterValuePrefixVisibleProperty = DependencyProperty.Register("IsBetterValuePrefixVisible", typeof(bool), typeof(StatisticsItemControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsBetterValueProperty = DependencyProperty.Register("IsBetterValue", typeof(bool), typeof(StatisticsItemControl), new PropertyMetadata(false, OnIsBetterValueChanged));
        public static readonly DependencyProperty IsWorseValuePrefixVisibleProperty = DependencyProperty.Register("IsWorseValuePrefixVisible", typeof(bool), typeof(StatisticsItemControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsWorseValueProperty = DependencyProperty.Register("IsWorseValue", typeof(bool), typeof(StatisticsItemControl), new PropertyMetadata(false, OnIsWorseValueChanged));
        public static readonly DependencyProperty PrefixProperty = DependencyProperty.Register("Prefix", typeof(string), typeof(StatisticsItemControl), new PropertyMetadata(null));
        public static readonly DependencyProperty BetterValuePrefixProperty = DependencyProperty.Register("BetterValuePrefix", typeof(string), typeof(StatisticsItemControl), new PropertyMetadata(null));
        public static readonly DependencyProperty WorseValuePrefixProperty = DependencyProperty.Register("WorseValuePrefix", typeof(string), typeof(StatisticsItemControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(StatisticsItemControl), new PropertyMetadata(null));
        /// <summary>
        /// Registered with no metadata, so the default is null and there is no callback. Assigning
        /// a new brush does not recolour the control until a status flag changes.
        /// </summary>
        public static readonly DependencyProperty BetterValueForegroundBrushProperty = DependencyProperty.Register("BetterValueForegroundBrush", typeof(Brush), typeof(StatisticsItemControl), null);
        public static readonly DependencyProperty WorseValueForegroundBrushProperty = DependencyProperty.Register("WorseValueForegroundBrush", typeof(Brush), typeof(StatisticsItemControl), null);

        public StatisticsItemControl()
        {
            DefaultStyleKey = typeof(StatisticsItemControl);
        }

        public string Value
        {
            get { return GetValue(ValueProperty) as string; }
            set { SetValue(ValueProperty, value); }
        }

        public string Prefix
        {
            get { return GetValue(PrefixProperty) as string; }
            set { SetValue(PrefixProperty, value); }
        }

        public string BetterValuePrefix
        {
            get { return GetValue(BetterValuePrefixProperty) as string; }
            set { SetValue(BetterValuePrefixProperty, value); }
        }

        public string WorseValuePrefix
        {
            get { return GetValue(WorseValuePrefixProperty) as string; }
            set { SetValue(WorseValuePrefixProperty, value); }
        }

        public bool IsValueInversed
        {
            get { return (bool)GetValue(IsValueInversedProperty); }
            set { SetValue(IsValueInversedProperty, value); }
        }

        public bool IsBetterValuePrefixVisible
        {
            get { return (bool)GetValue(IsBetterValuePrefixVisibleProperty); }
            set { SetValue(IsBetterValuePrefixVisibleProperty, value); }
        }

        public bool IsWorseValuePrefixVisible
        {
            get { return (bool)GetValue(IsWorseValuePrefixVisibleProperty); }
            set { SetValue(IsWorseValuePrefixVisibleProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsBetterValue
        {
            get { return (bool)GetValue(IsBetterValueProperty); }
            set { SetValue(IsBetterValueProperty, value); }
        }

        public bool IsWorseValue
        {
            get { return (bool)GetValue(IsWorseValueProperty); }
            set { SetValue(IsWorseValueProperty, value); }
        }

        public Brush BetterValueForegroundBrush
        {
            get { return GetValue(BetterValueForegroundBrushProperty) as Brush; }
            set { SetValue(BetterValueForegroundBrushProperty, value); }
        }

        public Brush WorseValueForegroundBrush
        {
            get { return GetValue(WorseValueForegroundBrushProperty) as Brush; }
            set { SetValue(WorseValueForegroundBrushProperty, value); }
        }

        private void OnIsVisibleChanged(bool val)
        {
            // Collapsed also removes the control from layout, not just from view.
            Visibility = val ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnValueStatusChanged()
        {
            // Stores the foreground before it is first replaced, so the else branch has something
            // to restore.
            if (_cachedBrush == null)
            {
                _cachedBrush = Foreground;
            }

            // IsBetterValue is checked first, so it wins if both status flags are true.
            if (IsBetterValue)
            {
                // With IsValueInversed false, a better value gets BetterValuePrefix. With it true,
                // the same value gets WorseValuePrefix.
                Prefix = IsValueInversed ? WorseValuePrefix : BetterValuePrefix;
                var brush = BetterValueForegroundBrush;

                // A null brush leaves the current Foreground unchanged, even if an earlier status
                // evaluation set it.
                if (brush != null)
                {
                    Foreground = brush;
                }
            }
            else if (IsWorseValue)
            {
                // Mirrors the better branch: inversion swaps in BetterValuePrefix, while the brush
                // stays WorseValueForegroundBrush.
                Prefix = IsValueInversed ? BetterValuePrefix : WorseValuePrefix;
                var brush = WorseValueForegroundBrush;

                if (brush != null)
                {
                    Foreground = brush;
                }
            }
            else
            {
                // When neither status flag is set, the prefix is cleared and the original
                // foreground comes back.
                Prefix = null;

                if (_cachedBrush != null)
                {
                    Foreground = _cachedBrush;
                }
            }
        }

        /// <summary>
        /// Flipping inversion reruns the whole evaluation so the prefix already shown is swapped
        /// immediately.
        /// </summary>
        private static void OnIsValueInversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is StatisticsItemControl))
            {
                return;
            }

            (d as StatisticsItemControl).OnValueStatusChanged();
        }

        /// <summary>
        /// Every status flag shares one evaluation path, so each change recomputes both Prefix and
        /// Foreground.
        /// </summary>
        private static void OnIsBetterValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is StatisticsItemControl))
            {
                return;
            }

            (d as StatisticsItemControl).OnValueStatusChanged();
        }

        private static void OnIsWorseValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is StatisticsItemControl))
            {
                return;
            }

            (d as StatisticsItemControl).OnValueStatusChanged();
        }

        /// <summary>
        /// Forwards the new boolean so the instance method can map it onto Visibility.
        /// </summary>
        private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is StatisticsItemControl))
            {
                return;
            }

            (d as StatisticsItemControl).OnIsVisibleChanged((bool)e.NewValue);
        }
    }
}
