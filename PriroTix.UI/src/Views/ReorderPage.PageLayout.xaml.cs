/*
 * Builds the reorder page in code: a title bar with a close tap, a bound item list, and a footer
 * with the total and a proceed button.
 */
using Xamarin.Forms;
using ReorderPage_Resources = PriroTix.AppResources.ReorderPage;

namespace PriroTix.UI.Views
{
    public partial class ReorderPage : BasePage
    {
        // The page itself under its XAML name (ReorderPage.OtherVersionXamlLoader, left out, declared it).
        private ReorderPage ReorderItemsPage;

        /// <summary>
        /// Bindings resolve by property name against the page's BindingContext, and each list row
        /// comes from CreateReorderItemView.
        /// </summary>
        private void InitializeComponent()
        {
            ReorderItemsPage = this;
            this.BackgroundColor = (Color)Application.Current.Resources["White"];
            StatusBarTheme = Simplicity.UI.XF.UITheme.Light;
            StackLayout container = new StackLayout() { Spacing = 0, Margin = new Thickness(0), Padding = new Thickness(0) };
            container.BackgroundColor = (Color)Application.Current.Resources["White"];

            StackLayout statusBarSpace = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Spacing = 0 };
            statusBarSpace.SetBinding(VisualElement.HeightRequestProperty, new Binding("StatusBarHeight"));
            container.Children.Add(statusBarSpace);

            StackLayout AbStackLayout = new StackLayout() { Spacing = 0, VerticalOptions = LayoutOptions.Start };
            StackLayout AbStackLayout1 = new StackLayout() { BackgroundColor = (Color)Application.Current.Resources["White"], Spacing = 0, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0), Padding = new Thickness(0) };
            AbsoluteLayout abLayout = new AbsoluteLayout();

            StackLayout SubStack = new StackLayout() { Spacing = 0 };

            #region Header Label
            SubStack.Orientation = StackOrientation.Horizontal;
            SubStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
            SubStack.VerticalOptions = LayoutOptions.Center;
            AbsoluteLayout.SetLayoutBounds(SubStack, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(SubStack, AbsoluteLayoutFlags.PositionProportional);

            Simplicity.UI.XF.Label header = new Simplicity.UI.XF.Label()
            {
                TextColor = (Color)Application.Current.Resources["Grey80"],
                Text = ReorderPage_Resources.PageTitle,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                Style = Application.Current.Resources["XSHeading5"] as Style,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            SubStack.Children.Add(header);
            #endregion

            StackLayout CloseButton = new StackLayout()
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 110,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16.5, 12.5)
            };
            AbsoluteLayout.SetLayoutBounds(CloseButton, new Rectangle(0, 0.5, 110, 48));
            AbsoluteLayout.SetLayoutFlags(CloseButton, AbsoluteLayoutFlags.PositionProportional);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CloseCommand"));
            CloseButton.GestureRecognizers.Add(tap);

            Image closeImage = new Image()
            {
                Source = ImageSource.FromFile("CloseGreen"),
                Margin = new Thickness(0, 0, 5, 0)
            };
            CloseButton.Children.Add(closeImage);

            abLayout.Children.Add(SubStack);
            abLayout.Children.Add(CloseButton);

            AbStackLayout1.Children.Add(abLayout);
            AbStackLayout.Children.Add(AbStackLayout1);
            container.Children.Add(AbStackLayout);

            StackLayout H1 = new StackLayout() { Spacing = 0 };
            H1.Children.Add(new BoxView() { Color = new Color(0, 0, 0, 0.05882352963089943), HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill });

            StackLayout Header1 = new StackLayout() { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.StartAndExpand, BackgroundColor = (Color)Application.Current.Resources["Grey20"], Padding = new Thickness(16, 24, 16, 14) };
            Simplicity.UI.XF.Label PageHeaderLabel = new Simplicity.UI.XF.Label()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = (Color)Application.Current.Resources["Grey80"],
                Style = Application.Current.Resources["XSHeading4"] as Style,
                Text = ReorderPage_Resources.PageHeader
            };
            Header1.Children.Add(PageHeaderLabel);

            Simplicity.UI.XF.Label ChooseAll = new Simplicity.UI.XF.Label()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = (Color)Application.Current.Resources["PeltebexGreen400"],
                Style = Application.Current.Resources["Body1ShortRegular"] as Style,
                TextDecorations = TextDecorations.Underline
            };
            ChooseAll.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("ToggleSelectionText"));

            var tapRefA = new TapGestureRecognizer();
            tapRefA.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleItemsSelectionCommand"));
            ChooseAll.GestureRecognizers.Add(tapRefA);
            Header1.Children.Add(ChooseAll);

            H1.Children.Add(Header1);
            container.Children.Add(H1);

            StackLayout listStack = new StackLayout()
            {
                Margin = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            CollectionView collectionView = new CollectionView();

            collectionView.SetBinding(ItemsView.ItemsSourceProperty, "CartProductItems");
            collectionView.ItemTemplate = new DataTemplate(() =>
            {
                return CreateReorderItemView();
            });

            listStack.Children.Add(collectionView);
            container.Children.Add(listStack);

            StackLayout footer = new StackLayout()
            {
                Spacing = 0,
                BackgroundColor = (Color)Application.Current.Resources["Grey20"]
            };

            StackLayout footerContent = new StackLayout()
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0),
                Padding = new Thickness(16, 12, 16, 46)
            };

            Simplicity.UI.XF.Label lblTotal = new Simplicity.UI.XF.Label()
            {
                Text = ReorderPage_Resources.Total,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                TextColor = (Color)Application.Current.Resources["Grey80"],
                Style = Application.Current.Resources["XSHeading5"] as Style
            };
            footerContent.Children.Add(lblTotal);

            Simplicity.UI.XF.Label price = new Simplicity.UI.XF.Label()
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Style = Application.Current.Resources["XSHeading5"] as Style,
                TextColor = (Color)Application.Current.Resources["Grey80"]
            };
            price.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("CartTotalText"));
            footerContent.Children.Add(price);

            footer.Children.Add(footerContent);

            StackLayout AbStackLayout3 = new StackLayout()
            {
                Margin = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            AbStackLayout3.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("LargeFooterButtonPadding"));
            AbStackLayout3.BackgroundColor = (Color)Application.Current.Resources["PeltebexYellow400"];

            #region Button
            var tapRef = new TapGestureRecognizer();
            tapRef.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ProceedToAddToOrderCommand"));
            AbStackLayout3.GestureRecognizers.Add(tapRef);

            Simplicity.UI.XF.Label lblNextbtnName = new Simplicity.UI.XF.Label
            {
                Text = ReorderPage_Resources.AddItemsToOrder,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["Body2ShortBold"] as Style,
                TextColor = Color.Black,
            };

            AbStackLayout3.Children.Add(lblNextbtnName);
            #endregion

            footer.Children.Add(AbStackLayout3);
            container.Children.Add(footer);
            BasePageContent.Add(container);
        }
    }
}
