/*
 * Shows a developer page whose Australian and New Zealand preset location lists are drawn as
 * full-width buttons by one shared factory. Each button shows its item's Description and, when
 * tapped, passes that item to the view model's UsePresetLocationCommand.
 */
using Xamarin.Forms;

namespace PriroTix.UI.Views {
    public partial class DeveloperPage : BasePage {
        public DeveloperPage() {
            InitializeComponent();
            BindingContext = new PriroTix.UI.ViewModels.DeveloperPageViewModel();
            // The named layouts exist only after InitializeComponent, so templates are assigned
            // here.
            BindableLayout.SetItemTemplate(AustraliaPresetLocations, AustraliaPresetLocationTemplate);
            BindableLayout.SetItemTemplate(NewZealandPresetLocations, NewZealandPresetLocationTemplate);
        }

        private DataTemplate AustraliaPresetLocationTemplate => new DataTemplate(CreatePresetLocationButton);

        private DataTemplate NewZealandPresetLocationTemplate => new DataTemplate(CreatePresetLocationButton);

        private object CreatePresetLocationButton() {
            var button = new Simplicity.UI.XF.Button {
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 10)
            };
            button.SetBinding(Xamarin.Forms.Button.TextProperty, "Description");
            // A button's own BindingContext is its list item, so the command is reached through
            // DevPage1's BindingContext instead.
            button.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("BindingContext.UsePresetLocationCommand", source: DevPage1));
            button.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, ".");
            return button;
        }
    }
}
