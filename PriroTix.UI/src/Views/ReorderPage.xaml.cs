/*
 * Code-behind for a Xamarin.Forms page whose view model is built from a Cart and kept in a field,
 * so the tap, picker and checkbox handlers below act on the same instance the XAML binds to. The
 * handlers only filter on the sender's type and then pass control to that view model.
 */
namespace PriroTix.UI.Views
{
    using System;
    using PriroTix.UI.CustomRenderers;
    using PriroTix.UI.Models;
    using PriroTix.UI.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlFilePath("Views\\ReorderPage.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReorderPage : BasePage
    {
        private readonly ReorderViewModel m_ViewModel;

        public ReorderPage(Cart data)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // The one view model serves both as the binding source and as the target of the
            // handler calls.
            BindingContext = m_ViewModel = new ReorderViewModel(data);
        }

        private void PickerStack_Tapped(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;
            if (stackLayout != null)
            {
                // Every OrdersPicker child is focused in turn, so a stack holding several pickers
                // ends with the last one focused.
                foreach (var item in stackLayout.Children)
                {
                    var ordersPicker = item as OrdersPicker;
                    if (ordersPicker != null)
                    {
                        ordersPicker.Focus();
                    }
                }
            }
        }

        private void OrdersPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var ordersPicker = sender as OrdersPicker;
            if (ordersPicker != null)
            {
                // No index or sender is passed, so UpdateQuantities works only from state the view
                // model already holds.
                m_ViewModel.UpdateQuantities();
            }
        }

        private void SelectionCheckBox_Clicked(object sender, EventArgs e)
        {
            if (!(sender is CustomCheckBox))
                return;

            // Passing null gives the command no clue which item's checkbox was clicked.
            m_ViewModel.ToggleItemSelectionCommand.Execute(null);
        }
    }
}
