/*
 * A templated control that shows a string Value and can switch its Foreground to an alternate
 * brush. Turning ShouldTriggerAlternateBrush on stores the current Foreground in _cachedBrush once
 * and applies AlternateForegroundBrush. Turning it off puts the stored brush back. Both
 * property-changed callbacks are static, check the sender's type, and then forward to an instance
 * method.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Controls
{
    public class ComparisionItemControl : Control
    {
        /// <summary>
        /// Because the default is false, the callback runs only when the value actually changes. So
        /// false is only ever handled after an earlier true.
        /// </summary>
        public static readonly DependencyProperty ShouldTriggerAlternateBrushProperty = DependencyProperty.Register("ShouldTriggerAlternateBrush", typeof(bool), typeof(ComparisionItemControl), new PropertyMetadata(false, OnShouldTriggerAlternateBrushChanged));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ComparisionItemControl), new PropertyMetadata(null));
        public static readonly DependencyProperty AlternateForegroundBrushProperty = DependencyProperty.Register("AlternateForegroundBrush", typeof(Brush), typeof(ComparisionItemControl), new PropertyMetadata(OnAlternateForegroundBrushChanged));

        /// <summary>
        /// Holds the Foreground that was current the first time the alternate brush was requested.
        /// It is never reset, so every later restore returns that first brush.
        /// </summary>
        private Brush _cachedBrush;

        public ComparisionItemControl()
        {
            // Points the control at the default style keyed by its own type, which supplies its
            // template.
            DefaultStyleKey = typeof(ComparisionItemControl);
        }

        public string Value
        {
            get { return GetValue(ValueProperty) as string; }
            set { SetValue(ValueProperty, value); }
        }

        public bool ShouldTriggerAlternateBrush
        {
            get { return (bool)GetValue(ShouldTriggerAlternateBrushProperty); }
            set { SetValue(ShouldTriggerAlternateBrushProperty, value); }
        }

        public Brush AlternateForegroundBrush
        {
            get { return GetValue(AlternateForegroundBrushProperty) as Brush; }
            set { SetValue(AlternateForegroundBrushProperty, value); }
        }

        private void OnShouldTriggerAlternateBrushChanged(bool shouldTriggerAlternateBrush)
        {
            if (shouldTriggerAlternateBrush)
            {
                // Captures the brush only once, so toggling on again does not overwrite the
                // original colour with the alternate one.
                if (_cachedBrush == null)
                {
                    _cachedBrush = Foreground;
                }

                // AlternateForegroundBrush is read only at the moment the flag changes. If it is
                // null, Foreground stays as it was.
                if (AlternateForegroundBrush != null)
                {
                    Foreground = AlternateForegroundBrush;
                }
            }
            else
            {
                // The cache is empty only if the alternate brush was never requested. In that case
                // there is nothing to restore.
                if (_cachedBrush != null)
                {
                    Foreground = _cachedBrush;
                }
            }
        }

        protected void OnAlternateForegroundBrushChanged(Brush brush)
        {
        }

        /// <summary>
        /// Static callback required by PropertyMetadata. Senders of other types are ignored.
        /// </summary>
        private static void OnShouldTriggerAlternateBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ComparisionItemControl))
            {
                return;
            }

            (d as ComparisionItemControl).OnShouldTriggerAlternateBrushChanged((bool)e.NewValue);
        }

        private static void OnAlternateForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ComparisionItemControl))
            {
                return;
            }

            (d as ComparisionItemControl).OnAlternateForegroundBrushChanged(e.NewValue as Brush);
        }
    }
}
