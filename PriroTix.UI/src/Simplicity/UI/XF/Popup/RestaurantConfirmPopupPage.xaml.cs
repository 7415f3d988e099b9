/*
 * Shows a two-button confirmation popup whose view model gets the popup navigation service and the
 * caller's page type. A click sets Result to true or false, then passes the matching
 * PopupDialogResult to CompleteDialogAsync.
 */
using System;
using PriroTix.UI.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using PriroTix.UI.Core;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
  /// <summary>
  /// A popup dialog with an option menu consisting of two buttons
  /// </summary>
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class RestaurantConfirmPopupPage 
    : PopupPage
  {
    private RestaurantConfirmPopupViewModel m_ViewModel;

    public RestaurantConfirmPopupPage(PageType callerPageType)
    {
      InitializeComponent();

      // One assignment makes the XAML binding source and the stored field the same view model
      // instance.
      BindingContext = m_ViewModel = new RestaurantConfirmPopupViewModel(PopupNavigation.Instance, callerPageType);
    }
    /// <summary>
    /// Null until a button is clicked, since only the two click handlers set it.
    /// </summary>
    public bool? Result { get; set; }

    protected override Task OnAppearingAnimationEndAsync()
    {
      // Fades the content to full opacity over 250 milliseconds.
      return Content.FadeTo(1, 250);      
    }

    protected override Task OnDisappearingAnimationBeginAsync()
    {
      return Content.FadeTo(1, 250);            
    }

    private async void PositveButton_Clicked ( object sender, EventArgs e )
    {
      Result = true;

      await CompleteDialogAsync ( PopupDialogResult.Positve );
    }


    private async void NegativeButton_Clicked ( object sender, EventArgs e )
    {
      Result = false;

      await CompleteDialogAsync ( PopupDialogResult.Negative );
    }

  }
}
