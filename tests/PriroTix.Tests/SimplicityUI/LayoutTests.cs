using Simplicity.UI.XF.Layouts;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.SimplicityUI
{
    public class LayoutTests
    {
        /// <summary>
        /// Shows the layout as a page's content on the phone, which lays it out on its screen.
        /// </summary>
        private static void Show(View layout)
        {
            PhoneHost.PhonePlatform.StartApplication(() => new Application { MainPage = new ContentPage { Content = layout } });
            // Pumping lets the new app's UI work run, so the layout has been laid out before any
            // test reads Bounds.
            PhoneHost.PhonePlatform.Pump();
        }

        [Fact]
        public void SmartLayoutSizesChildrenByBasis()
        {
            // HeightRequest 40 with Start options keeps the row 40 high instead of stretched to
            // the page, which is why every child's rectangle is 40 tall.
            var layout = new SmartLayout { Direction = SmartLayoutDirection.Row, HeightRequest = 40, VerticalOptions = LayoutOptions.Start };
            var fixedChild = new BoxView();
            var halfChild = new BoxView();
            var growingChild = new BoxView();
            SmartLayout.SetBasis(fixedChild, new SmartLayoutBasis(60, SmartLayoutUnitType.Absolute));
            SmartLayout.SetBasis(halfChild, new SmartLayoutBasis(50, SmartLayoutUnitType.Percentage));
            SmartLayout.SetBasis(growingChild, new SmartLayoutBasis(1, SmartLayoutUnitType.Proportional));
            layout.Children.Add(fixedChild);
            layout.Children.Add(halfChild);
            layout.Children.Add(growingChild);

            Show(layout);

            // 360 wide: 60 fixed, half is 180, the rest (120) goes to the growing child.
            Assert.Equal(new Rectangle(0, 0, 60, 40), fixedChild.Bounds);
            Assert.Equal(new Rectangle(60, 0, 180, 40), halfChild.Bounds);
            Assert.Equal(new Rectangle(240, 0, 120, 40), growingChild.Bounds);
        }

        [Fact]
        public void TileLayoutPlacesTilesByOrderAndSpan()
        {
            // With ColumnSpacing 10 on 360, each column is (360 − 10) / 2 = 175 wide, and the
            // second column starts at 175 + 10 = 185.
            var layout = new TileLayout { ColumnCount = 2, ColumnSpacing = 10, VerticalOptions = LayoutOptions.Start };
            var wide = new BoxView();
            var first = new BoxView();
            var second = new BoxView();
            // Order, not the order of adding, ranks the tiles: first (1), wide (2), second (3).
            TileLayout.SetOrder(wide, 2);
            TileLayout.SetColumnSpan(wide, 2);
            TileLayout.SetOrder(first, 1);
            TileLayout.SetOrder(second, 3);
            layout.Children.Add(wide);
            layout.Children.Add(first);
            layout.Children.Add(second);

            Show(layout);

            // 360 wide: two 175 columns; the wide tile takes the second row, the last tile the
            // free cell beside the first.
            Assert.Equal(new Rectangle(0, 0, 360, 360), layout.Bounds);
            Assert.Equal(new Rectangle(0, 0, 175, 175), first.Bounds);
            Assert.Equal(new Rectangle(0, 185, 360, 175), wide.Bounds);
            Assert.Equal(new Rectangle(185, 0, 175, 175), second.Bounds);
        }
    }
}
