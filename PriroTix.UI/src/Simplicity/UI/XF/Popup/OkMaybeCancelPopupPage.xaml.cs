/*
 * Shows a three-choice popup: the constructor stores a heading, a message, three button labels and
 * three optional async callbacks, OnAppearing copies them into the XAML controls, and each click
 * handler records the choice and closes the dialog. Result is true for positive, false for
 * negative and null for neutral, so a neutral answer reads the same as no click at all;
 * DialogResult tells those two apart.
 */
using Simplicity.UI.XF.Animations;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OkMaybeCancelPopupPage : PopupPage
	{
		#region Properties

		// Allow external to retrieve
		public bool? Result { get; set; }

		#endregion

		#region Fields

		private string m_Heading = null;
		private string m_Message = null;
		private string m_PositiveButtonText = null;
		private string m_NeutralButtonText = null;
		private string m_NegativeButtonText = null;
		private Func<Task> m_PositiveResult = null;
		private Func<Task> m_NeutralResult = null;
		private Func<Task> m_NegativeResult = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Popup with a positive, a neutral and a negative option
		/// </summary>
		/// <param name="heading"></param>
		/// <param name="message"></param>
		/// <param name="positiveButtonText"></param>
		/// <param name="neutralButtonText"></param>
		/// <param name="negativeButtonText"></param>
		/// <param name="positiveResult"></param>
		/// <param name="neutralResult"></param>
		/// <param name="negativeResult"></param>
		public OkMaybeCancelPopupPage(string heading, string message, string positiveButtonText, string neutralButtonText, string negativeButtonText,
			Func<Task> positiveResult = null, Func<Task> neutralResult = null, Func<Task> negativeResult = null)
		{
			// This builds the XAML controls; the values below are only stored here and are applied
			// later in OnAppearing.
			InitializeComponent();

			m_Heading = heading;
			m_Message = message;
			m_PositiveButtonText = positiveButtonText;
			m_NeutralButtonText = neutralButtonText;
			m_NegativeButtonText = negativeButtonText;
			m_PositiveResult = positiveResult;
			m_NeutralResult = neutralResult;
			m_NegativeResult = negativeResult;
		}

		#endregion

		#region Protected Overriden Methods

		// Called when the dialog is shown
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// A null or empty heading hides the heading label, so the dialog shows only the
			// message and the buttons.
			if (!string.IsNullOrEmpty(m_Heading))
			{
				PopupHeading.IsVisible = true;
				PopupHeading.Text = m_Heading;
			}
			else
			{
				PopupHeading.IsVisible = false;
			}
			
			PopupMessage.Text = m_Message;
			PositiveButton.Text = m_PositiveButtonText;
			NeutralButton.Text = m_NeutralButtonText;
			NegativeButton.Text = m_NegativeButtonText;
		}

		// Configure animation after populating the fields
		protected override Task OnAppearingAnimationEndAsync() => Content.FadeTo(1, 250);
		protected override Task OnDisappearingAnimationBeginAsync() => Content.FadeTo(1, 250);

		#endregion

		#region Event Handlers

		// PositiveButton Clicked
		private async void PositveButton_Clicked(object sender, EventArgs e)
		{
			Result = true;
			// The callback's Task is not awaited, so the callback runs only up to its first await
			// before CompleteDialogAsync closes the dialog with OK.
			if (m_PositiveResult != null)
				m_PositiveResult();
			await CompleteDialogAsync(PopupDialogResult.OK);
		}

		// NegativeButton Clicked
		private async void NegativeButton_Clicked(object sender, EventArgs e)
		{
			DialogResult = PopupDialogResult.Cancel;
			// The pop is awaited first, so Result is set and the negative callback starts only
			// after the close animation finishes.
			await PopupNavigation.Instance.PopAsync(true);
			Result = false;
			if (m_NegativeResult != null)
				m_NegativeResult();
		}

		private async void NeutralButton_Clicked(object sender, EventArgs e)
		{
			DialogResult = PopupDialogResult.Neutral;
			// This follows the same order as the negative path: close the popup, then set Result
			// to null and start the neutral callback.
			await PopupNavigation.Instance.PopAsync(true);
			Result = null;
			if (m_NeutralResult != null)
				m_NeutralResult();
		}

		#endregion
	}
}
