/*
 * Drives the More menu page, whose constructor fills every bound value once: game entry text, join
 * date, the profile-update subscription, then header layout, version and signed-in state. The user
 * counts as signed in only when ApplicationStateHelper.GetState returns a state, and setting
 * ShowAuthItems also flips ShowUnAuthItems to the opposite value. A later PROFILE_UPDATE message
 * refreshes UserName, and OnUnload removes that subscription, so the two stay paired. Most
 * commands pass a fixed PageType to the inherited NavigateFromTap. Logout asks for confirmation
 * first, and FAQ also reports whether a valid app state exists.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF.Helpers;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Game;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Menu = PriroTix.AppResources.Menu;

namespace PriroTix.UI.ViewModels
{
    public class MenuMoreViewModel : BaseViewModel
    {
        string m_UserName;
        string m_Version;

        /// <summary>
        /// These are header layout values; LoadData sets the unauthenticated ones from whether the
        /// device has a top safe area.
        /// </summary>
        double m_AuthedHeaderHeight;
        Thickness m_AuthedHeaderTextMargin;
        Thickness m_UnAuthedHeaderTextMargin;
        double m_UnAuthedHeaderHeight;

        /// <summary>
        /// These two are kept as opposites, because the ShowAuthItems setter writes the inverse
        /// into ShowUnAuthItems.
        /// </summary>
        bool m_ShowAuthItems;
        bool m_ShowUnAuthItems;

        bool m_ShowDeveloperOnlyMenu;

        string m_LoyaltyRoyaltySince;

        bool m_ShowDeviceId;
        string m_DeviceId;

        bool m_ShowPeltebexListens;

        string m_PlaySinkASubText;

        bool m_ShowGameOption;

        /// <summary>
        /// These are expression-bodied properties, so each read creates a fresh Command around the
        /// same handler.
        /// </summary>
        public ICommand LoginCommand => new Command(Login);
        public ICommand SignUpCommand => new Command(SignUp);
        public ICommand MyAccountCommand => new Command(MyAccount);
        public ICommand NornenorCommand => new Command(Nornenor);
        public ICommand TopUpNornenorCommand => new Command(TopUpNornenor);
        public ICommand eGiftCommand => new Command(eGift);
        public ICommand AboutCommand => new Command(About);
        public ICommand LogoutCommand => new Command(Logout);
        public ICommand DeveloperPageCommand => new Command(DeveloperPage);
        /// <summary>
        /// FAQ and PeltebexListens use Command&lt;object&gt; so that a binding can pass a
        /// parameter, but both handlers ignore it.
        /// </summary>
        public ICommand FAQCommand => new Command<object>(FAQ);
        public ICommand PeltebexListensCommand => new Command<object>(PeltebexListens);
        public ICommand MerchandiseCommand => new Command(Merchandise);
        public ICommand PlaySinkASubCommand => new Command(PlaySinkASub);

        /// <summary>
        /// GetJoinDate and LoadData each call ApplicationStateHelper.GetState themselves. A missing
        /// state therefore leaves LoyaltyRoyaltySince unset and the unauthenticated items showing.
        /// </summary>
        public MenuMoreViewModel()
        {
            ShowDevMenuOption();
            ShowDeviceInfo();
            SetPlaySinkASubText();
            GetJoinDate();
            SubscribeEvents();
            LoadData();
        }

        /// <summary>
        /// This is read-only and computed from UserName; the UserName setter raises its change too,
        /// so the greeting refreshes with the name.
        /// </summary>
        public string AuthedSalutation { get => string.Format(AppResources.Menu.MenuMoreAuthedHeading, UserName); }

        public bool ShowGameOption
        {
            get => m_ShowGameOption;
            set
            {
                m_ShowGameOption = value;
                OnPropertyChanged(nameof(ShowGameOption));
            }
        }


        public string LoyaltyRoyaltySince
        {
            get => m_LoyaltyRoyaltySince;
            set
            {
                m_LoyaltyRoyaltySince = value;
                OnPropertyChanged(nameof(LoyaltyRoyaltySince));
            }
        }

        public bool ShowDeveloperOnlyMenu
        {
            get => m_ShowDeveloperOnlyMenu;
            set
            {
                m_ShowDeveloperOnlyMenu = value;
                OnPropertyChanged(nameof(ShowDeveloperOnlyMenu));
            }
        }

        public string UserName
        {
            get => m_UserName;
            set
            {
                m_UserName = value;
                OnPropertyChanged(nameof(UserName));
                OnPropertyChanged(nameof(AuthedSalutation));
            }
        }

        public string Version
        {
            get => m_Version;
            set
            {
                m_Version = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        public double AuthedHeaderHeight
        {
            get => m_AuthedHeaderHeight;
            set
            {
                m_AuthedHeaderHeight = value;
                OnPropertyChanged(nameof(AuthedHeaderHeight));
            }
        }

        public double UnAuthedHeaderHeight
        {
            get => m_UnAuthedHeaderHeight;
            set
            {
                m_UnAuthedHeaderHeight = value;
                OnPropertyChanged(nameof(UnAuthedHeaderHeight));
            }
        }

        public bool ShowAuthItems
        {
            get => m_ShowAuthItems;
            set
            {
                m_ShowAuthItems = value;
                OnPropertyChanged(nameof(ShowAuthItems));
                // The value goes through the ShowUnAuthItems setter so that the inverse flag also
                // raises its own change notification.
                ShowUnAuthItems = !ShowAuthItems;
            }
        }

        public bool ShowUnAuthItems
        {
            get => m_ShowUnAuthItems;
            set
            {
                m_ShowUnAuthItems = value;
                OnPropertyChanged(nameof(ShowUnAuthItems));
            }
        }

        public Thickness AuthedHeaderTextMargin
        {
            get => m_AuthedHeaderTextMargin;
            set
            {
                m_AuthedHeaderTextMargin = value;
                OnPropertyChanged(nameof(AuthedHeaderTextMargin));
            }
        }

        public Thickness UnAuthedHeaderTextMargin
        {
            get => m_UnAuthedHeaderTextMargin;
            set
            {
                m_UnAuthedHeaderTextMargin = value;
                OnPropertyChanged(nameof(UnAuthedHeaderTextMargin));
            }
        }

        public bool ShowDeviceId
        {
            get => m_ShowDeviceId;
            set
            {
                m_ShowDeviceId = value;
                OnPropertyChanged(nameof(ShowDeviceId));
            }
        }

        public string DeviceId
        {
            get => m_DeviceId;
            set
            {
                m_DeviceId = value;
                OnPropertyChanged(nameof(DeviceId));
            }
        }

        public bool ShowPeltebexListens
        {
            get => m_ShowPeltebexListens;
            set
            {
                m_ShowPeltebexListens = value;
                OnPropertyChanged(nameof(ShowPeltebexListens));
            }
        }

        public string PlaySinkASubText
        {
            get => m_PlaySinkASubText;
            set
            {
                m_PlaySinkASubText = value;
                OnPropertyChanged(nameof(PlaySinkASubText));
            }
        }

        protected override void OnUnload()
        {
            base.OnUnload();
            UnsubscribeEvents();
        }

        void SubscribeEvents()
        {
            // The handler re-reads the shared ApplicationModel state rather than using the message
            // sender. It skips a null state or an empty first name, so a profile update never
            // blanks the greeting.
            MessagingCenter.Subscribe<MessageCenterData>(this, "PROFILE_UPDATE", (sender) =>
            {
                var authState = ApplicationModel.Instance.AppState;
                if (!string.IsNullOrEmpty(authState?.FirstName))
                {
                    UserName = authState.FirstName;
                }
            });
        }

        void UnsubscribeEvents()
        {
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "PROFILE_UPDATE");
        }

        /// <summary>
        /// Takes the join month's abbreviated name from the current culture plus the year, so month
        /// 3 in an English culture gives "Mar" and then the year. That text goes into the
        /// Menu.LoyaltyRoyaltySince format. If there is no state or no join date,
        /// LoyaltyRoyaltySince is left unchanged.
        /// </summary>
        void GetJoinDate()
        {
            try
            {
                var state = ApplicationStateHelper.GetState();

                if (state != null)
                {
                    if (state.JoinDate.HasValue)
                    {
                        string monthText = DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(state.JoinDate.Value.Month);
                        int year = state.JoinDate.Value.Year;
                        LoyaltyRoyaltySince = string.Format(Menu.LoyaltyRoyaltySince, $"{monthText} {year}");
                    }
                }
            }
            catch
            {
                // Any exception from reading the state or formatting stops here and is reported
                // through PopupMessage.Error for the MenuMore page instead of leaving the
                // constructor.
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.MenuMore, null, null);
            }
        }

        void LoadData()
        {
            // A device with a top safe area gets a taller unauthenticated header (400 instead of
            // 375) and a larger top text margin (88 instead of 64).
            UnAuthedHeaderHeight = SafeAreaHelper.HasTopSafeArea() ? 400 : 375;
            UnAuthedHeaderTextMargin = SafeAreaHelper.HasTopSafeArea() ? new Thickness(0, 88, 0, 0) : new Thickness(0, 64, 0, 0);

            GetVersion(); 

            var state = ApplicationStateHelper.GetState();
            
            // Unlike the PROFILE_UPDATE handler, this copies FirstName even when it is null or
            // empty.
            if (state != null)
            {
                ShowAuthItems = true;
                UserName = state.FirstName;
            }
            else
            {
                ShowAuthItems = false;
            }

            // The listens entry is shown only when the configured web view list has an entry named
            // exactly "PeltebexListens".
            ShowPeltebexListens = Config.AppSettings.WebViewUrls.Any(x => x.Name == "PeltebexListens");
        }

        /// <summary>
        /// Builds "VersionString (BuildString)" and upper-cases it, so version "1.0" with build "7"
        /// gives "1.0 (7)". The result is passed into the Menu.Version_StringFormat resource
        /// format.
        /// </summary>
        void GetVersion()
        {
            var versionPrefix = VersionPage.Version;
            var currentVersion = AppInfo.VersionString + " (" + AppInfo.BuildString + ")";
            Version = string.Format(Menu.Version_StringFormat, currentVersion.ToUpper());
        }

        void Login()
        {
            NavigateFromTap(PageType.Login);
        }

        void SignUp()
        {
            NavigateFromTap(PageType.Registration);
        }

        void MyAccount()
        {
            NavigateFromTap(PageType.MenuMoreMyAccount);
        }

        void Nornenor()
        {
            NavigateFromTap(PageType.MenuMoreNornenor);
        }

        void TopUpNornenor()
        {
            NavigateFromTap(PageType.TopUp);
        }

        void eGift()
        {
            NavigateFromTap(PageType.eGift);
        }

        void Merchandise()
        {
            NavigateFromTap(PageType.Merchandise);
        }

        void FAQ(object obj)
        {
            // The second argument is true only when VerifyValidAppState returns a state.
            ApplicationState state = VerifyValidAppState();
            NavigateFromTap(PageType.FAQ, (state != null));
        }

        void PeltebexListens(object obj)
        {
            NavigateFromTap(PageType.PeltebexListens);
        }

        void About()
        {
            NavigateFromTap(PageType.MenuMoreAbout);
        }

        void Logout()
        {
            // m_TapLock comes from the base class, and while it is set a tap does nothing. The
            // prompt call is not awaited, so the flag returns to false as soon as the prompt is
            // requested. The logout itself happens only in PositiveAction.
            if (m_TapLock == false)
            {
                m_TapLock = true;
                // The prompt is recorded in analytics as a yes/no logout prompt before it is
                // shown.
                Simplicity.UI.XF.Helpers.AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.YesNoPrompt, Simplicity.UI.XF.PromptTypes.GeneralPromptType.Logout);
                PopupMessage.ShowOkCancelMessageAsync(Menu.Logout_Message, string.Empty, Menu.Logout, Menu.Cancel, PositiveAction);
                m_TapLock = false;
            }
        }

        /// <summary>
        /// Callback for the prompt's Logout button. NavigationHelper.GoTo runs inside Task.Run, so
        /// it runs on a thread-pool thread, and the returned task completes when that call returns.
        /// </summary>
        Task PositiveAction()
        {
            return Task.Run(() =>
            {
                NavigationHelper.GoTo(PageType.Logout);
            });
        }

        /// <summary>
        /// Declared async void to fit Command's Action handler; an exception from GoToAsync is not
        /// caught here.
        /// </summary>
        async void PlaySinkASub()
        {
            await NavigationHelper.GoToAsync(PageType.Game);
        }

        /// <summary>
        /// Acts only when the inherited IsGameActiveAndAvailable is true; otherwise ShowGameOption
        /// keeps its default of false. If DependencyService has no IGameFactory, the option is
        /// still shown but with empty text.
        /// </summary>
        void SetPlaySinkASubText()
        {
            if (IsGameActiveAndAvailable)
            {
                string resourceText = string.Empty;
                var factory = DependencyService.Get<IGameFactory>();

                if (factory != null)
                {
                    resourceText = factory.GetGameResourceString("MenuPage.PlaySinkASub");
                }
                PlaySinkASubText = resourceText;
                ShowGameOption = true;
            }
        }

        void DeveloperPage()
        {
        }

        void ShowDevMenuOption()
        {
        }

        void ShowDeviceInfo()
        {
            // Always hides the device id row.
            ShowDeviceId = false;
        }
    }
}
