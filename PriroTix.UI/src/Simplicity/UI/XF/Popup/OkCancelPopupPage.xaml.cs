/*
 * Shows a two-button confirmation popup with a message, an optional heading, image and error code,
 * and optional callbacks for each button. The constructors only store their arguments in fields.
 * OnAppearing later copies those fields into the XAML controls and hides any optional part whose
 * value is null or empty. A button click first awaits CompleteDialogAsync with the matching
 * outcome, then sets Result and runs the callback stored for that button, if there is one.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class OkCancelPopupPage : PopupPage
  {
    #region Local Variables

    private string m_Image;
    private string m_Heading;
    private string m_Message;
    private string m_PositiveButtonText;
    private string m_NegativeButtonText;
    private Action m_PositiveResult;
    private Action m_NegativeResult;
    private Func<Task> m_PositiveTaskResult;
    private Func<Task> m_NegativeTaskResult;
    private string m_SimplifiedErrorCode;

    #endregion Local Variables

    #region Constructors

    /// <summary>
    /// A call with exactly four strings binds to this overload because it needs no defaults. No
    /// callbacks are stored, so the buttons only set Result.
    /// </summary>
    public OkCancelPopupPage(string heading, string message, string positiveButtonText, string negativeButtonText)
    {      
      InitializeComponent();

      m_Heading = heading;
      m_Message = message;
      m_PositiveButtonText = positiveButtonText;
      m_NegativeButtonText = negativeButtonText;
    }

    /// <summary>
    /// Only this overload stores an error code, which OnAppearing shows under the message.
    /// </summary>
    public OkCancelPopupPage(string heading, string message, string positiveButtonText, string negativeButtonText, Action positiveResult = null, Action negativeResult = null, string simplifiedErrorCode = null)
    {
      InitializeComponent();

      m_Heading = heading;
      m_Message = message;
      m_PositiveButtonText = positiveButtonText;
      m_NegativeButtonText = negativeButtonText;
      m_PositiveResult = positiveResult;
      m_NegativeResult = negativeResult;
      m_SimplifiedErrorCode = simplifiedErrorCode;
    }

    public OkCancelPopupPage(string image, string heading, string message, string positiveButtonText, string negativeButtonText, Action positiveResult = null, Action negativeResult = null)
    {
      InitializeComponent();

      m_Image = image;
      m_Heading = heading;
      m_Message = message;
      m_PositiveButtonText = positiveButtonText;
      m_NegativeButtonText = negativeButtonText;
      m_PositiveResult = positiveResult;
      m_NegativeResult = negativeResult;
    }

    /// <summary>
    /// Stores Func&lt;Task&gt; callbacks, which the click handlers reach only when no Action
    /// callback was stored.
    /// </summary>
    public OkCancelPopupPage(string heading, string message, string positiveButtonText, string negativeButtonText, Func<Task> positiveResult = null, Func<Task> negativeResult = null)
    {
      InitializeComponent();

      m_Heading = heading;
      m_Message = message;
      m_PositiveButtonText = positiveButtonText;
      m_NegativeButtonText = negativeButtonText;
      m_PositiveTaskResult = positiveResult;
      m_NegativeTaskResult = negativeResult;
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Stays null until a button is clicked: true for positive, false for negative. It is set only
    /// after CompleteDialogAsync has been awaited.
    /// </summary>
    public bool? Result { get; set; }

    #endregion Public Properties

    #region Private Methods

    protected override void OnAppearing()
    {
      base.OnAppearing();

      // Visibility is set in both branches, so each appearance reflects the current field values
      // rather than an earlier state.
      if (!String.IsNullOrEmpty(m_Image))
      {
        PopupImageContainer.IsVisible = true;
        PopupImage.Source = m_Image;
      }
      else
      {
        PopupImageContainer.IsVisible = false;
      }

      if (!String.IsNullOrEmpty(m_Heading))
      {
        PopupHeading.IsVisible = true;
        PopupHeading.Text = m_Heading;
      }
      else
      {
        PopupHeading.IsVisible = false;
      }

      // Message and button texts are assigned even when null or empty; unlike the heading, they
      // are never hidden.
      PopupMessage.Text = m_Message;
      PositiveButton.Text = m_PositiveButtonText;
      NegativeButton.Text = m_NegativeButtonText;

      if (!String.IsNullOrEmpty(m_SimplifiedErrorCode))
      {
        PopupErrorCode.Text = m_SimplifiedErrorCode;
        PopupErrorCode.IsVisible = true;
      }
      else
      {
        // The text is cleared as well as hidden, so no code from an earlier display remains in the
        // label.
        PopupErrorCode.Text = string.Empty;
        PopupErrorCode.IsVisible = false;
      }
    }

    protected override Task OnAppearingAnimationEndAsync()
    {
      return Content.FadeTo(1, 250);
    }

    protected override Task OnDisappearingAnimationBeginAsync()
    {
      return Content.FadeTo(1, 250);
    }


    private async void PositveButton_Clicked(object sender, EventArgs e)
    {
      await CompleteDialogAsync(PopupDialogResult.Positive);

      Result = true;

      // The Action callback is checked first, and the Func<Task> one runs only when it is null. No
      // constructor stores both kinds, so at most one callback runs.
      if (m_PositiveResult != null)
      {
        m_PositiveResult();
      }
      else if (m_PositiveTaskResult != null)
      {
        m_PositiveTaskResult();
      }
    }

    private async void NegativeButton_Clicked(object sender, EventArgs e)
    {
      await CompleteDialogAsync(PopupDialogResult.Negative);

      Result = false;

      if (m_NegativeResult != null)
      {
        m_NegativeResult();
      }
      else if (m_NegativeTaskResult != null)
      {
        m_NegativeTaskResult();
      }
    }

    #endregion Private Methods
  }
}
