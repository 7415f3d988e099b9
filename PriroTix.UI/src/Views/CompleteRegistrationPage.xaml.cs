/*
 * Code-behind for the registration-completion page: it builds a CompleteRegistrationViewModel,
 * optionally seeded with a MemberLogin, makes it the binding context and reacts to UI events.
 * Edits to text, dates and pickers turn on the submit button. The three date-of-birth entries cap
 * their length, move focus forward when full and back when cleared, and run the view model's
 * validation when they lose focus or when the year is complete. The ValidationCompleted handler is
 * attached only while the page is on screen.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF.Helpers;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Validations;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Models;

namespace PriroTix.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CompleteRegistrationPage : BasePage
	{
        private CompleteRegistrationViewModel m_ViewModel;

        /// <summary>
        /// True only while a picker holds focus, so date and selection changes made at any other
        /// time do not enable submit.
        /// </summary>
        bool m_UserAction;

		public CompleteRegistrationPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			this.BindingContext = m_ViewModel = new CompleteRegistrationViewModel();
		}

        public CompleteRegistrationPage(MemberLogin memberLogin)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			this.BindingContext = m_ViewModel = new CompleteRegistrationViewModel(memberLogin);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing so that reappearing does not attach the
            // handler a second time.
            m_ViewModel.ValidationCompleted += OnValidationCompleted;
            FormFieldHelper.FindSubmitField(this, m_ViewModel.RegisterCommand);
            this.BackgroundColor = Color.White;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            m_ViewModel.ValidationCompleted -= OnValidationCompleted;
        }

        void OnValidationCompleted()
        {
            ValidationFocus();
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
        	// A change from null, such as the first text set on the entry, and a change to
        	// identical text do not count as edits.
        	if (e.OldTextValue != null && e.OldTextValue != e.NewTextValue)
        	{
            	EnableSubmitButton();
        	}
        }

        private void DateChanged(object sender, DateChangedEventArgs e)
        {
            if (m_UserAction)
            {
                EnableSubmitButton();
            }
        }

        private void SelectionChanged(object sender, EventArgs e)
        {
            if (m_UserAction)
            {
                EnableSubmitButton();
            }
        }

        private void EnableSubmitButton()
        {
          	// Both the layout and the view model flag are set; nothing on this page turns them off
          	// again.
          	SubmitButtonLayout.IsEnabled = true;
        	m_ViewModel.SubmitEnabled = true;
        }

        void PickerFocused(object sender, FocusEventArgs e)
        {
            m_UserAction = true;
        }

        void PickerUnfocused(object sender, FocusEventArgs e)
        {
            m_UserAction = false;
        }

		private void DOB_Day_TextChanged(object sender, TextChangedEventArgs e)
		{
			int MaxLength = 2; 
			// Typing a third digit, e.g. "123", has length 3 > 2, so Text becomes "12". That
			// assignment raises this handler again with length 2, which moves focus to the month.
			if (e.NewTextValue?.Length >= MaxLength)
			{
				if (e.NewTextValue?.Length > MaxLength)
				{
					((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
				}
				DOB_Month.Focus();
			}
			// Runs for every change, so a trimmed or partial value still enables submit when it
			// differs from the old text.
			TextChanged(sender, e);
		}
		
		private void DOB_Month_TextChanged(object sender, TextChangedEventArgs e)
		{
			int MaxLength = 2; 
			if (e.NewTextValue?.Length >= MaxLength)
			{
				if (e.NewTextValue?.Length > MaxLength)
				{
					((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
				}
				DOB_Year.Focus();
			}
			else if (e.OldTextValue?.Length > e.NewTextValue?.Length && e.NewTextValue?.Length == 0)
			{
					DOB_Day.Focus();
			}
			TextChanged(sender, e);
		}
		
		private void DOB_Year_TextChanged(object sender, TextChangedEventArgs e)
		{
            try
            {
			    int MaxLength = 4; 
			    if (e.NewTextValue?.Length >= MaxLength)
			    {
				    if (e.NewTextValue?.Length > MaxLength)
				    {
					    ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
				    }
				    // At four digits the whole date is typed, so the keyboard closes and the full
				    // birth date is validated rather than the year alone.
				    KeyboardHelper.HideKeyboard();
                    m_ViewModel.ValidateBirthDate();
			    }
			    else if (e.OldTextValue?.Length > e.NewTextValue?.Length && e.NewTextValue?.Length == 0)
			    {
					    DOB_Month.Focus();
			    }
			    TextChanged(sender, e);
            }
            catch (Exception exception)
            {
                // Any failure in trimming, focusing or validation is logged and shown as an error
                // popup instead of escaping the event handler.
                AppCenterHelper.TrackException(exception, PageType.CompleteRegistration);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.CompleteRegistration, null, null);
            }
		}

        private void DOB_Day_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Basic validation of the day alone runs when the field loses focus, independently
                // of whether the other parts are filled.
                m_ViewModel.ValidateBirthDay(ValidationType.Basic);
            }
            catch (Exception exception)
            {
                AppCenterHelper.TrackException(exception, PageType.CompleteRegistration);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.CompleteRegistration, null, null);
            }
        }

        private void DOB_Month_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                m_ViewModel.ValidateBirthMonth(ValidationType.Basic);
            }
            catch (Exception exception)
            {
                AppCenterHelper.TrackException(exception, PageType.CompleteRegistration);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.CompleteRegistration, null, null);
            }
        }

        private void DOB_Year_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                m_ViewModel.ValidateBirthYear(ValidationType.Basic);
            }
            catch (Exception exception)
            {
                AppCenterHelper.TrackException(exception, PageType.CompleteRegistration);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.CompleteRegistration, null, null);
            }
        }

        /// <summary>
        /// Follows the same edit rule as TextChanged and enables submit on any real change to the
        /// postcode.
        /// </summary>
        private void PostCodeTextChanged(object sender, TextChangedEventArgs e)
        {
        	if (e.OldTextValue != null && e.OldTextValue != e.NewTextValue)
        	{
            	EnableSubmitButton();
        	}
        }
	}
}
