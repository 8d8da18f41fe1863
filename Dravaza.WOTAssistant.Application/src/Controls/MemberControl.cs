/*
 * MemberControl turns a player's clan fields into a card. Changes to the clan abbreviation, name
 * or colour string all call UpdateClanInformation. That method decides which of two blocks is
 * visible: the clan-member block or the not-in-clan block. It then rebuilds the text in the
 * ClanInformationTextBlock template part. The colour string is first parsed into ClanBrush, and a
 * URI property is turned into a bitmap for ClanImageSource. The two emblem and info visibilities
 * are each mirrored by a bool property. The bracketed clan text appears only after OnApplyTemplate
 * has found the part, because every rebuild before that changes only the visibilities.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Controls
{
    /// <summary>
    /// Player card that shows a nickname and, when a clan abbreviation or name is present, a clan
    /// block with a coloured tag and an emblem.
    /// </summary>
    public class MemberControl : Control
    {
        /// <summary>
        /// Template part; stays null until OnApplyTemplate, and every content update skips it until
        /// then.
        /// </summary>
        private TextBlock _clanInformationTextBlock;

        public static readonly DependencyProperty NickNameProperty = DependencyProperty.Register("NickName", typeof(string), typeof(MemberControl), new PropertyMetadata(null));
        public static readonly DependencyProperty NotInClanTextProperty = DependencyProperty.Register("NotInClanText", typeof(string), typeof(MemberControl), new PropertyMetadata(null));
        /// <summary>
        /// These two registrations pass only a callback, so their default value is null. Any change
        /// to either one reruns UpdateClanInformation through OnClanInfoChanged.
        /// </summary>
        public static readonly DependencyProperty ClanAbbreviationProperty = DependencyProperty.Register("ClanAbbreviation", typeof(string), typeof(MemberControl), new PropertyMetadata(OnClanAbbreviationChanged));
        public static readonly DependencyProperty ClanNameProperty = DependencyProperty.Register("ClanName", typeof(string), typeof(MemberControl), new PropertyMetadata(OnClanNameChanged));
        /// <summary>
        /// The parsed colour is written to ClanBrush. Setting ClanBrush directly has no callback,
        /// so the text block keeps its old colours until some other clan change rebuilds it.
        /// </summary>
        public static readonly DependencyProperty ClanColorStringProperty = DependencyProperty.Register("ClanColorString", typeof(string), typeof(MemberControl), new PropertyMetadata(null, OnClanColorStringChanged));
        public static readonly DependencyProperty ClanBrushProperty = DependencyProperty.Register("ClanBrush", typeof(Brush), typeof(MemberControl), new PropertyMetadata(null));
        /// <summary>
        /// ClanImageSource is the value the template uses. Setting it directly works too, but then
        /// ClanImageSourceUri no longer matches it.
        /// </summary>
        public static readonly DependencyProperty ClanImageSourceUriProperty = DependencyProperty.Register("ClanImageSourceUri", typeof(Uri), typeof(MemberControl), new PropertyMetadata(null, OnClanImageSourceUriChanged));
        public static readonly DependencyProperty ClanImageSourceProperty = DependencyProperty.Register("ClanImageSource", typeof(ImageSource), typeof(MemberControl), new PropertyMetadata(null));        
        /// <summary>
        /// Each Visibility property is paired with a bool property, and their callbacks set each
        /// other. The loop stops because the second write sets the same value, and no change
        /// callback fires for it.
        /// </summary>
        public static readonly DependencyProperty ClanEmblemVisibilityProperty = DependencyProperty.Register("ClanEmblemVisibility", typeof(Visibility), typeof(MemberControl), new PropertyMetadata(Visibility.Collapsed, OnClanEmblemVisibilityChanged));
        /// <summary>
        /// Nothing in this class sets ClanInfoVisibility or IsClanInfoVisible from clan data. Only
        /// callers and bindings change them, separately from the two block visibilities below.
        /// </summary>
        public static readonly DependencyProperty ClanInfoVisibilityProperty = DependencyProperty.Register("ClanInfoVisibility", typeof(Visibility), typeof(MemberControl), new PropertyMetadata(Visibility.Collapsed, OnClanInfoVisibilityChanged));
        public static readonly DependencyProperty IsClanInfoVisibleProperty = DependencyProperty.Register("IsClanInfoVisible", typeof(bool), typeof(MemberControl), new PropertyMetadata(false, OnIsClanInfoVisibleChanged));
        public static readonly DependencyProperty IsClanEmblemVisibleProperty = DependencyProperty.Register("IsClanEmblemVisible", typeof(bool), typeof(MemberControl), new PropertyMetadata(false, OnIsClanEmblemVisibleChanged));
        /// <summary>
        /// The block defaults match empty clan fields: the not-in-clan block starts visible and the
        /// member block starts collapsed. Only UpdateClanInformation writes them later, and they
        /// have no change callback.
        /// </summary>
        public static readonly DependencyProperty ClanMemberBlockVisibilityProperty = DependencyProperty.Register("ClanMemberBlockVisibility", typeof(Visibility), typeof(MemberControl), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty NotClanMemberBlockVisibilityProperty = DependencyProperty.Register("NotClanMemberBlockVisibility", typeof(Visibility), typeof(MemberControl), new PropertyMetadata(Visibility.Visible));

        public MemberControl()
        {
            // The default style found by this key is expected to supply the
            // "ClanInformationTextBlock" part that OnApplyTemplate looks for.
            DefaultStyleKey = typeof(MemberControl);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Clan properties may be bound before the template exists, so the text block is filled
            // again once the part is found.
            _clanInformationTextBlock = GetTemplateChild("ClanInformationTextBlock") as TextBlock;

            // This call also resets both block visibilities, so a template change leaves them
            // matching the current clan fields.
            UpdateClanInformation();
        }

        public string NickName
        {
            get { return GetValue(NickNameProperty) as string; }
            set { SetValue(NickNameProperty, value); }
        }

        public string ClanAbbreviation
        {
            get { return GetValue(ClanAbbreviationProperty) as string; }
            set { SetValue(ClanAbbreviationProperty, value); }
        }

        public string ClanName
        {
            get { return GetValue(ClanNameProperty) as string; }
            set { SetValue(ClanNameProperty, value); }
        }

        public string ClanColorString
        {
            get { return GetValue(ClanColorStringProperty) as string; }
            set { SetValue(ClanColorStringProperty, value); }
        }

        public string NotInClanText
        {
            get { return GetValue(NotInClanTextProperty) as string; }
            set { SetValue(NotInClanTextProperty, value); }
        }

        public Brush ClanBrush
        {
            get { return GetValue(ClanBrushProperty) as Brush; }
            set { SetValue(ClanBrushProperty, value); }
        }

        public ImageSource ClanImageSource
        {
            get { return GetValue(ClanImageSourceProperty) as ImageSource; }
            set { SetValue(ClanImageSourceProperty, value); }
        }

        public Uri ClanImageSourceUri 
        {
            get { return GetValue(ClanImageSourceUriProperty) as Uri; }
            set { SetValue(ClanImageSourceUriProperty, value); }
        }

        public Visibility ClanEmblemVisibility
        {
            get { return (Visibility)GetValue(ClanEmblemVisibilityProperty); }
            set { SetValue(ClanEmblemVisibilityProperty, value); }
        }

        public Visibility ClanInfoVisibility
        {
            get { return (Visibility)GetValue(ClanInfoVisibilityProperty); }
            set { SetValue(ClanInfoVisibilityProperty, value); }
        }

        public Visibility ClanMemberBlockVisibility
        {
            get { return (Visibility)GetValue(ClanMemberBlockVisibilityProperty); }
            set { SetValue(ClanMemberBlockVisibilityProperty, value); }
        }

        public Visibility NotClanMemberBlockVisibility
        {
            get { return (Visibility)GetValue(NotClanMemberBlockVisibilityProperty); }
            set { SetValue(NotClanMemberBlockVisibilityProperty, value); }
        }

        public bool IsClanInfoVisible
        {
            get { return (bool)GetValue(IsClanInfoVisibleProperty); }
            set { SetValue(IsClanInfoVisibleProperty, value); }
        }

        public bool IsClanEmblemVisible
        {
            get { return (bool)GetValue(IsClanEmblemVisibleProperty); }
            set { SetValue(IsClanEmblemVisibleProperty, value); }
        }

        /// <summary>
        /// Hidden and Collapsed both map to false. For example, setting ClanEmblemVisibility to
        /// Hidden sets IsClanEmblemVisible to false, and that writes Collapsed back. The next pass
        /// gives false again, which is no change, so the loop stops after one extra step.
        /// </summary>
        private static bool ToBoolean(Visibility val)
        {
            return val == Visibility.Visible;
        }

        /// <summary>
        /// Never returns Hidden, so a bool-driven change always collapses the element instead of
        /// keeping its space.
        /// </summary>
        private static Visibility ToVisibility(bool val)
        {
            return val ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void OnClanColorStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is MemberControl))
            {
                return;
            }

            // A null or empty colour string is ignored, keeping the previous ClanBrush.
            var val = e.NewValue;
            if (val == null || !(val is string) || string.IsNullOrEmpty(val as string))
            {
                return;
            }

            // Malformed strings make ConvertToColor throw inside the property callback.
            var color = ConvertToColor(val as string);

            (d as MemberControl).ClanBrush = new SolidColorBrush(color);
            (d as MemberControl).UpdateClanInformation();
        }

        private static void OnClanImageSourceUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is MemberControl))
            {
                return;
            }

            // The emblem is decoded in the background; a null URI clears the image.
            var uri = e.NewValue as Uri;
            (d as MemberControl).ClanImageSource = uri != null ? new BitmapImage()
            {
                CreateOptions = BitmapCreateOptions.BackgroundCreation,
                UriSource = uri
            } : null;
        }

        private static void OnClanEmblemVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is MemberControl))
            {
                return;
            }

            (d as MemberControl).IsClanEmblemVisible = ToBoolean((Visibility)e.NewValue);
        }

        /// <summary>
        /// Mirror of the callback above. Setting true gives Visible, which converts back to true,
        /// so the pair settles after a single round.
        /// </summary>
        private static void OnIsClanEmblemVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is MemberControl))
            {
                return;
            }

            (d as MemberControl).ClanEmblemVisibility = ToVisibility((bool)e.NewValue);
        }

        private static void OnClanInfoVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is MemberControl))
            {
                return;
            }

            (d as MemberControl).IsClanInfoVisible = ToBoolean((Visibility)e.NewValue);
        }

        private static void OnIsClanInfoVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is MemberControl))
            {
                return;
            }

            (d as MemberControl).ClanInfoVisibility = ToVisibility((bool)e.NewValue);
        }

        private static void OnClanAbbreviationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Abbreviation and name share one path because membership and the text both depend on
            // the two values together.
            OnClanInfoChanged(d);
        }

        private static void OnClanNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OnClanInfoChanged(d);
        }

        private static void OnClanInfoChanged(DependencyObject d)
        {
            if (!(d is MemberControl))
            {
                return;
            }

            (d as MemberControl).UpdateClanInformation();
        }

        /// <summary>
        /// Accepts "RRGGBB" or "AARRGGBB" with any '#' removed. For example, "#FF8000" gives alpha
        /// 255, red 255, green 128, blue 0. Any other length throws InvalidOperationException.
        /// </summary>
        private static Color ConvertToColor(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Every '#' is removed, not just a leading one. The length check below is applied
                // to the stripped string, so "#FF8000" counts as six characters.
                str = str.Replace("#", string.Empty);

                if (str.Length == 6 || str.Length == 8)
                {
                    // The three-byte branch adds full opacity. Any other byte count from
                    // ToByteArray falls into the four-byte branch, which reads indexes 0 to 3.
                    var bytes = str.ToByteArray();

                    // Three bytes have no alpha, so the colour is made fully opaque. Otherwise the
                    // first byte is alpha.
                    if (bytes.Length == 3)
                    {
                        return Color.FromArgb(255, bytes[0], bytes[1], bytes[2]);
                    }
                    else
                    {
                        return Color.FromArgb(bytes[0], bytes[1], bytes[2], bytes[3]);
                    }
                }
            }

            // Null, empty and wrong-length strings all end here. For example, "#FFF" strips to
            // three characters and throws. The only caller, OnClanColorStringChanged, has already
            // filtered out null and empty strings.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Both blocks are collapsed before the content is rebuilt, then exactly one of them is
        /// shown.
        /// </summary>
        private void UpdateClanInformation()
        {
            ClanMemberBlockVisibility = Visibility.Collapsed;
            NotClanMemberBlockVisibility = Visibility.Collapsed;

            // Membership needs only one of abbreviation or name, but the tag text below needs
            // both.
            var isMemberInClan = !string.IsNullOrEmpty(ClanAbbreviation) || !string.IsNullOrEmpty(ClanName);
            // The content is rebuilt while both blocks are collapsed. Before the template is
            // applied this step returns at once, but the visibilities below are still set.
            UpdateClanInformationContent();

            // Exactly one block becomes visible. With abbreviation "ABC" and an empty name, the
            // member block shows but its text block stays empty, because the content step needs
            // both values.
            ClanMemberBlockVisibility = ToVisibility(isMemberInClan);
            NotClanMemberBlockVisibility = ToVisibility(!isMemberInClan);
        }

        private void UpdateClanInformationContent()
        {
            // The template part has not been found yet. OnApplyTemplate calls
            // UpdateClanInformation again once it has, so nothing is lost by returning here.
            if (_clanInformationTextBlock == null)
            {
                return;
            }

            // Cleared first so repeated updates never append duplicate runs; when a field is
            // missing, the text stays empty.
            _clanInformationTextBlock.Inlines.Clear();

            if (string.IsNullOrEmpty(ClanAbbreviation) || string.IsNullOrEmpty(ClanName))
            {
                return;
            }

            // The Span keeps the opening bracket, the abbreviation and the closing bracket
            // together as one inline. With abbreviation "ABC" and name "Alpha" the final text
            // reads "[ABC] Alpha".
            var inline = new Span();
            var opening = new Run() { Text = "[" };
            var closing = new Run() { Text = "]" };

            // Only the brackets take the clan colour; the abbreviation and name keep the text
            // block's own Foreground.
            if (ClanBrush != null)
            {
                // The same brush instance is shared by both bracket runs. It comes from ClanBrush
                // as it stands at this rebuild, so a later colour change is applied only when
                // OnClanColorStringChanged triggers the next rebuild.
                opening.Foreground = ClanBrush;
                closing.Foreground = ClanBrush;
            }

            inline.Inlines.Add(opening);
            inline.Inlines.Add(new Run() { Text = ClanAbbreviation });
            inline.Inlines.Add(closing);

            _clanInformationTextBlock.Inlines.Add(inline);
            // The space and the name are separate runs added after the Span, so they always take
            // the text block's own formatting and never the clan brush.
            _clanInformationTextBlock.Inlines.Add(new Run() { Text = " " });
            _clanInformationTextBlock.Inlines.Add(new Run() { Text = ClanName });
        }
    }
}
