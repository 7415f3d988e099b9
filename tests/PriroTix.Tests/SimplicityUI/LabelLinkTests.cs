/*
 * Checks that Simplicity.UI.XF.Label turns link markup in its text into a coloured, tappable span
 * whose tap runs LinkTapCommand with the link's id and text.
 */
using System.Linq;
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.SimplicityUI
{
    public class LabelLinkTests
    {
        [Fact]
        public void LinkMarkupIsShownAsTextAndItsTapRunsTheCommand()
        {
            object parameter = null;
            var label = new Simplicity.UI.XF.Label
            {
                LinkColor = Color.Green,
                LinkTapCommand = new Command(p => parameter = p),
                Text = "Read our <link id=\"TermsAndConditions\">terms</link> and <highlight>more</highlight>."
            };

            // Both the link and the highlight tags are stripped from the shown text, leaving only
            // the words inside them.
            Assert.Equal("Read our terms and more.", label.UpdateFormsText(label.Text, TextTransform.None));

            // Only the link becomes a child element; the highlighted text does not.
            var link = Assert.IsType<Span>(Assert.Single(label.GetChildElements(Point.Zero)));
            Assert.Equal("terms", link.Text);
            Assert.Equal(Color.Green, link.TextColor);

            ((TapGestureRecognizer)link.GestureRecognizers.Single()).SendTapped(label);

            var linkParameter = Assert.IsType<LabelLinkParamater>(parameter);
            Assert.Equal("TermsAndConditions", linkParameter.LinkId);
            Assert.Equal("terms", linkParameter.LinkText);
        }
    }
}
