using System;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF.Helpers;
using System.Threading.Tasks;

namespace PriroTix.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrationPage3 : BasePage
	{
		RegistrationViewModel m_ViewModel;
		private bool m_PageHasLoaded;
		
		/// <summary>
		/// Takes the shared registration view model so values entered on earlier steps stay bound;
		/// the page only reads and writes it.
		/// </summary>
		public RegistrationPage3(RegistrationViewModel viewModel)
		{
			m_PageHasLoaded = false;
			InitializeComponent();
			this.BindingContext = m_ViewModel = viewModel;

			NavigationPage.SetHasNavigationBar(this, false);
		}

		

		protected override void OnAppearing()
		{
			base.OnAppearing();
			m_ViewModel.CurrentStep = 3;

			// Set after the first appearance so bound values pushed into the entries during setup
			// do not trigger focus jumps or validation.
			m_PageHasLoaded = true;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		async void DOB_Day_TextChanged(object sender, Simplicity.UI.XF.TextChangedExtendedEventArgs e)
		{
			if(m_PageHasLoaded)
			{
				var entry = sender as Simplicity.UI.XF.MaterialDateEntry;
				if(entry != null)
				{
					// Only auto-advance when the field is full and the user typed at the end;
					// editing a middle digit keeps focus here.
					if(e.NewTextValue.Length == entry.CharacterLimit && e.CursorIsAtEnd)
					{
						DOB_Month.Focus();

						// A digit typed past the two-character limit arrives as excluded text and
						// is carried into the month field.
						if(!String.IsNullOrEmpty(e.ExcludedTextValue))
						{
							DOB_Month.Text = e.ExcludedTextValue;
							DOB_Month.SetCursorPosition(e.ExcludedTextValue.Length);
						}
						else
						{
							//iOS needs a delay before to properly move the cursor
							//perhaps because it's too fast?
							if(Device.RuntimePlatform == Device.iOS)
								await Task.Delay(10);

							DOB_Month.SetCursorPosition(0);
						}
					}
				}
			}
		}
		
		async void DOB_Month_TextChanged(object sender, Simplicity.UI.XF.TextChangedExtendedEventArgs e)
		{
			if(m_PageHasLoaded)
			{
				var entry = sender as Simplicity.UI.XF.MaterialDateEntry;
				if(entry != null)
				{
					if(e.NewTextValue.Length == entry.CharacterLimit && e.CursorIsAtEnd)
					{
						DOB_Year.Focus();

						if(!String.IsNullOrEmpty(e.ExcludedTextValue))
						{
							DOB_Year.Text = e.ExcludedTextValue;
							DOB_Year.SetCursorPosition(e.ExcludedTextValue.Length);
						}
						else
						{
							//iOS needs a delay before to properly move the cursor
							//perhaps because it's too fast?
							if(Device.RuntimePlatform == Device.iOS)
								await Task.Delay(10);

							DOB_Year.SetCursorPosition(0);
						}
					}
					else if (e.OldTextValue?.Length > e.NewTextValue?.Length && e.NewTextValue?.Length==0 )
					{
						//if user deletes the only digit in the month, focus back to DOB_Day to allow for changing day.
						DOB_Day.Focus();
					}
				}
			}
		}


		async void DOB_Year_TextChanged(object sender, Simplicity.UI.XF.TextChangedExtendedEventArgs e)
		{
			if(m_PageHasLoaded)
			{
				var entry = sender as Simplicity.UI.XF.MaterialDateEntry;
				if(entry != null)
				{
					if(e.NewTextValue.Length == entry.CharacterLimit && e.CursorIsAtEnd)
					{
						// The keyboard is hidden and given a short delay before validation, so the
						// error line appears after the layout settles.
						KeyboardHelper.HideKeyboard();
						await Task.Delay(10);
						m_ViewModel.ValidateStep3();
					}
					else if (e.OldTextValue?.Length > e.NewTextValue?.Length && e.NewTextValue?.Length == 0)
					{
						//if user deletes the only digit in the year, focus back to DOB_Month to allow for changing month.
						DOB_Month.Focus();
					}
				}
			}
		}
	}
}
