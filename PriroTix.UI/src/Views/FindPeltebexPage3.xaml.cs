/*
 * Page code-behind that binds to a FindPeltebexViewModel, tags it as FindPeltebexPage3 and hides
 * the navigation bar. Each search-text change restarts a 500 ms System.Timers.Timer, so its
 * countdown completes only once typing pauses. The right button closes through the view model.
 */
using System;
using System.ComponentModel;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using Simplicity.UI.XF;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FindPeltebexPage3 : BasePage, IViewModelObserver
	{
		private FindPeltebexViewModel m_ViewModel;
		private System.Timers.Timer m_SearchKeyTimer = null;

		public FindPeltebexPage3(FindPeltebexViewModel viewModel)
		{
			// Created before InitializeComponent, so the timer exists before any XAML-wired
			// handler can run.
			m_SearchKeyTimer = new System.Timers.Timer();
			InitializeComponent();
			this.BindingContext = m_ViewModel = viewModel;
			m_ViewModel.CurrentPage = PageType.FindPeltebexPage3;
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
		}

		public void ResetSearchKeyTimer()
		{
			if(!m_SearchKeyTimer.Enabled)
				m_SearchKeyTimer.Enabled = true;
				
			// Stop then Start restarts the countdown: keys at 0, 200 and 400 ms give Elapsed at
			// 900 ms, 500 ms after the last key.
			m_SearchKeyTimer.Stop();
			m_SearchKeyTimer.Interval = 500;
			m_SearchKeyTimer.Start();
		}

		private void InitSearchKeyTimer()
		{
			m_SearchKeyTimer = new System.Timers.Timer();
			m_SearchKeyTimer.Elapsed += SearchKeyTimer_Elapsed;
		}
		private void SearchKeyTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// AutoReset defaults to true, so stopping here prevents repeats every 500 ms; this
			// runs on a thread-pool thread.
			m_SearchKeyTimer.Stop();
		}
		private void SearchEntry_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			ResetSearchKeyTimer();
		}
		private void SearchEntry_OnCompleted(object sender, EventArgs e)
		{
		}
		private void SearchEntry_OnUnfocused(object sender, FocusEventArgs e)
		{
		}
		private void SearchEntry_OnCancelled(object sender, EventArgs e)
		{
		}
		private void SearchEntry_OnFocused(object sender, FocusEventArgs e)
		{

		}
		private void SearchText_OnTapped(object sender, EventArgs e)
		{
		}
		public override void RightButtonTapped(HandledEventArgs e)
		{
            m_ViewModel.Close();
        }
	}
}
