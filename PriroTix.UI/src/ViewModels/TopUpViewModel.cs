/*
 * Drives the screen that tops up a card. It builds a list of target cards from the app state's own
 * card plus an "another card" entry, and loads the top-up limits and the user's saved wallet
 * cards. It checks the amount and the typed card number. On proceed it runs three server calls in
 * sequence: validate the order, create it, then confirm it with the chosen payment, and finally
 * opens the returned payment gateway URL. The entry flagged IsDefault in Nornenors decides which
 * card number is topped up. The IsDefault entry in Wallet decides how payment is made.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Holds the selection, validation and order state for one top-up. Each server call reports its
    /// own failures through popups and analytics rather than throwing to the caller.
    /// </summary>
    public class TopUpViewModel : BaseOrderViewModel
    {
        private string m_CardNumber;
        private ValidatableObject<string> m_Amount;
        private ValidatableObject<string> m_AnotherCardNumber;
        private bool m_ShowAnotherCardField;
        private bool m_SaveCard;
        private bool m_EnableProceedButton;

        /// <summary>
        /// Top-up limits are filled by LoadDataAsync. When the settings lack them, both become 0,
        /// and only an amount of exactly 0 passes the range check.
        /// </summary>
        private decimal m_MinimumTopUpAmount;
        private decimal m_MaximumTopUpAmount;
        private string m_TopUpAmountDetailLabel;

        private bool m_WalletHasCards;
        private string m_NewPaymentOptionText;

        /// <summary>
        /// Target-card choices. Selection is marked by IsDefault on an entry rather than by a
        /// separate selected-item field.
        /// </summary>
        private ObservableCollection<NorneNor> m_Nornenors = new ObservableCollection<NorneNor>();
        /// <summary>
        /// Saved cards from the server, followed by two appended payment entries: save a new card,
        /// and one-off payment.
        /// </summary>
        private ObservableCollection<WalletCard> m_Wallet = new ObservableCollection<WalletCard>();

        private bool m_IsAuthenticated;

        /// <summary>
        /// Each read builds a new Command bound to the method of the same purpose.
        /// </summary>
        public ICommand ProceedToPaymentCommand
        {
            get
            {
                return new Command(ProceedToPayment);
            }
        }

        public ICommand SelectWalletCardCommand
        {
            get
            {
                return new Command(SelectWalletCard);
            }
        }

        public ICommand SelectNornenorCommand
        {
            get
            {
                return new Command(SelectNornenor);
            }
        }

        public ICommand ValidateAmountCommand
        {
            get
            {
                return new Command(ValidateAmount);
            }
        }

        public ICommand ValidateAnotherCardCommand
        {
            get
            {
                return new Command(ValidateAnotherCard);
            }
        }

        public TopUpViewModel()
        {
            // Both validatable fields must exist before AddValidations attaches rules to them.
            // Later validation and IsOkToProceed read them without null checks.
            AnotherCardNumber = new ValidatableObject<string>();
            Amount = new ValidatableObject<string>();
            EnableProceedButton = false;

            // The user's own card has to be in Nornenors before the "another card" option is added;
            // that option's default flag depends on the count.
            LoadCardFromAppState();
            // LoadDataAsync is started here but not awaited. Until it completes, both limits are
            // 0, so ValidateAmount rejects any non-zero amount.
            BeginWorkAsync(LoadDataAsync);
            AddValidations();
        }

        public string CardNumber
        {
            get
            {
                return m_CardNumber;
            }
            set
            {
                m_CardNumber = value;
                OnPropertyChanged(nameof(CardNumber));
            }
        }

        /// <summary>
        /// Recomputed on every read from the default country in the app settings.
        /// </summary>
        public string CurrencyPlaceHolder => GetCurrencySymbol();

        public ValidatableObject<string> Amount
        {
            get => m_Amount;
            set
            {
                m_Amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        public ValidatableObject<string> AnotherCardNumber
        {
            get => m_AnotherCardNumber;
            set
            {
                m_AnotherCardNumber = value;
                OnPropertyChanged(nameof(AnotherCardNumber));
            }
        }

        public bool ShowAnotherCardField
        {
            get => m_ShowAnotherCardField;
            set
            {
                m_ShowAnotherCardField = value;
                OnPropertyChanged(nameof(ShowAnotherCardField));
            }
        }

        public bool SaveCard
        {
            get => m_SaveCard;
            set
            {
                m_SaveCard = value;
                OnPropertyChanged(nameof(SaveCard));
            }
        }

        /// <summary>
        /// Has no notification of its own; the EnableProceedButton setter keeps it as the inverse
        /// and raises its change.
        /// </summary>
        public bool DisableProceedButton { get; set; }

        public bool EnableProceedButton
        {
            get => m_EnableProceedButton;
            set
            {
                m_EnableProceedButton = value;
                DisableProceedButton = !m_EnableProceedButton;
                OnPropertyChanged(nameof(EnableProceedButton));
                OnPropertyChanged(nameof(DisableProceedButton));
            }
        }

        public ObservableCollection<WalletCard> Wallet
        {
            get => m_Wallet;
            set
            {
                m_Wallet = value;
                OnPropertyChanged(nameof(Wallet));
            }
        }

        public ObservableCollection<NorneNor> Nornenors
        {
            get => m_Nornenors;
            set
            {
                m_Nornenors = value;
                OnPropertyChanged(nameof(Nornenors));
            }
        }

        /// <summary>
        /// Raises a change only when the text actually differs.
        /// </summary>
        public string TopUpAmountDetailLabel
        {
            get => m_TopUpAmountDetailLabel;
            set
            {
                if (value != m_TopUpAmountDetailLabel)
                {
                    m_TopUpAmountDetailLabel = value;
                    OnPropertyChanged(nameof(TopUpAmountDetailLabel));
                }
            }
        }

        /// <summary>
        /// Also raises NewPaymentOptionText, although CreateWalletAndPaymentItems sets that text
        /// separately right after.
        /// </summary>
        public bool WalletHasCards
        {
            get => m_WalletHasCards;
            set
            {
                m_WalletHasCards = value;
                OnPropertyChanged(nameof(WalletHasCards));
                OnPropertyChanged(nameof(NewPaymentOptionText));
            }
        }

        public string NewPaymentOptionText
        {
            get => m_NewPaymentOptionText;
            set
            {
                m_NewPaymentOptionText = value;
                OnPropertyChanged(nameof(NewPaymentOptionText));
            }
        }

        public bool IsAuthenticated
        {
            get => m_IsAuthenticated;
            set
            {
                if (m_IsAuthenticated != value)
                {
                    m_IsAuthenticated = value;
                    OnPropertyChanged(nameof(IsAuthenticated));
                }
            }
        }

        /// <summary>
        /// Only presence is checked by rules. ValidateAmount adds the numeric and range checks, and
        /// the server can still reject the card number with an error code.
        /// </summary>
        private void AddValidations()
        {
            Amount.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = AppResources.TopUpPage.Validation_Amount_Required,
                ValidationType = ValidationType.Basic,
            });

            AnotherCardNumber.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = AppResources.TopUpPage.Validation_AnotherCardNumber_Required,
                ValidationType = ValidationType.Basic,
            });
        }

        private void LoadCardFromAppState()
        {
            var appState = ApplicationStateHelper.GetState();

            // With a stored state, the own card starts selected and the another-card field stays
            // hidden. Without a state, only the another-card entry exists and the field is shown.
            if (appState != null)
            {
                CardNumber = appState.CardNumber;

                Nornenors.Add(new NorneNor
                {
                    CardNumber = CardNumber,
                    CardLabel = AppResources.TopUpPage.MyNornenor,
                    IsDefault = true,
                });
            }
            else
            {
                ShowAnotherCardField = true;
            }

            // The "another card" option has an empty CardNumber. SelectNornenor uses that to find
            // it when given a null or empty id. It is the default only when no own card was added,
            // so exactly one entry starts selected.
            Nornenors.Add(new NorneNor
            {
                CardNumber = string.Empty,
                CardLabel = AppResources.TopUpPage.AnotherNornenor,
                IsAnotherCardOption = true,
                IsDefault = Nornenors.Count() == 0,
            });
        }

        /// <summary>
        /// Validate runs both field checks first. The three-step order chain then runs through
        /// BeginWorkAsync.
        /// </summary>
        private void ProceedToPayment(object obj)
        {
            if (Validate())
            {
                BeginWorkAsync(ValidateTopupOrder);
            }
        }

        /// <summary>
        /// First of the three server steps. On success it passes the same request data to
        /// CreateTopupOrder. It returns true in every path; the outcome reaches the user only
        /// through popups or navigation.
        /// </summary>
        private async Task<bool> ValidateTopupOrder()
        {
            var request = new Request();

            try
            {
                var appState = VerifyValidAppState();

                // The selected (IsDefault) nornenor decides which card number goes into the order.
                // Only the "another card" option sends the typed number.
                var useAnotherCard = m_Nornenors?.FirstOrDefault(x => x.IsDefault).IsAnotherCardOption ?? false;

                var data = new TopupOrderRequest
                {
                    ProfileId = appState?.ProfileID,
                    Source = Peltebex.Order.Models.OrderSource.MobileApp,
                    Platform = GetOrderPlatform(),
                    Order = new TopupOrder
                    {
                        CardNumber = useAnotherCard ? AnotherCardNumber.Value : CardNumber,
                        Amount = Amount.Value,
                    }
                };

                // The request carries the page's cancellation token, so cancelling
                // CancellationSource ends this call with OperationCanceledException.
                var result = await request.ValidateTopupOrder(data, appState?.Token, CancellationSource.Token);

                if (result.ErrorCode == 0)
                {
                    AnalyticsServiceHelper.TrackApiCall(PageType.TopupNornenor, ApiEndpoint.ValidateTopUpOrder, result.Data != null, result.ErrorCode, result.StatusCode);

                    await CreateTopupOrder(data);
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.TopupNornenor, ApiEndpoint.ValidateTopUpOrder, result.ErrorCode, result.StatusCode);

                    // For this error code, the typed card number is flagged invalid with its own
                    // message, in addition to the general error popup below.
                    if (result.ErrorCode == 24011)
                    {
                        AnotherCardNumber.IsValid = false;
                        AnotherCardNumber.Error = AppResources.TopUpPage.Validation_AnotherCardNumber_Invalid;
                    }

                    await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.TopupNornenor, result.ErrorDetail);
                }
            }
            catch (OperationCanceledException)
            {
                // When the cancellation comes from this view model's own CancellationSource, or
                // after disposal, it stays silent. Any other cancellation is reported to the user
                // as a connection timeout.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.TopupNornenor);
                // int.MinValue for both codes asks PopupMessage for its generic error, because
                // there is no server error code to show.
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.TopupNornenor);
            }

            return true;
        }

        /// <summary>
        /// Second server step, called from inside ValidateTopupOrder's try block. It catches every
        /// exception itself, so the caller's handlers see only failures raised by the popups.
        /// </summary>
        private async Task<bool> CreateTopupOrder(TopupOrderRequest requestData)
        {
            var request = new Request();

            try
            {
                var appState = VerifyValidAppState();
                var result = await request.CreateTopupOrder(requestData, appState?.Token);

                if (result.ErrorCode == 0)
                {
                    AnalyticsServiceHelper.TrackApiCall(PageType.TopupNornenor, ApiEndpoint.CreateTopUpOrder, result.Data != null, result.ErrorCode, result.StatusCode);

                    if (result.Data != null)
                    {
                        // The order reference returned here is the key that ConfirmOrder sends
                        // back to the server.
                        var orderRSN = result?.Data?.OrderRSN;
                        await ConfirmOrder(orderRSN);
                    }
                    else
                    {
                        await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.TopupNornenor);
                    }
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.TopupNornenor, ApiEndpoint.CreateTopUpOrder, result.ErrorCode, result.StatusCode);

                    await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.TopupNornenor, result.ErrorDetail);
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.TopupNornenor);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.TopupNornenor);
            }

            return true;
        }

        /// <summary>
        /// Final server step. Amount is parsed again because the order holds it as a string.
        /// ValidateAmount already required a successful parse, and a failed parse here skips the
        /// call without a message.
        /// </summary>
        private async Task<bool> ConfirmOrder(string requestRsn)
        {
            var request = new Request();

            try
            {
                var appState = VerifyValidAppState();

                if (decimal.TryParse(Amount.Value, out decimal creditCardAmount))
                {
                    var requestData = new TopupOrderCompleteRequest
                    {
                        Payments = new List<Peltebex.Order.Models.ConfirmOrderPayment>
                        {
                            new Peltebex.Order.Models.ConfirmOrderPayment
                            {
                                // The payment always covers the whole amount by credit card.
                                // SavePaymentMethod is true only when the selected wallet entry is
                                // the save-new option. PaymentId is the selected entry's id unless
                                // the one-off entry is selected or nothing is selected; in those
                                // cases it is empty. For example, a saved card with id "abc" sends
                                // "abc" and false, and the save-new entry sends an empty id and
                                // true.
                                Type = Peltebex.Order.Models.ConfirmOrderPaymentType.CreditCard,
                                Value = creditCardAmount,
                                SavePaymentMethod = Wallet?.FirstOrDefault(x => x.IsDefault)?.IsSaveNewPaymentOption == true,
                                PaymentId = Wallet?.FirstOrDefault(x => x.IsDefault)?.IsOneOffOption == false ? Wallet?.FirstOrDefault(x => x.IsDefault)?.PaymentId : string.Empty
                            }
                        }
                    };

                    var result = await request.ConfirmTopupOrder(requestRsn, requestData, appState?.Token);
                    if (result.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.TopupNornenor, ApiEndpoint.ConfirmTopUpOrder, result.Data != null, result.ErrorCode, result.StatusCode);

                        if (result.Data != null)
                        {
                            // The confirmed order's URL is opened on the payment gateway page,
                            // which ends this view model's part of the flow.
                            HandoffToPaymentGateway(result.Data.Url);
                        }
                        else
                        {
                            await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.TopupNornenor);
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.TopupNornenor, ApiEndpoint.ConfirmTopUpOrder, result.ErrorCode, result.StatusCode);

                        await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.TopupNornenor, result.ErrorDetail);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.TopupNornenor);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.TopupNornenor);
            }

            return true;
        }

        /// <summary>
        /// Combines the default country's code, upper-cased, with the currency symbol through a
        /// format string. With no default country, a null code is passed to the format.
        /// </summary>
        private string GetCurrencySymbol()
        {
            var s = Config.AppSettings.Countries.FirstOrDefault(x => x.IsDefault);
            return string.Format(AppResources.Format.Country_Symbol_Currency, s?.CountryCode?.ToUpper(), AppResources.Format.Currency_Symbol);
        }

        /// <summary>
        /// Fills the limits and the helper label, then loads the wallet. Format "0" shows the
        /// limits without decimals, so 10 and 500 appear as "10" and "500".
        /// </summary>
        private async Task<bool> LoadDataAsync()
        {
            var settings = await ApplicationSettingsCacheHelper.GetAppSettingsAsync();

            var supportEmail = settings?.Support?.ContactEmail;

            m_MinimumTopUpAmount = settings?.Loyalty?.Gift?.MinAmountPerTopup ?? default;
            m_MaximumTopUpAmount = settings?.Loyalty?.Gift?.MaxAmountPerTopup ?? default;

            TopUpAmountDetailLabel = string.Format(AppResources.TopUpPage.Amount_Detail, m_MinimumTopUpAmount.ToString("0"), m_MaximumTopUpAmount.ToString("0"), supportEmail, AppResources.Format.Currency_Symbol);

            var appState = VerifyValidAppState();
            // IsAuthenticated is derived from the app state being present, the same test
            // GetWalletDataAsync uses to decide whether to fetch cards.
            IsAuthenticated = appState != null;

            return await GetWalletDataAsync();
        }

        /// <summary>
        /// Wraps the wallet request so it never throws. Exceptions are stored in the result, and
        /// IsValid becomes true only for error code 0. appState must be non-null because its Token
        /// is read directly. Network-related exceptions are not sent to exception tracking.
        /// </summary>
        private async Task<ApiResponse<WalletResponseData>> GetWalletDataWithResponseAsync(ApplicationState appState, Request request)
        {
            var retVal = new ApiResponse<WalletResponseData>();
            try
            {
                retVal.DataResponse = await request.GetSavedWalletCards(appState.Token, CancellationSource.Token);

                if (retVal.DataResponse.ErrorCode == 0)
                {
                    AnalyticsServiceHelper.TrackApiCall(PageType.OrderPayment, ApiEndpoint.GetWalletCards, (retVal.DataResponse.Data?.Items?.Count > 0), retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                    retVal.IsValid = true;
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.OrderPayment, ApiEndpoint.GetWalletCards, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                }
            }
            catch (OperationCanceledException ex)
            {
                retVal.Exception = ex;
            }
            catch (ConnectivityException ex)
            {
                retVal.Exception = ex;
            }
            catch (Exception ex)
            {
                retVal.Exception = ex;

                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.OrderPayment);
                }
            }

            return retVal;
        }

        private async Task<bool> GetWalletDataAsync()
        {
            var request = new Request();

            try
            {
                var appState = VerifyValidAppState();
                // Only retrieve saved wallet cards if we are authenticated
                if (appState != null)
                {
                    // The task is awaited before Result is read, so reading Result does not block.
                    var walletTask = GetWalletDataWithResponseAsync(appState, request);
                    await walletTask;

                    // When VerifyServiceResponses returns false, Wallet is left as it was.
                    var okToContinue = await VerifyServiceResponses(walletTask?.Result);

                    if (okToContinue)
                    {
                        ProcessReponseErrorMessage(PageType.OrderPayment, walletTask.Result);
                        if (walletTask.Result.IsValid)
                        {
                            CreateWalletAndPaymentItems(walletTask.Result.Data);
                        }
                        else
                        {
                            // A failed wallet response still builds the list, so the two
                            // new-payment entries are offered even without saved cards.
                            CreateWalletAndPaymentItems(null);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                await PopupMessage.ConnectionError();
                // Connectivity and unexpected errors leave the page after the popup; a timeout
                // keeps the user here.
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.TopupNornenor);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.TopupNornenor);
                await BackPreviousPageAsync();
            }

            return true;
        }

        /// <summary>
        /// Runs on the main thread because Wallet is a bound collection. Saved entries missing a
        /// payment id, card type or card number are skipped. With no usable saved cards, the
        /// save-new entry starts selected, since Count is 0 when it is built. The one-off entry
        /// never starts selected, because Count is already 1 when it is built.
        /// </summary>
        private void CreateWalletAndPaymentItems(WalletResponseData walletData)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Wallet.Clear();

                if (walletData?.Items?.Count > 0)
                {
                    foreach (var item in walletData.Items)
                    {
                        if (string.IsNullOrEmpty(item.PaymentId) || string.IsNullOrEmpty(item.CardType) || string.IsNullOrEmpty(item.CardNumber))
                        {
                            continue;
                        }

                        Wallet.Add(item);
                    }
                }

                if (Wallet.Count > 0)
                {
                    WalletHasCards = true;
                    NewPaymentOptionText = AppResources.OrderPaymentPage.OrChooseNewPayment;
                }
                else
                {
                    WalletHasCards = false;
                    NewPaymentOptionText = AppResources.OrderPaymentPage.ChooseNewPayment;
                }

                var item1 = new WalletCard
                {
                    IsNewCardOption = true,
                    IsDefault = Wallet?.Count < 1,
                    PaymentId = string.Empty,
                    IsSaveNewPaymentOption = true,
                    SaveNewOptionText = AppResources.OrderPaymentPage.SaveNewPaymentMethod,
                };
                Wallet.Add(item1);

                var item2 = new WalletCard
                {
                    IsNewCardOption = true,
                    IsDefault = Wallet?.Count < 1,
                    PaymentId = "OnceOff",
                    IsOneOffOption = true,
                    OneOffOptionText = AppResources.OrderPaymentPage.MakeOneOffPayment
                };
                Wallet.Add(item2);
            });
        }

        /// <summary>
        /// Selects the entry whose CardNumber equals the id and clears any other selected entry. A
        /// null id becomes empty and so matches the another-card entry. ShowAnotherCardField takes
        /// its value from the last entry changed. For example, moving from own card "123" to
        /// another card clears entry 0 (field hidden), then selects entry 1 (field shown). Picking
        /// the already-selected entry changes nothing. An id that matches no entry leaves nothing
        /// selected.
        /// </summary>
        private void SelectNornenor(object obj)
        {
            var id = string.Empty;
            if (obj != null) id = obj.ToString();

            for (int i = 0; i < Nornenors.Count; i++)
            {
                if ((Nornenors[i].CardNumber == id) && !Nornenors[i].IsDefault)
                {
                    Nornenors[i].IsDefault = Nornenors[i].CardNumber == id;
                    ShowAnotherCardField = Nornenors[i].IsAnotherCardOption && Nornenors[i].IsDefault;
                }
                else if ((Nornenors[i].CardNumber != id) && Nornenors[i].IsDefault)
                {
                    Nornenors[i].IsDefault = Nornenors[i].CardNumber == id;
                    ShowAnotherCardField = Nornenors[i].IsAnotherCardOption && Nornenors[i].IsDefault;
                }
            }

            // Clearing a stale error on the hidden field keeps it from blocking IsOkToProceed.
            if (!ShowAnotherCardField)
            {
                AnotherCardNumber.IsValid = true;
            }

            EnableProceedButton = IsOkToProceed();
        }

        /// <summary>
        /// Every entry is deselected, then entries whose PaymentId equals the id are selected. A
        /// null id becomes empty and matches the save-new entry, while "OnceOff" matches the
        /// one-off entry.
        /// </summary>
        private void SelectWalletCard(object obj)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var id = string.Empty;
                if (obj != null) id = obj.ToString();

                for (int i = 0; i < Wallet.Count; i++)
                {
                    Wallet[i].IsDefault = false;

                    if ((Wallet[i].PaymentId == id) && !Wallet[i].IsDefault)
                    {
                        Wallet[i].IsDefault = Wallet[i].PaymentId == id;
                    }
                    else if ((Wallet[i].PaymentId != id) && Wallet[i].IsDefault)
                    {
                        Wallet[i].IsDefault = Wallet[i].PaymentId == id;
                    }
                }
            });
        }

        private void HandoffToPaymentGateway(string gatewayUrl)
        {
            NavigationHelper.GoTo(PageType.PaymentGateway, gatewayUrl);
        }

        /// <summary>
        /// A hidden field always counts as valid, so only a selected another-card entry requires a
        /// typed number.
        /// </summary>
        private bool ValidateAnotherCard(ValidationType validationType)
        {
            var retVal = false;

            // The field's visibility is decided by the current nornenor selection, not by
            // ShowAnotherCardField.
            bool showAnotherCardField = m_Nornenors?.Any(x => x.IsAnotherCardOption && x.IsDefault) ?? false;

            if (showAnotherCardField)
            {
                retVal = AnotherCardNumber.Validate(validationType);
            }
            else
            {
                retVal = true;
            }

            AnotherCardNumber.IsValid = retVal;

            EnableProceedButton = IsOkToProceed();

            return retVal;
        }

        /// <summary>
        /// The presence rule runs first. Only if it passes are the parse and range checked and the
        /// button refreshed. With limits 10 and 500, "5" and "abc" fail, while "10" and "500.00"
        /// pass. When the presence rule fails, the result reflects whatever Validate set on Amount.
        /// </summary>
        private bool ValidateAmount(ValidationType validationType)
        {
            var retVal = Amount.Validate(validationType);

            if (retVal)
            {
                var hasDecimalValue = decimal.TryParse(Amount.Value, out decimal amount);

                Amount.IsValid = hasDecimalValue && amount >= m_MinimumTopUpAmount && amount <= m_MaximumTopUpAmount;

                if (!Amount.IsValid)
                {
                    Amount.Error = AppResources.TopUpPage.Validation_Amount_Invalid;
                }

                EnableProceedButton = IsOkToProceed();
            }

            return Amount.IsValid;
        }

        /// <summary>
        /// Returns false while the amount is empty, or while the another-card field is shown but
        /// empty. Otherwise both fields must be valid.
        /// </summary>
        private bool IsOkToProceed()
        {
            return string.IsNullOrEmpty(Amount.Value) || (ShowAnotherCardField && string.IsNullOrEmpty(AnotherCardNumber.Value))
                ? false : Amount.IsValid && AnotherCardNumber.IsValid;
        }

        /// <summary>
        /// The list is filled before testing, so both validations always run and both fields show
        /// their errors. A short-circuit check would leave the amount unchecked after a card
        /// failure.
        /// </summary>
        private bool Validate()
        {
            var validations = new List<bool>
            {
                ValidateAnotherCard(ValidationType.Basic),
                ValidateAmount(ValidationType.Basic)
            };

            return !validations.Any(x => x == false);
        }

        /// <summary>
        /// Command overloads with an object parameter. They are what the command properties bind
        /// to, and they discard the parameter.
        /// </summary>
        public void ValidateAmount(object obj) => ValidateAmount(ValidationType.Basic);

        public void ValidateAnotherCard(object obj) => ValidateAnotherCard(ValidationType.Basic);
    }
}
