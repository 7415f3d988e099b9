/*
 * Extends the Forms label with tag markup in Text, a line height in device units, and font
 * shortcuts. Setting Text or any link or highlight property runs OnPropertyChanged, which reparses
 * the markup into a list of spans using one shared regex. UpdateFormsText uses the same regex to
 * strip the tags from the shown text, and GetChildElements hands the link spans to renderers for
 * taps. LineHeightDP and FontSize together set the LineHeight multiplier whenever either changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A label whose text may carry markup:
    /// <c>&lt;link id="TermsAndConditions"&gt;terms&lt;/link&gt;</c> shows "terms" as a link (in
    /// LinkColor, LinkFont and LinkTextDecoration) whose tap runs LinkTapCommand with a
    /// <see cref="LabelLinkParamater"/>, and <c>&lt;highlight&gt;text&lt;/highlight&gt;</c> shows
    /// "text" in HighlightColor and HighlightFont. Text keeps the markup (so bindings on it stay);
    /// renderers show <see cref="UpdateFormsText"/>, the text without the tags, and reach the
    /// links through <see cref="GetChildElements"/>.
    /// </summary>
    public class Label : Xamarin.Forms.Label
    {
        #region Bindable Properties

        /// <summary>
        /// Line height in device-independent units, turned into the LineHeight multiplier of the
        /// font size.
        /// </summary>
        public static readonly BindableProperty LineHeightDPProperty = BindableProperty.Create(
            propertyName: nameof(LineHeightDP),
            returnType: typeof(double),
            declaringType: typeof(Label),
            defaultValue: -1d,
            propertyChanged: (bindable, oldValue, newValue) => ((Label)bindable).UpdateLineHeight());

        /// <summary>
        /// At Default, link text keeps the label's own colour; any other value is copied to each
        /// link span.
        /// </summary>
        public static readonly BindableProperty LinkColorProperty = BindableProperty.Create(
            propertyName: nameof(LinkColor),
            returnType: typeof(Color),
            declaringType: typeof(Label),
            defaultValue: Color.Default);

        public static readonly BindableProperty LinkFontProperty = BindableProperty.Create(
            propertyName: nameof(LinkFont),
            returnType: typeof(string),
            declaringType: typeof(Label),
            defaultValue: null);

        public static readonly BindableProperty LinkTextDecorationProperty = BindableProperty.Create(
            propertyName: nameof(LinkTextDecoration),
            returnType: typeof(TextDecorations),
            declaringType: typeof(Label),
            defaultValue: TextDecorations.Underline);

        /// <summary>
        /// Shared by all links. Each link's tap passes its own LabelLinkParamater, so one command
        /// can tell the links apart by LinkId.
        /// </summary>
        public static readonly BindableProperty LinkTapCommandProperty = BindableProperty.Create(
            propertyName: nameof(LinkTapCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(Label),
            defaultValue: null);

        public static readonly BindableProperty HighlightColorProperty = BindableProperty.Create(
            propertyName: nameof(HighlightColor),
            returnType: typeof(Color),
            declaringType: typeof(Label),
            defaultValue: Color.Default);

        public static readonly BindableProperty HighlightFontProperty = BindableProperty.Create(
            propertyName: nameof(HighlightFont),
            returnType: typeof(string),
            declaringType: typeof(Label),
            defaultValue: null);

        /// <summary>
        /// The largest factor the platform's accessibility font scale may enlarge the text by;
        /// 0 for no limit.
        /// </summary>
        public static readonly BindableProperty MaximumScalingProperty = BindableProperty.Create(
            propertyName: nameof(MaximumScaling),
            returnType: typeof(double),
            declaringType: typeof(Label),
            defaultValue: 0d);

        /// <summary>
        /// Sets FontFamily.
        /// </summary>
        public static readonly BindableProperty FamilyProperty = BindableProperty.Create(
            propertyName: nameof(Family),
            returnType: typeof(string),
            declaringType: typeof(Label),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((Label)bindable).FontFamily = (string)newValue);

        /// <summary>
        /// Sets FontSize.
        /// </summary>
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(
            propertyName: nameof(Size),
            returnType: typeof(double),
            declaringType: typeof(Label),
            defaultValue: -1d,
            propertyChanged: (bindable, oldValue, newValue) => ((Label)bindable).FontSize = (double)newValue);

        #endregion
        #region Fields

        /// <summary>
        /// Matches one link or highlight element with an optional quoted id, in any letter case.
        /// Singleline lets the inner text span line breaks. The lazy text group stops at the first
        /// closing tag, and \k&lt;tag&gt; requires that tag to have the same name as the opening
        /// one, so &lt;link&gt;a&lt;/highlight&gt; is no match and stays as plain text.
        /// </summary>
        private static readonly Regex m_MarkupRegex = new Regex(
            "<(?<tag>link|highlight)(?:\\s+id\\s*=\\s*\"(?<id>[^\"]*)\")?\\s*>(?<text>.*?)</\\k<tag>>",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>
        /// Lists every property whose value ParseMarkup copies into spans. A change to any of them
        /// rebuilds the spans, so they don't keep an old colour, font or command.
        /// </summary>
        private static readonly string[] m_MarkupProperties =
        {
            TextProperty.PropertyName, LinkColorProperty.PropertyName, LinkFontProperty.PropertyName,
            LinkTextDecorationProperty.PropertyName, LinkTapCommandProperty.PropertyName,
            HighlightColorProperty.PropertyName, HighlightFontProperty.PropertyName
        };

        /// <summary>
        /// Holds the spans of the last parse, plain, link and highlight alike. It stays empty when
        /// Text has no markup.
        /// </summary>
        private List<Span> m_Spans = new List<Span>();

        #endregion
        #region Properties

        public double LineHeightDP
        {
            get { return (double)GetValue(LineHeightDPProperty); }
            set { SetValue(LineHeightDPProperty, value); }
        }

        public Color LinkColor
        {
            get { return (Color)GetValue(LinkColorProperty); }
            set { SetValue(LinkColorProperty, value); }
        }

        public string LinkFont
        {
            get { return (string)GetValue(LinkFontProperty); }
            set { SetValue(LinkFontProperty, value); }
        }

        public TextDecorations LinkTextDecoration
        {
            get { return (TextDecorations)GetValue(LinkTextDecorationProperty); }
            set { SetValue(LinkTextDecorationProperty, value); }
        }

        public ICommand LinkTapCommand
        {
            get { return (ICommand)GetValue(LinkTapCommandProperty); }
            set { SetValue(LinkTapCommandProperty, value); }
        }

        public Color HighlightColor
        {
            get { return (Color)GetValue(HighlightColorProperty); }
            set { SetValue(HighlightColorProperty, value); }
        }

        public string HighlightFont
        {
            get { return (string)GetValue(HighlightFontProperty); }
            set { SetValue(HighlightFontProperty, value); }
        }

        public double MaximumScaling
        {
            get { return (double)GetValue(MaximumScalingProperty); }
            set { SetValue(MaximumScalingProperty, value); }
        }

        public string Family
        {
            get { return (string)GetValue(FamilyProperty); }
            set { SetValue(FamilyProperty, value); }
        }

        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        #endregion
        #region Markup

        /// <summary>
        /// The text to show: the markup's tags removed, then transformed.
        /// </summary>
        public override string UpdateFormsText(string source, TextTransform textTransform)
        {
            // Each element is replaced by its inner text, so Read <link id="T">terms</link>. shows
            // as Read terms. The tags are removed before base applies TextTransform.
            return base.UpdateFormsText(source == null ? null : m_MarkupRegex.Replace(source, "${text}"), textTransform);
        }

        /// <summary>
        /// The spans that answer taps: those of FormattedText, else the links of the markup. Links
        /// carry no region on screen, so they answer the empty point (a tap on the whole label).
        /// </summary>
        public override IList<GestureElement> GetChildElements(Point point)
        {
            // Base answers first, from FormattedText. Its result is kept whenever it is non-null
            // or the point is not (0,0), so markup links answer only the (0,0) query.
            var elements = base.GetChildElements(point);
            if (elements != null || !point.IsEmpty)
                return elements;

            // Only link spans carry a gesture recognizer, so highlight and plain spans are
            // filtered out. Null, not an empty list, means no spans can be tapped.
            var links = m_Spans.Where(span => span.GestureRecognizers.Count > 0).Cast<GestureElement>().ToList();
            return links.Count > 0 ? links : null;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Size's callback also sets FontSize, so both ways of changing the font size end here
            // and keep LineHeight in step with it.
            if (m_MarkupProperties.Contains(propertyName))
                ParseMarkup();
            else if (propertyName == FontSizeProperty.PropertyName)
                UpdateLineHeight();
        }

        /// <summary>
        /// Splits Text into plain, link and highlight spans.
        /// </summary>
        private void ParseMarkup()
        {
            var spans = new List<Span>();
            // A null Text parses as empty and yields no spans.
            var text = Text ?? string.Empty;
            var position = 0;

            foreach (Match match in m_MarkupRegex.Matches(text))
            {
                // Text between the previous match and this one becomes a plain span; for a
                // <highlight>b</highlight> c, the first span is "a ".
                if (match.Index > position)
                    spans.Add(new Span { Text = text.Substring(position, match.Index - position) });

                var span = new Span { Text = match.Groups["text"].Value };
                if (string.Equals(match.Groups["tag"].Value, "link", System.StringComparison.OrdinalIgnoreCase))
                {
                    if (LinkColor != Color.Default)
                        span.TextColor = LinkColor;
                    // Set even when LinkFont is null, unlike the colour, which is left unset at
                    // Default.
                    span.FontFamily = LinkFont;
                    span.TextDecorations = LinkTextDecoration;
                    // Each span gets its own recognizer, holding the command as read now. LinkId
                    // is null when the tag has no id attribute, and empty for id="".
                    span.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = LinkTapCommand,
                        CommandParameter = new LabelLinkParamater
                        {
                            LinkId = match.Groups["id"].Success ? match.Groups["id"].Value : null,
                            LinkText = span.Text
                        }
                    });
                }
                else
                {
                    if (HighlightColor != Color.Default)
                        span.TextColor = HighlightColor;
                    span.FontFamily = HighlightFont;
                }
                spans.Add(span);
                // Continues after this element, so the next plain span starts right after its
                // closing tag.
                position = match.Index + match.Length;
            }

            // Trailing text is kept only when there was at least one match, so with no markup at
            // all the list stays empty instead of holding the whole text.
            if (position < text.Length && spans.Count > 0)
                spans.Add(new Span { Text = text.Substring(position) });

            m_Spans = spans;
        }

        #endregion

        private void UpdateLineHeight()
        {
            // Turns units into a multiplier: LineHeightDP 24 with FontSize 16 gives a LineHeight
            // of 1.5. A LineHeightDP of 0 or less (including the -1 default), or a FontSize of 0
            // or less, leaves LineHeight unchanged.
            if (LineHeightDP > 0 && FontSize > 0)
                LineHeight = LineHeightDP / FontSize;
        }
    }
}
