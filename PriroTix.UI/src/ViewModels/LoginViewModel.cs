/*
 * Runs the login form. Email and password are validatable fields whose rules are added in the
 * constructor, the view validates each field through commands, and LogIn validates both before
 * starting the login work. The constructor used decides which page the user reaches after login
 * and whether the auth or unauth items are shown. LogIn passes the credentials and target page to
 * LoginAndLoadProfileAsync through BeginWorkAsync. Registration is opened with the checkout flag
 * and continue-to page passed on.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Analytics = PriroTix.UI.Helpers.AnalyticsServiceHelper;
using AppCenter = PriroTix.UI.Helpers.AppCenterHelper;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class LoginViewModel : BaseLoginViewModel
    {
        #region Fields

        private ValidatableObject<string> m_Email;
        private ValidatableObject<string> m_Password;
        private string m_ErrorMessage;
        private bool m_IsValid;
        /// <summary>
        /// Target page after login. The parameterless constructor leaves it at its default, and
        /// RegisterTapped passes it on even then.
        /// </summary>
        private PageType m_ContinueToPage;

        // true if Login is from Home, else false
        private bool m_IsInitLogin;
        private bool m_ShowAuthItems;
        private bool m_ShowUnAuthItems;

        // Track if we are coming from the Checkout Page.
        private bool m_FromCheckout;

        #endregion

        #region Commands

        public ICommand LogInCommand
        {
            get { return new Command(LogIn); }
        }

        public ICommand ValidateEmailCommand
        {
            get { return new Command<ValidationType>(arg => ValidateEmail(arg)); }
        }

        public ICommand ValidatePasswordCommand
        {
            get { return new Command<ValidationType>(arg => ValidatePassword(arg)); }
        }

        public ICommand RegisterCommand
        {
            get { return new Command(() => RegisterTapped()); }
        }

        public ICommand ForgotPasswordCommand
        {
            get { return new Command(() => ForgotPasswordTapped()); }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Login with no target page: the auth items are shown, and LogIn sends the user to Home.
        /// </summary>
        public LoginViewModel(bool fromCheckout = false)
        {
            m_Email = new ValidatableObject<string>();
            m_Password = new ValidatableObject<string>();

            AddValidations();

            ShowAuthItems = m_IsInitLogin = true;

            m_FromCheckout = fromCheckout;
        }

        /// <summary>
        /// With Game as the target, the auth items stay visible but login heads to Game. Any other
        /// target hides the auth items and shows the unauth ones. Example: continueToPage =
        /// Favourites gives ShowAuthItems false, ShowUnAuthItems true and a post-login target of
        /// Favourites.
        /// </summary>
        public LoginViewModel(PageType continueToPage, bool fromCheckout = false)
        {
            m_Email = new ValidatableObject<string>();
            m_Password = new ValidatableObject<string>();

            AddValidations();

            if (continueToPage == PageType.Game)
            {
                ShowAuthItems = true;
                m_IsInitLogin = false;
            }
            else
            {
                ShowAuthItems = m_IsInitLogin = false;
            }

            m_ContinueToPage = continueToPage;

            m_FromCheckout = fromCheckout;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Setting this also sets ShowUnAuthItems to the opposite value, so the two flags stay
        /// complementary when changed through this setter.
        /// </summary>
        public bool ShowAuthItems
        {
            get { return m_ShowAuthItems; }
            set
            {
                m_ShowAuthItems = value;
                OnPropertyChanged(nameof(ShowAuthItems));
                ShowUnAuthItems = !ShowAuthItems;
            }
        }
        public bool ShowUnAuthItems
        {
            get { return m_ShowUnAuthItems; }
            set
            {
                m_ShowUnAuthItems = value;
                OnPropertyChanged(nameof(ShowUnAuthItems));
            }
        }

        public ValidatableObject<string> Email
        {
            get { return m_Email; }
            set
            {
                m_Email = value;
                OnPropertyChanged("Email");
            }
        }
        public ValidatableObject<string> Password
        {
            get { return m_Password; }
            set
            {
                m_Password = value;
                OnPropertyChanged("Password");
            }
        }
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set
            {
                m_ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public bool IsValid
        {
            get { return m_IsValid; }
            set
            {
                m_IsValid = value;
                OnPropertyChanged("IsValid");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Passes the checkout flag and the continue-to page on to the registration page.
        /// </summary>
        private void RegisterTapped()
        {
            Analytics.TrackNavigation(PageType.Registration);

            NavigationHelper.GoTo(PageType.Registration, m_FromCheckout, null, null, null, m_ContinueToPage);
        }

        private void ForgotPasswordTapped()
        {
            Analytics.TrackNavigation(PageType.ForgottenPassword);
            NavigationHelper.GoTo(PageType.ForgottenPassword);
        }

        /// <summary>
        /// Email gets a Basic rule (required) and a Format rule (valid address). Password gets only
        /// a Basic required rule. The ValidationType tag on each rule lets callers run a subset of
        /// rules, as Validate does below.
        /// </summary>
        private void AddValidations()
        {
            m_Email.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = AppResources.LoginPage.ValidationMessage_EmailRequired,
                ValidationType = ValidationType.Basic
            });

            m_Email.Validations.Add(new IsValidEmailRule
            {
                ValidationMessage = AppResources.RegisterPage.Validation_Email_Invalid,
                ValidationType = ValidationType.Format
            });

            m_Password.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = AppResources.LoginPage.ValidationMessage_PasswordRequired,
                ValidationType = ValidationType.Basic
            });
        }

        private bool ValidateEmail(ValidationType validationType)
        {
            return m_Email.Validate(validationType);
        }

        private bool ValidatePassword(ValidationType validationType)
        {
            return m_Password.Validate(validationType);
        }

        /// <summary>
        /// Ignored while busy, so repeated taps do not start a second login. Both branches validate
        /// and start the same work and differ only in the target page: Home for an initial login,
        /// otherwise m_ContinueToPage. The work is not awaited, and the token is null when there is
        /// no CancellationSource.
        /// </summary>
        private void LogIn()
        {
            if (!IsBusy)
            {
                if (m_IsInitLogin)
                {
                    if (Validate())
                    {
                        IsBusy = true;

                        BeginWorkAsync((arg1, arg2, arg3, arg4) => LoginAndLoadProfileAsync(arg1, arg2, arg3, arg4), Email.Value, Password.Value, PageType.Home, CancellationSource?.Token).ConfigureAwait(false);
                    }
                }
                else
                {
                    if (Validate())
                    {
                        IsBusy = true;

                        BeginWorkAsync((arg1, arg2, arg3, arg4) => LoginAndLoadProfileAsync(arg1, arg2, arg3, arg4), Email.Value, Password.Value, m_ContinueToPage, CancellationSource?.Token).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs every email rule but only the required rule for password. Both fields are validated
        /// before the results are combined, and then TriggerValidationComplete is raised.
        /// </summary>
        private bool Validate()
        {
            bool isEmailValid = ValidateEmail(ValidationType.All);
            bool isPasswordValid = ValidatePassword(ValidationType.Basic);

            TriggerValidationComplete();

            return isEmailValid && isPasswordValid;
        }
        #endregion
    }
}
