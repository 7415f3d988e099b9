/*
 * Shows an order's pickup day and time in two pickers and forwards the user's choices to a view
 * model. The constructor creates the view model, binds it, hides the navigation bar and hooks its
 * load events. When days or times load, the handlers select the entry that matches the view
 * model's current day or nearest time. A loading flag is set around each programmatic selection so
 * that the change handlers do not send it back as a user choice. Leaving the page unhooks the
 * three handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TimePicker = PriroTix.UI.CustomRenderers.OrdersTimePicker;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderDateTimePage : BasePage
    {
        /// <summary>
        /// Serves as both the binding context and the source of the day and time events and
        /// commands.
        /// </summary>
        private readonly ChangeOrderDateTimeViewModel m_ViewModel;
        private bool m_IsPageDissapering;
        /// <summary>
        /// Each flag is true only while a load handler assigns SelectedIndex, so the matching
        /// change handler, raised during that assignment, returns early.
        /// </summary>
        private bool m_PickupTimesLoading;
        private bool m_PickupDaysLoading;

        /// <summary>
        /// Passes the expected ready time to the view model and keeps the button's default text,
        /// unlike the parameterless constructor.
        /// </summary>
        public ChangeOrderDateTimePage(DateTime expectedReadyTime)
        {
            InitializeComponent();
            this.BindingContext = m_ViewModel = new ChangeOrderDateTimeViewModel(expectedReadyTime);
            NavigationPage.SetHasNavigationBar(this, false);
            SubscribeToPickupEvents();
        }
        
        public ChangeOrderDateTimePage()
        {
            InitializeComponent();
            this.BindingContext = m_ViewModel = new ChangeOrderDateTimeViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
            // Only this constructor relabels the button to the Next text.
            NextUpdateButton.Text = AppResources.ChangeOrderDateTimePage.Button_Next;
            SubscribeToPickupEvents();
        }
        
        private void SubscribeToPickupEvents()
        {
            // Handlers are hooked once per instance here and are removed in OnDisappearing.
            m_ViewModel.PickupDaysLoaded += ViewModelOnPickupDaysLoaded;
            m_ViewModel.PickupTimesUnavailable += ViewModelOnPickupTimesUnavailable;
            m_ViewModel.PickupTimesLoaded += ViewModelOnPickupTimesLoaded;
        }

        private void ViewModelOnPickupDaysLoaded(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(m_ViewModel.HeaderLabelDay) && PickupDayPicker.ItemsSource is ObservableCollection<PickupDay> pickupDays)
            {
                // A header containing the Today text matches the first day whose label contains
                // it, so extra text in the label is allowed. Any other header needs an exact label
                // match: "Mon 5" selects only a day labelled exactly "Mon 5".
                var pickupDay = m_ViewModel.HeaderLabelDay.Contains(AppResources.ChangeOrderDateTimePage.Today) ?
                    pickupDays.FirstOrDefault(x => x.DayLabel.Contains(AppResources.ChangeOrderDateTimePage.Today)) :
                    pickupDays.FirstOrDefault(x => x.DayLabel == m_ViewModel.HeaderLabelDay);
                if (pickupDay != null)
                {
                    m_PickupDaysLoading = true;
                    int selectedIndex = pickupDays.IndexOf(pickupDay);
                    PickupDayPicker.SelectedIndex = selectedIndex;
                    m_PickupDaysLoading = false;
                }
                else
                {
                    // Clearing is not guarded by the flag, but the change handler then finds no
                    // selected item and returns.
                    PickupDayPicker.SelectedIndex = -1;
                }
            }
            else
            {
                // An empty header, or an items source that is not an ObservableCollection of
                // PickupDay, clears the selection.
                PickupDayPicker.SelectedIndex = -1;
            }
        }
        
        private void ViewModelOnPickupTimesLoaded(object sender, EventArgs e)
        {
            if (m_ViewModel.NearestSelectedTime != null && PickupTimePicker.ItemsSource is ObservableCollection<PickupTime> pickupTimes)
            {
                // Times are matched by exact TimeLabel equality with the view model's nearest
                // selected time.
                var pickupTime = pickupTimes.FirstOrDefault(x => x.TimeLabel == m_ViewModel.NearestSelectedTime.TimeLabel);
                if (pickupTime != null)
                {
                    m_PickupTimesLoading = true;
                    int selectedIndex = pickupTimes.IndexOf(pickupTime);
                    PickupTimePicker.SelectedIndex = selectedIndex;
                    m_PickupTimesLoading = false;
                }
                else
                {
                    PickupTimePicker.SelectedIndex = -1;
                }
            }
            else
            {
                PickupTimePicker.SelectedIndex = -1;
            }
        }
        
        private void ViewModelOnPickupTimesUnavailable(object sender, EventArgs e)
        {
        }
        
        void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_PickupTimesLoading) return;

            var picker = sender as TimePicker;
            var time = picker?.SelectedItem as PickupTime;
            if (time == null) return;
            
            // The picker is told about the chosen item before the command runs with the item's
            // Time value.
            picker.OnItemSelected(time);
            m_ViewModel.ChangePickupTimeCommand.Execute(time.Time);
        }
        
        void DayPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_PickupDaysLoading) return;

            var picker = sender as Simplicity.UI.XF.Picker;
            var day = picker?.SelectedItem as PickupDay;
            // A day with a null label, or no selection, leaves the view model unchanged.
            if (day?.DayLabel == null) return;
            m_ViewModel.ChangePickupDayCommand.Execute(day.DayLabel);
        }

        void ViewModelOnPickupDaysTapped(object sender, EventArgs e)
		{
            PickupDayPicker.Focus();
        }
        
        void ViewModelOnPickupTimesTapped(object sender, EventArgs e)
        {
            // The availability check runs on the main thread, and the picker opens only if it
            // returns true. The returned task is not awaited, so the handler itself returns at
            // once.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                if (await m_ViewModel.IsPickupTimesAvailable())
                {
                    PickupTimePicker.Focus();
                }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            m_IsPageDissapering = false;
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            m_IsPageDissapering = true;
            m_ViewModel.PickupDaysLoaded -= ViewModelOnPickupDaysLoaded;
            m_ViewModel.PickupTimesUnavailable -= ViewModelOnPickupTimesUnavailable;
            m_ViewModel.PickupTimesLoaded -= ViewModelOnPickupTimesLoaded;
        }

        public override void RightButtonTapped(HandledEventArgs e)
        {
            NavigationHelper.GoBack(true);
            // Marking the event handled follows the back navigation.
            e.Handled = true;
        }
    }
}
