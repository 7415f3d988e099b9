/*
 * Backs a checkout page's bindings. The constructor sets the phone format, then starts a load that
 * refreshes the member profile from the server. The load copies the shared app state and cart into
 * bindable properties and checks the mobile number with the server. Name and phone edits come from
 * bottom-sheet popups; each edit is applied locally, or saved to the server profile and app state
 * first, depending on the popup's boolean result. Proceeding to payment writes the name, phone and
 * delivery instructions into the shared cart held by ApplicationModel.Instance, then navigates to
 * the payment page.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.Internationalization.Telephony;
using Simplicity.UI.XF;
using PromptTypes = Simplicity.UI.XF.PromptTypes;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Forms;
using PriroTix.UI.Core;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Relies on base members for background work, disposal and cancellation state, the safe-area
    /// size and app-state checks (BeginWorkAsync, IsDisposed, CancellationSource,
    /// BottomSafeAreaSize, VerifyValidAppState).
    /// </summary>
    public class CheckoutViewModel : BaseViewModel
    {
        #region Property fields
        private bool m_ShouldDeliver;
        private bool m_IsValidated;
        private string m_CartTotalText;
        private bool m_CustomerNameIsValid;
        private Restaurant m_Restaurant;
        private LocationData m_DeliveryLocation;
        private CustomerNameModel m_CustomerName;
        private ValidatableObject<string> m_Firstname = new ValidatableObject<string>();
        private ValidatableObject<string> m_Lastname = new ValidatableObject<string>();
        private ValidatableObject<string> m_MobileNumber = new ValidatableObject<string>();
        /// <summary>
        /// One instance is shared by every GetCustomerPhoneNumber call and is re-initialised each
        /// time, so it holds only the most recently formatted number.
        /// </summary>
        private readonly PhoneNumber m_Phone = new PhoneNumber();
        /// <summary>
        /// Filled in once by SetPhoneNumberTextFormat in the constructor, before any number is
        /// formatted.
        /// </summary>
        private readonly PhoneNumberFormatOptions m_TextFormat = new PhoneNumberFormatOptions();
        private string m_OrderNotes;
        private string m_DeliveryInstructions;
        #endregion

        #region Properties - Bindings
        /// <summary>
        /// Expression-bodied, so each read of a command property returns a new Command wrapping the
        /// handler.
        /// </summary>
        public ICommand EditNameCommand => new Command(EditNameAsync);
        public ICommand EditPhoneNumberCommand => new Command(EditPhoneNumber);
        public ICommand ProceedToPaymentCommand => new Command(ProceedToPayment);
        /// <summary>
        /// The bottom inset grows with the device's safe area; for example, a safe-area size of 34
        /// gives a bottom margin of 24 + 34 = 58.
        /// </summary>
        public Thickness BottomButtonMargin => new Thickness(16, 20, 16, 24 + BottomSafeAreaSize);
        public string DeliveryInstructions
        {
            get { return m_DeliveryInstructions; }
            set
            {
                m_DeliveryInstructions = value;
                OnPropertyChanged(nameof(DeliveryInstructions));
            }
        }
        public string OrderNotes
        {
            get { return m_OrderNotes; }
            set
            {
                m_OrderNotes = value;
                OnPropertyChanged(nameof(OrderNotes));
            }
        }
        /// <summary>
        /// Computed on each read with no backing field, so the view refreshes the color only when a
        /// change notification names it; the MobileNumber setter raises one.
        /// </summary>
        public Color MobileStateColor => GetMobileStateColor();
        public CustomerNameModel CustomerName
        {
            get { return m_CustomerName; }
            set
            {
                m_CustomerName = value;
                OnPropertyChanged(nameof(CustomerName));
            }
        }
        public LocationData DeliveryLocation
        {
            get { return m_DeliveryLocation; }
            set
            {
                m_DeliveryLocation = value;
                OnPropertyChanged(nameof(DeliveryLocation));
            }
        }
        public Restaurant Restaurant
        {
            get { return m_Restaurant; }
            set
            {
                m_Restaurant = value;
                OnPropertyChanged(nameof(Restaurant));
            }
        }
        public bool CustomerNameIsValid
        {
            get { return m_CustomerNameIsValid; }
            set
            {
                m_CustomerNameIsValid = value;
                OnPropertyChanged(nameof(CustomerNameIsValid));
            }
        }
        // Mobile display
        public ValidatableObject<string> MobileNumber
        {
            get { return m_MobileNumber; }
            set
            {
                m_MobileNumber = value;
                OnPropertyChanged(nameof(MobileNumber));
                // The color depends on MobileNumber.IsValid, so both names are notified whenever
                // the object is assigned, even when the same instance is reassigned.
                OnPropertyChanged(nameof(MobileStateColor));
            }
        }
        public ValidatableObject<string> Lastname
        {
            get { return m_Lastname; }
            set
            {
                m_Lastname = value;
                OnPropertyChanged(nameof(Lastname));
            }
        }
        public ValidatableObject<string> Firstname
        {
            get { return m_Firstname; }
            set
            {
                m_Firstname = value;
                OnPropertyChanged(nameof(Firstname));
            }
        }
        public string CartTotalText
        {
            get { return m_CartTotalText; }
            set
            {
                m_CartTotalText = value;
                OnPropertyChanged(nameof(CartTotalText));
            }
        }
        public bool IsValidated
        {
            get { return m_IsValidated; }
            set
            {
                m_IsValidated = value;
                OnPropertyChanged(nameof(IsValidated));
            }
        }
        public bool ShouldDeliver
        {
            get { return m_ShouldDeliver; }
            set
            {
                m_ShouldDeliver = value;
                OnPropertyChanged(nameof(ShouldDeliver));
                // ShouldPickup is derived from this flag, so it must be notified here or
                // pickup-bound views would go stale.
                OnPropertyChanged(nameof(ShouldPickup));
            }
        }
        public bool ShouldPickup => !ShouldDeliver;
        #endregion

        #region Constructor
        /// <summary>
        /// The format must be configured before LoadData runs, because LoadData formats the stored
        /// mobile number through m_TextFormat.
        /// </summary>
        public CheckoutViewModel()
        {
            SetPhoneNumberTextFormat();
            BeginWorkAsync(LoadData);
        }
        #endregion

        #region Methods - Loading
        /// <summary>
        /// The server profile is fetched first, so the app state read next already holds the
        /// refreshed name and number. If no valid app state exists, the bindings are left empty,
        /// but the login page is still removed and true is returned.
        /// </summary>
        private async Task<bool> LoadData()
        {
            await GetUpdatedProfileData();
            var appState = VerifyValidAppState();
            if (appState != null)
            {
                ShouldDeliver = ApplicationModel.Instance.IsDelivery;
                Restaurant = ApplicationModel.Instance.SelectedRestaurant;
                if (ShouldDeliver)
                {
                    DeliveryLocation = ApplicationModel.Instance.DeliveryLocation;
                    // Cart instructions take priority. Only when they are null or empty does the
                    // field fall back to the delivery location's apartment, suite or floor text.
                    if (string.IsNullOrEmpty(ApplicationModel.Instance.Cart?.DeliveryInstructions))
                    {
                        DeliveryInstructions = ApplicationModel.Instance.DeliveryLocation?.ApartmentSuiteOrFloor;
                    }
                    else
                    {
                        DeliveryInstructions = ApplicationModel.Instance.Cart?.DeliveryInstructions;
                    }
                }
                OrderNotes = ApplicationModel.Instance.Cart.SpecialInstruction;
                Firstname.Value = appState.FirstName;
                Lastname.Value = appState.LastName;
                // The number is shown in its formatted form; a null or empty stored number becomes
                // an empty string.
                MobileNumber.Value = GetCustomerPhoneNumber(appState.MobileNumber);
                CustomerName = new CustomerNameModel()
                {
                    FirstName = Firstname.Value,
                    LastName = Lastname.Value
                };
                // This is computed once here from the two validatable fields; later name edits
                // change CustomerName but do not recompute this flag.
                CustomerNameIsValid = Firstname.IsValid && Lastname.IsValid;
                CartTotalText = ApplicationModel.Instance.Cart.OrderTotalText;
                // Sets MobileNumber.IsValid and IsValidated from a server check of the formatted
                // number loaded above.
                await CheckMobileNumberIsValidAsync(); // check for initial state
            }
            await NavigationHelper.RemoveLoginPageFromStack();
            return true;
        }
        #endregion

        #region Method - Show dialog box for mobile number
        /// <summary>
        /// Used as a command handler, so it is async void. The popup is pre-filled with the current
        /// number, or an empty string when there is none.
        /// </summary>
        private async void EditPhoneNumber(object obj)
        {
            var popup = await ShowCustomerNumberUpdatePopupAsync(CheckoutPage.Heading_Popup_UpdateNumber, CheckoutPage.Popup_MobileNumber_Text,
                MobileNumber?.Value ?? string.Empty, CheckoutPage.Button_Update_Primary, CheckoutPage.Button_Update_Secondary);

            // Work starts only when the popup returns a non-null Result; that value becomes the
            // makeChangePermanent flag.
            if (popup?.Result != null)
            {
                BeginWorkAsync(CheckUpdatedNumberIsValid, popup, popup?.Result ?? false);
            }
        }

        /// <summary>
        /// Checks the number with the server before anything changes. In the permanent branch, the
        /// profile must also update successfully before the local value and app state change. In
        /// the local branch, only the bound value changes. An invalid number shows an error popup
        /// and leaves everything as it was. The method returns true in every case.
        /// </summary>
        private async Task<bool> CheckUpdatedNumberIsValid(CustomerNumberUpdateResult updatedPhoneNumber, bool makeChangePermanent)
        {
            if (await ValidatePhonenumberAsync(updatedPhoneNumber?.MobileNumber))
            {
                if (makeChangePermanent)
                {
                    var appState = ApplicationStateHelper.GetState();
                    if (appState != null)
                    {
                        if (await UpdateProfileAsync(null, null, updatedPhoneNumber?.MobileNumber))
                        {
                            // Only a successful server update reaches this branch; the shown value
                            // is the formatted form of the entered number.
                            MobileNumber.Value = GetCustomerPhoneNumber(updatedPhoneNumber?.MobileNumber);
                            MobileNumber.IsValid = true;
                            // Reassigning the same instance raises notifications for both
                            // MobileNumber and MobileStateColor, so the view picks up the new
                            // IsValid value.
                            MobileNumber = MobileNumber; // force notify.
                            IsValidated = true;
                            // App state receives the formatted text held in MobileNumber.Value,
                            // not the number as it was entered.
                            appState.MobileNumber = MobileNumber.Value;
                            ApplicationStateHelper.SetState(appState);
                        }
                    }
                }
                else
                {
                    MobileNumber.Value = GetCustomerPhoneNumber(updatedPhoneNumber?.MobileNumber);
                    MobileNumber.IsValid = true;
                    MobileNumber = MobileNumber; // force notify.
                    IsValidated = true;
                }
            }
            else
            {
                await PopupMessage.ShowMessage(ErrorMessages.General_ErrorMessage_Title, CheckoutPage.Validation_Mobile_Invalid);
            }
            return true;
        }
        /// <summary>
        /// Returns true only when app state exists, the response passes VerifyServiceResponse,
        /// ErrorCode is 0 and the returned data reports the number as valid. Every other path,
        /// including each caught exception, returns false.
        /// </summary>
        private async Task<bool> ValidatePhonenumberAsync(string phonenumber)
        {
            var isValid = false;
            try
            {
                var appState = ApplicationStateHelper.GetState();
                if (appState != null)
                {
                    var request = new Request();
                    var result = await request.ValidatePhoneNumberAsync(appState.Token, phonenumber, PhoneType.Mobile);
                    if (await RequestHelper.VerifyServiceResponse(result))
                    {
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.Checkout, ApiEndpoint.ValidatePhoneNumber, result.Data != null, result.ErrorCode, result.StatusCode);
                            if (result.Data != null) isValid = result.Data?.IsPhoneNumberValid ?? false;
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(PageType.Checkout, ApiEndpoint.ValidatePhoneNumber, result.ErrorCode, result.StatusCode);
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.Checkout, ApiEndpoint.ValidatePhoneNumber, result.ErrorCode, result.StatusCode);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation counts as a timeout only when this view model is still alive and
                // its own token did not request the cancel; a deliberate cancel stays silent.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Network exceptions are swallowed without a popup. Any other exception is tracked
                // and shown as a generic error using int.MinValue for both codes.
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.Checkout);
                    await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Checkout);
                }
            }
            return isValid;
        }
        #endregion

        #region Method - Bottom sheet popup for customer name update dialog
        /// <summary>
        /// Bottom sheet modal to display popup for name updates
        /// </summary>
        private async void EditNameAsync(object obj)
        {
            var popup = await ShowCustomerNameUpdatePopupAsync(CheckoutPage.Header_Popup_Name, CheckoutPage.Popup_Name_Text,
                CustomerName, CheckoutPage.Button_Update_Primary, CheckoutPage.Button_Update_Secondary);
            if (popup?.Result != null)
            {
                BeginWorkAsync(UpdateNameChangesAsync, popup, popup?.Result ?? false);
            }
        }

        /// <summary>
        /// Does nothing when app state is missing, even for a local-only change. In the permanent
        /// path, CustomerName and app state change only if UpdateProfileAsync returns true;
        /// otherwise only CustomerName is replaced. Returns true in every case.
        /// </summary>
        private async Task<bool> UpdateNameChangesAsync(CustomerNameUpdateResult customerNameUpdateResult, bool makeChangePermanent)
        {
            var appState = ApplicationStateHelper.GetState();
            if (appState != null)
            {
                if (makeChangePermanent)
                {
                    // If the popup returns the same names already in app state, UpdateProfileAsync
                    // sends nothing and returns false, so this branch leaves the name unchanged.
                    if (await UpdateProfileAsync(customerNameUpdateResult.CustomerName.FirstName, customerNameUpdateResult.CustomerName.LastName, null))
                    {
                        CustomerName = customerNameUpdateResult.CustomerName;
                        appState.FirstName = CustomerName.FirstName;
                        appState.LastName = CustomerName.LastName;
                        ApplicationStateHelper.SetState(appState);
                    }
                }
                else
                {
                    // set the name
                    CustomerName = customerNameUpdateResult.CustomerName;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a partial profile holding only the fields that are non-empty and differ from app
        /// state. For example, passing (null, null, "5551234") when app state already holds
        /// "5551234" leaves profileDataChanged false, so no request is sent and false is returned.
        /// Success needs both ErrorCode 0 and HTTP 200.
        /// </summary>
        private async Task<bool> UpdateProfileAsync(string firstname = null, string lastname = null, string mobilenumber = null)
        {
            var success = false;
            try
            {
                var appState = ApplicationStateHelper.GetState();
                if (appState != null)
                {
                    var profileDataChanged = false;
                    var profile = new MemberProfile();
                    if (!string.IsNullOrEmpty(firstname) && appState.FirstName != firstname)
                    {
                        profile.FirstName = firstname;
                        profileDataChanged = true;
                    }
                    if (!string.IsNullOrEmpty(lastname) && appState.LastName != lastname)
                    {
                        profile.LastName = lastname;
                        profileDataChanged = true;
                    }
                    if (!string.IsNullOrEmpty(mobilenumber) && appState.MobileNumber != mobilenumber)
                    {
                        profile.MobileNumber = mobilenumber;
                        profileDataChanged = true;
                    }
                    if (profileDataChanged)
                    {
                        var request = new Request();
                        var result = await request.UpdateBaseProfileAsync(appState.Token, profile);
                        if (result.ErrorCode == 0 && result.StatusCode == HttpStatusCode.OK)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.Checkout, ApiEndpoint.UpdateProfile, true, result.ErrorCode, result.StatusCode);
                            success = true;
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(PageType.Checkout, ApiEndpoint.UpdateProfile, result.ErrorCode, result.StatusCode);
                            // Server failures show an error popup that carries the returned codes,
                            // detail and description.
                            await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.Checkout, result.ErrorDetail, result.ErrorDescription);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Handled the same way as in ValidatePhonenumberAsync: a timeout popup appears
                // only for cancellations that this view model did not request while it is still
                // alive.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.Checkout);
                    await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Checkout);
                }
            }
            return success;
        }
        /// <summary>
        /// A null or empty input gives an empty string without touching m_Phone. Otherwise the
        /// shared m_Phone is re-initialised and formatted with m_TextFormat.
        /// </summary>
        private string GetCustomerPhoneNumber(string phoneNumber)
        {
            var phoneNumberText = string.Empty;
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                m_Phone.Init(phoneNumber);
                phoneNumberText = m_Phone.ToString(m_TextFormat);
            }
            return phoneNumberText;
        }
        /// <summary>
        /// Area code and local number are separated with no parentheses; the local number is
        /// grouped and national numbers get the area-code prefix.
        /// </summary>
        private void SetPhoneNumberTextFormat()
        {
            m_TextFormat.Format = PhoneNumberFormat.Formatting;
            m_TextFormat.SeparateAreaCodeAndLocalNumber = true;
            m_TextFormat.UseParentehesesForNationalNumberAreaCode = false;
            m_TextFormat.UseLocalNumberGrouping = true;
            m_TextFormat.UseAreaCodePrefixForNationalPhoneNumber = true;
        }
        #endregion

        #region Popups
        /// <summary>
        /// Static, so it needs no view-model state. The analytics popup event is logged before the
        /// page is shown, and the returned value is the page's Result property once the dialog
        /// completes.
        /// </summary>
        public static async Task<CustomerNameUpdateResult> ShowCustomerNameUpdatePopupAsync(string title, string message, CustomerNameModel customerName,
            string positiveButtonText, string negativeButtonText)
        {
            AnalyticsServiceHelper.TrackPopup(PromptTypes.PromptType.Custom, SpecificPromptType.ModifyOrderDetailsName);
            var popupPage = new CustomerNamePopupPage(title, message, customerName, positiveButtonText, negativeButtonText);
            var dialogResult = await popupPage.ShowDialogAsync();
            return popupPage.Result;
        }
        /// <summary>
        /// Works like the name popup, but starts from the given mobile text and logs the
        /// mobile-specific prompt type.
        /// </summary>
        public static async Task<CustomerNumberUpdateResult> ShowCustomerNumberUpdatePopupAsync(string title, string message, string mobileNumber,
            string positiveButtonText, string negativeButtonText)
        {
            AnalyticsServiceHelper.TrackPopup(PromptTypes.PromptType.Custom, SpecificPromptType.ModifyOrderDetailsMobile);
            var popupPage = new CustomerNumberPopupPage(title, message, mobileNumber, positiveButtonText, negativeButtonText);
            var dialogResult = await popupPage.ShowDialogAsync();
            return popupPage.Result;
        }
        #endregion
        #region methods
        /// <summary>
        /// A single server check sets both the field's IsValid and the page-level IsValidated. The
        /// self-assignment then raises notifications so the state color refreshes.
        /// </summary>
        private async Task<bool> CheckMobileNumberIsValidAsync()
        {
            MobileNumber.IsValid = IsValidated = await ValidatePhonenumberAsync(MobileNumber.Value);
            MobileNumber = MobileNumber;
            return true;
        }

        /// <summary>
        /// The ?? binds tighter than ?:, so a null MobileNumber or IsValid false yields TomatoRed
        /// and true yields Grey60.
        /// </summary>
        private Color GetMobileStateColor()
        {
            return MobileNumber?.IsValid ?? false ? PeltebexColor.Grey60 : PeltebexColor.TomatoRed;
        }

        /// <summary>
        /// Creates cart customer details when they are missing. The name comes from CustomerName,
        /// not from Firstname and Lastname, and the phone is the formatted MobileNumber.Value.
        /// </summary>
        private void ProceedToPayment(object obj)
        {
            if (ApplicationModel.Instance.Cart?.CustomerDetails == null) ApplicationModel.Instance.Cart.CustomerDetails = new CustomerDetails();
            ApplicationModel.Instance.Cart.CustomerDetails.FirstName = CustomerName.FirstName;
            ApplicationModel.Instance.Cart.CustomerDetails.LastName = CustomerName.LastName;
            ApplicationModel.Instance.Cart.CustomerDetails.PhoneNumber = MobileNumber.Value;
            if (ShouldDeliver)
            {
                // Instructions are written only into an existing Delivery object; none is created
                // here, so without one the edited instructions are not stored.
                if (ApplicationModel.Instance.Cart?.CustomerDetails?.Delivery != null)
                {
                    ApplicationModel.Instance.Cart.CustomerDetails.Delivery.DeliveryInstructions = DeliveryInstructions;
                }
            }
            NavigationHelper.GoTo(PageType.OrderPayment);
        }

        /// <summary>
        /// Refreshes app state's name and mobile number from the server profile, storing the number
        /// exactly as returned. Nothing is written when the response is null, reports an error or
        /// carries no data. Failures never show a popup here; only non-network exceptions are
        /// tracked.
        /// </summary>
        private async Task GetUpdatedProfileData()
        {
            try
            {
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    var request = new Request();
                    var result = await request.GetBaseProfileAsync(appState.Token);
                    if (result != null)
                    {
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.Checkout, ApiEndpoint.GetProfile, result.Data != null, result.ErrorCode, result.StatusCode);
                            if (result.Data != null)
                            {
                                appState.FirstName = result.Data.FirstName;
                                appState.LastName = result.Data.LastName;
                                appState.MobileNumber = result.Data.MobileNumber;
                                ApplicationStateHelper.SetState(appState);
                            }
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(PageType.Checkout, ApiEndpoint.GetProfile, result.ErrorCode, result.StatusCode);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // No need to do anything here, as we have detected a cancel request.  Do nothing. i.e Page is empty or a simple message information.
            }
            catch (ConnectivityException)
            {
                // Is showing a connection error so no need to show another connection error popup here.
            }
            catch (Exception ex)
            {
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.Checkout);
                }
            }
        }
        #endregion
    }
}
