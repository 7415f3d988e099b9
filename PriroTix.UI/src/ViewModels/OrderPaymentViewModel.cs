/*
 * Runs the order payment step. The constructor starts a load that fetches saved wallet cards and
 * the card balance in parallel, builds the list of payment choices and prefills the reward and
 * gift amounts. UpdateTotal validates both amount fields. CalculateRewardAndGiftUsed clamps them
 * into the applied amounts and NornenorDollars, and UpdateTotalAsync subtracts NornenorDollars
 * from the cart figures to get Total, so the clamp must come first. The cart on
 * ApplicationModel.Instance and the inherited cart totals are shared state that several methods
 * rewrite. Paying runs ProceedToPayment, ConfirmOrder and CreateOrderAsync, then passes the
 * returned URL to the payment gateway page.
 */
using Microsoft.AppCenter.Crashes;
using Simplicity.UI.XF.Popup;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using PriroTix.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using CardBalance = PriroTix.UI.Models.CardBalance;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// CartTotal, CartSubTotal, CartDiscount, CancellationSource, Modules, RewardCurrencyIsDollars
    /// and the busy, navigation and app-state helpers are not declared in this class, so they come
    /// from BaseOrderViewModel. Methods here overwrite the cart totals freely, so their values at
    /// any moment depend on which method ran last.
    /// </summary>
    public class OrderPaymentViewModel
       : BaseOrderViewModel
    {
        #region Private Properties
        private decimal m_AvailableReward;
        private decimal m_AvailableGiftDollars;
        private bool m_SaveNewPaymentMethod;
        private bool m_MakeOneOffPayment;
        private string m_AvailableNornenorBallance;
        private decimal m_MinimumReward;
        /// <summary>
        /// Holds the usable saved cards, followed by two option entries that
        /// CreateWalletAndPaymentItems appends: a save-new-card entry with an empty PaymentId and a
        /// one-off entry whose PaymentId is OnceOff. ConfirmOrder treats the first entry with
        /// IsDefault set as the chosen payment.
        /// </summary>
        private ObservableCollection<WalletCard> m_Wallet = new ObservableCollection<WalletCard>();
        /// <summary>
        /// Sum of RewardDollarsApplied and GiftDollarsApplied. Only CalculateRewardAndGiftUsed
        /// writes it, and UpdateTotalAsync subtracts it from the cart figures.
        /// </summary>
        private decimal m_NorneNorDollars;
        /// <summary>
        /// The amounts the user types are kept as text so the amount rule can judge the raw input.
        /// They are turned into decimals with decimal.Parse, which uses the current culture and
        /// throws on text it cannot read.
        /// </summary>
        private ValidatableObject<string> m_RewardDollarsToUse = new ValidatableObject<string>();
        private ValidatableObject<string> m_GiftDollarsToUse = new ValidatableObject<string>();
        /// <summary>
        /// Amounts actually applied after clamping. ConfirmOrder sends each one that is above zero
        /// as its own payment entry.
        /// </summary>
        private decimal m_RewardDollarsApplied = 0;
        private decimal m_GiftDollarsApplied = 0;
        /// <summary>
        /// Backing field read by both Total and SubTotal.
        /// </summary>
        private decimal m_Total = 0;
        private bool m_ShowSubTotals = false;
        private bool m_ShowUpdateButton = false;
        private string m_UpdateButtonText;
        private bool m_CardPaymentEnabled;
        private bool m_EnableUpdateButton = false;
        private bool m_NornenorIsActive = false;
        private bool m_CanUseGift = false;
        private bool m_CanUseReward = false;
        private bool m_WalletHasCards;
        private string m_NewPaymentOptionText;
        private bool m_ShowAvailableBalance = false;
        private bool m_ShowUnavailableBalance = false;
        private bool m_ShowGiftSubTotal = false;
        private bool m_ShowRewardSubTotal = false;
        private bool m_ShouldDeliver = false;
        private decimal m_DeliveryFee = 0;
        private bool m_ShowDiscount = false;
        /// <summary>
        /// Guards ProceedToPayment against a second submission while an order is in progress.
        /// </summary>
        private bool m_PaymentButtonIsEnabled;
        #endregion

        #region Public Commands
        /// <summary>
        /// Each getter builds a new Command on every read, so a binding keeps whichever instance it
        /// read. None of them has a CanExecute check, so the guards live in the target methods.
        /// </summary>
        public ICommand SelectWalletCardCommand => new Command(SelectWalletCard);
        public ICommand UpdateTotalCommand => new Command(UpdateTotal);
        public ICommand ProcedToPaymentCommand => new Command(ProceedToPayment);
        #endregion

        #region Public Properties
        /// <summary>
        /// Determines state of Payment button
        /// </summary>
        public bool PaymentButtonIsEnabled
        {
            // ProceedToPayment reads this first and does nothing while it is false.
            get => m_PaymentButtonIsEnabled;
            set
            {
                m_PaymentButtonIsEnabled = value;
                OnPropertyChanged(nameof(EnablePaymentButton));
            }
        }
        /// <summary>
        /// Determines if customer wants to make a one off payment with credit card
        /// </summary>
        public bool MakeOneOffPayment
        {
            get => m_MakeOneOffPayment;
            set
            {
                m_MakeOneOffPayment = value;
                OnPropertyChanged(nameof(MakeOneOffPayment));
            }
        }
        /// <summary>
        /// Determines if customer wants to save new payment method to wallet
        /// </summary>
        public bool SaveNewPaymentMethod
        {
            get => m_SaveNewPaymentMethod;
            set
            {
                m_SaveNewPaymentMethod = value;
                OnPropertyChanged(nameof(SaveNewPaymentMethod));
            }
        }
        /// <summary>
        /// Gets or sets available gift dollar amount
        /// </summary>
        public decimal AvailableGiftDollars
        {
            // Set from the card balance only when the gift module is on, otherwise zero.
            // CalculateRewardAndGiftUsed uses it as the upper limit for the gift field.
            get => m_AvailableGiftDollars;
            set
            {
                m_AvailableGiftDollars = value;
                OnPropertyChanged(nameof(AvailableGiftDollars));
                OnPropertyChanged(nameof(FormattedAvailableGiftDollars));
                OnPropertyChanged(nameof(CanUseGift));
            }
        }

        /// <summary>
        /// Gets or sets total reward amount
        /// </summary>
        public decimal AvailableReward
        {
            // Set from the card balance only when the reward module is on, otherwise zero. It is
            // compared with MinimumReward to decide CanUseReward, and it limits the reward field
            // in CalculateRewardAndGiftUsed.
            get => m_AvailableReward;
            set
            {
                m_AvailableReward = value;
                OnPropertyChanged(nameof(AvailableReward));
                OnPropertyChanged(nameof(FormattedAvailableReward));
                OnPropertyChanged(nameof(CanUseReward));
                OnPropertyChanged(nameof(RewardLabel));
            }
        }
        /// <summary>
        /// Gets or sets Wallet cards
        /// </summary>
        public ObservableCollection<WalletCard> Wallet
        {
            get => m_Wallet;
            set
            {
                m_Wallet = value;
                OnPropertyChanged(nameof(Wallet));
                OnPropertyChanged(nameof(WalletHasCards));
                OnPropertyChanged(nameof(NewPaymentOptionText));
            }
        }
        /// <summary>
        /// Gets or sets total available nornenor balance
        /// </summary>
        public string AvailableNornenorBallance
        {
            // Display text only. It includes reward dollars only when the reward currency is
            // dollars, as computed in UpdateNornenorBalanceData.
            get => m_AvailableNornenorBallance;
            set
            {
                m_AvailableNornenorBallance = value;
                OnPropertyChanged(nameof(AvailableNornenorBallance));
            }
        }
        /// <summary>
        /// Gets or sets minimum amount needed to use reward dollars
        /// </summary>
        public decimal MinimumReward
        {
            // Redemption threshold from the card balance. Reward can be used only when
            // AvailableReward is at least this value; with a threshold of 10 and 8 available,
            // CanUseReward stays false.
            get => m_MinimumReward;
            set
            {
                m_MinimumReward = value;
                OnPropertyChanged(nameof(MinimumReward));
                OnPropertyChanged(nameof(FormattedMinimumReward));
            }
        }

        /// <summary>
        /// Gets or sets gift dollars to use
        /// </summary>
        public ValidatableObject<string> GiftDollarsToUse
        {
            get => m_GiftDollarsToUse;
            set
            {
                // Replacing the object leaves the amount rule that AddValidations attached on the
                // earlier instance.
                m_GiftDollarsToUse = value;
                OnPropertyChanged(nameof(GiftDollarsToUse));
                OnPropertyChanged(nameof(AvailableNornenorBallance));
            }
        }
        /// <summary>
        /// Gets or sets reward dollars to use
        /// </summary>
        public ValidatableObject<string> RewardDollarsToUse
        {
            get => m_RewardDollarsToUse;
            set
            {
                // As with the gift field, the rule from AddValidations stays on the replaced
                // instance.
                m_RewardDollarsToUse = value;
                OnPropertyChanged(nameof(RewardDollarsToUse));
                OnPropertyChanged(nameof(AvailableNornenorBallance));
            }
        }

        public string FormattedNornenorDollars
        {
            // The leading minus sign presents nornenor dollars as a deduction.
            get => "-" + FormatHelper.FormatGiftValueWithSymbol(NornenorDollars);
        }

        /// <summary>
        /// Gets or sets gift and reward dollars to use to paid an order
        /// </summary>
        public decimal NornenorDollars
        {
            get => m_NorneNorDollars;
            set
            {
                m_NorneNorDollars = value;
                OnPropertyChanged(nameof(NornenorDollars));
                OnPropertyChanged(nameof(FormattedNornenorDollars));
            }
        }

        public string FormattedGiftDollars
        {
            get => "-" + FormatHelper.FormatGiftValueWithSymbol(GiftDollarsApplied);
        }

        public string FormattedRewardDollars
        {
            get => "-" + FormatHelper.FormatGiftValueWithSymbol(RewardDollarsApplied);
        }

        /// <summary>
        /// Gets or sets gift dollars used
        /// </summary>
        public decimal GiftDollarsApplied
        {
            // Set only by CalculateRewardAndGiftUsed. UpdateTotalAsync shows the gift subtotal row
            // when this is non-zero.
            get => m_GiftDollarsApplied;
            set
            {
                m_GiftDollarsApplied = value;
                OnPropertyChanged(nameof(GiftDollarsApplied));
                OnPropertyChanged(nameof(FormattedGiftDollars));
            }
        }
        /// <summary>
        /// Gets or sets reward dollars used
        /// </summary>
        public decimal RewardDollarsApplied
        {
            // Set only by CalculateRewardAndGiftUsed, and zero whenever the reward currency is not
            // dollars. UpdateTotalAsync shows the reward subtotal row when this is non-zero.
            get => m_RewardDollarsApplied;
            set
            {
                m_RewardDollarsApplied = value;
                OnPropertyChanged(nameof(RewardDollarsApplied));
                OnPropertyChanged(nameof(FormattedRewardDollars));
            }
        }

        /// <summary>
        /// Gets formatted minimum amount needed to use reward dollars
        /// </summary>
        public string FormattedMinimumReward
        {
            // Fills the placeholder of the OrderPaymentPage.Minimum resource text with the
            // threshold, formatted as a reward value.
            get => string.Format(OrderPaymentPage.Minimum, FormatHelper.FormatRewardValueWithSymbol(MinimumReward));
        }

        /// <summary>
        /// Formatted available reward amount
        /// </summary>
        public string FormattedAvailableReward
        {
            get => FormatHelper.FormatRewardValue(AvailableReward);
        }

        /// <summary>
        /// Formatted available gift dollar amount
        /// </summary>
        public string FormattedAvailableGiftDollars
        {
            get => FormatHelper.FormatGiftValue(AvailableGiftDollars);
        }

        /// <summary>
        /// Flag indicator to show if user can use reward dollar
        /// </summary>
        public bool CanUseReward
        {
            // Set in UpdateNornenorBalanceData. It is true only for an active card when the reward
            // currency is dollars and the threshold is met. The AvailableReward setter raises its
            // notification again but does not recompute it.
            get => m_CanUseReward;
            set
            {
                m_CanUseReward = value;
                OnPropertyChanged(nameof(CanUseReward));
            }
        }
        /// <summary>
        /// Flag indicator to show if user can use gift dollar
        /// </summary>
        public bool CanUseGift
        {
            // True only for an active card with a gift balance above zero. False whenever the
            // balance is missing or the card is not active.
            get => m_CanUseGift;
            set
            {
                m_CanUseGift = value;
                OnPropertyChanged(nameof(CanUseGift));
            }
        }
        /// <summary>
        /// Toggle update button
        /// </summary>
        public bool ShowUpdateButton
        {
            get => m_ShowUpdateButton;
            set
            {
                m_ShowUpdateButton = value;
                OnPropertyChanged(nameof(ShowUpdateButton));
            }
        }
        /// <summary>
        /// Toggle Subtotals
        /// </summary>
        public bool ShowSubTotals
        {
            get => m_ShowSubTotals;
            set
            {
                m_ShowSubTotals = value;
                OnPropertyChanged(nameof(ShowSubTotals));
            }
        }
        /// <summary>
        /// Toggle Subtotals
        /// </summary>
        public bool ShowRewardSubTotal
        {
            get => m_ShowRewardSubTotal;
            set
            {
                m_ShowRewardSubTotal = value;
                OnPropertyChanged(nameof(ShowRewardSubTotal));
            }
        }
        /// <summary>
        /// Toggle Subtotals
        /// </summary>
        public bool ShowGiftSubTotal
        {
            get => m_ShowGiftSubTotal;
            set
            {
                m_ShowGiftSubTotal = value;
                OnPropertyChanged(nameof(ShowGiftSubTotal));
            }
        }
        /// <summary>
        /// Payment total
        /// </summary>
        public decimal Total
        {
            // Amount left for the credit card after reward, gift, discount and delivery fee.
            // ConfirmOrder sends it as the card payment when it is above zero.
            get => m_Total;
            set
            {
                m_Total = value;
                OnPropertyChanged(nameof(Total));
                OnPropertyChanged(nameof(FormattedTotal));
            }
        }

        /// <summary>
        /// Payment total formatted
        /// </summary>
        public string FormattedTotal
        {
            get => FormatHelper.FormatGiftValueWithSymbol(Total);
        }

        /// <summary>
        /// Update button text
        /// </summary>
        public string UpdateButtonText
        {
            get => m_UpdateButtonText;
            set
            {
                m_UpdateButtonText = value;
                OnPropertyChanged(nameof(UpdateButtonText));
            }
        }

        public bool CardPaymentEnabled
        {
            // UpdateTotalAsync sets this to whether Total is above zero, so an order fully covered
            // by balances turns card payment off.
            get => m_CardPaymentEnabled;
            set
            {
                m_CardPaymentEnabled = value;
                OnPropertyChanged(nameof(CardPaymentEnabled));
            }
        }

        public bool EnableUpdateButton
        {
            get => m_EnableUpdateButton;
            set
            {
                m_EnableUpdateButton = value;
                OnPropertyChanged(nameof(EnableUpdateButton));
            }
        }

        public bool NornenorIsActive
        {
            // True only when the card status equals the exact text Active. Any other casing or
            // value counts as inactive.
            get => m_NornenorIsActive;
            set
            {
                m_NornenorIsActive = value;
                OnPropertyChanged(nameof(NornenorIsActive));
            }
        }

        public string RewardLabel
        {
            // Looks up a resource key built from the inherited RewardBalanceType.
            // ResourceManager.GetString returns null when no such key exists.
            get => OrderPaymentPage.ResourceManager.GetString($"Reward_{RewardBalanceType}");
        }

        /// <summary>
        /// Flag indicator to show that the there are saved wallet card already
        /// </summary>
        public bool WalletHasCards
        {
            // Reflects only the usable saved cards. The two option entries are added after this is
            // set and are not counted.
            get => m_WalletHasCards;
            set
            {
                m_WalletHasCards = value;
                OnPropertyChanged(nameof(WalletHasCards));
                OnPropertyChanged(nameof(NewPaymentOptionText));
            }
        }

        /// <summary>
        /// Text for the saved payment options section
        /// </summary>
        public string NewPaymentOptionText
        {
            get => m_NewPaymentOptionText;
            set
            {
                m_NewPaymentOptionText = value;
                OnPropertyChanged(nameof(NewPaymentOptionText));
            }
        }

        /// <summary>
        /// Flag indicator to show the available balance option
        /// </summary>
        public bool ShowAvailableBalance
        {
            get => m_ShowAvailableBalance;
            set
            {
                m_ShowAvailableBalance = value;
                OnPropertyChanged(nameof(ShowAvailableBalance));
            }
        }
        /// <summary>
        /// Flag indicator to show sorry fields for Nornenors communication error
        /// </summary>
        public bool ShowUnavailableBalance
        {
            // Always the opposite of ShowAvailableBalance once UpdateNornenorBalanceData has run.
            // True when the card balance response was not usable.
            get => m_ShowUnavailableBalance;
            set
            {
                m_ShowUnavailableBalance = value;
                OnPropertyChanged(nameof(ShowUnavailableBalance));
            }
        }

        /// <summary>
        /// Sub Total
        /// </summary>
        public decimal SubTotal
        {
            get => m_Total;
            set
            {
                m_Total = value;
                OnPropertyChanged(nameof(SubTotal));
                OnPropertyChanged(nameof(FormattedSubTotal));
            }
        }

        /// <summary>
        /// Sub Total Formatted
        /// </summary>
        public string FormattedSubTotal
        {
            get => FormatHelper.FormatGiftValueWithSymbol(SubTotal);
        }

        /// <summary>
        /// Should Deliver
        /// </summary>
        public bool ShouldDeliver
        {
            get => m_ShouldDeliver;
            set
            {
                m_ShouldDeliver = value;
                OnPropertyChanged(nameof(ShouldDeliver));
                OnPropertyChanged(nameof(ShouldPickup));
            }
        }
        /// <summary>
        /// Should Pickup is switched from shoudl Deliver
        /// </summary>
        public bool ShouldPickup
        {
            // Has no field of its own. The ShouldDeliver setter raises its change notification.
            get => !ShouldDeliver;
        }

        /// <summary>
        /// Get From Cart to inform total payment and minimum requirement for reward usage observaiblity
        /// </summary>
        public decimal DeliveryFee
        {
            // Copied from the cart by UpdateNornenorBalanceData, and on delivery by UpdateTotal
            // and UpdateTotalAsync. UpdateTotalAsync adds it into Total in both the delivery and
            // the pickup branch.
            get => m_DeliveryFee;
            set
            {
                m_DeliveryFee = value;
                OnPropertyChanged(nameof(DeliveryFee));
                OnPropertyChanged(nameof(FormattedDeliveryFee));
            }
        }

        /// <summary>
        /// Delivery Fee Formatted
        /// </summary>
        public string FormattedDeliveryFee
        {
            get => FormatHelper.FormatGiftValueWithSymbol(DeliveryFee);
        }

        public bool ShowDiscount
        {
            // UpdateTotalAsync sets this to whether the cart discount is non-zero.
            get => m_ShowDiscount;
            set
            {
                m_ShowDiscount = value;
                OnPropertyChanged(nameof(ShowDiscount));
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Enables the payment button and attaches the amount rules, then starts LoadDataAsync
        /// without awaiting it. The constructor therefore returns before any data arrives, and the
        /// amounts and flags keep their initial values until the load completes.
        /// </summary>
        public OrderPaymentViewModel()
            : base()
        {
            //Initializa variables and properties
            EnablePaymentButton();
            //Add field validations
            AddValidations();
            //Load initial data
            _ = BeginWorkAsync(LoadDataAsync).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds this model validations
        /// </summary>
        private void AddValidations()
        {
            //Validate reward dollars
            m_RewardDollarsToUse.Validations.Add(new IsValidAmountRule<string>
            {
                ValidationMessage = OrderPaymentPage.Validation_Valid_Amount,
                ValidationType = ValidationType.Basic, //Always check for data validation
            });
            //Validate gift dollars
            m_GiftDollarsToUse.Validations.Add(new IsValidAmountRule<string>
            {
                ValidationMessage = OrderPaymentPage.Validation_Valid_Amount,
                ValidationType = ValidationType.Basic, //Always check for data validation
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Loads all the initial data
        /// </summary>
        /// <returns>Task for completion</returns>
        private async Task<bool> LoadDataAsync()
        {
            // One Request instance serves both the wallet call and the balance call below.
            Request request = new Request();
            try
            {
                // When VerifyValidAppState returns null, nothing is loaded and the method still
                // returns true.
                ApplicationState appState = VerifyValidAppState();
                if (appState != null)
                {
                    //Get delivery flag
                    ShouldDeliver = ApplicationModel.Instance.IsDelivery;
                    //Get Saved cards and check nornenor balance
                    Task<ApiResponse<WalletResponseData>> walletTask = GetWalletDataWithResponseAsync(appState, request);
                    // Both requests start before either is awaited, so they run at the same time.
                    // Each helper catches exceptions from its request into the returned
                    // ApiResponse instead of throwing.
                    Task<ApiResponse<CardBalance>> cardBalanceTask = GetCardBalanceWithResponseAsync(appState, request);
                    //Willl for completion of all task
                    await Task.WhenAll(walletTask, cardBalanceTask);
                    // Reading Result does not block here because WhenAll has already completed
                    // both tasks. The results are used only when VerifyServiceResponses returns
                    // true.
                    bool okToContinue = await VerifyServiceResponses(walletTask?.Result, cardBalanceTask?.Result);
                    if (okToContinue)
                    {
                        //Check for error message
                        ProcessReponseErrorMessage(PageType.OrderPayment, walletTask.Result, cardBalanceTask.Result);
                        //Add payment item
                        if (walletTask.Result.IsValid)
                        {
                            CreateWalletAndPaymentItems(walletTask.Result.Data);
                        }
                        else
                        {
                            // A failed wallet call still builds the list, which then holds only
                            // the save-new and one-off option entries.
                            CreateWalletAndPaymentItems(null);
                        }
                        //Update Nornenor balance data
                        if (cardBalanceTask.Result.IsValid)
                        {
                            // This runs after CreateWalletAndPaymentItems returns, but that method
                            // only queues its work on the main thread, so the wallet list may not
                            // be rebuilt yet. The balance and total updates do not read it.
                            UpdateNornenorBalanceData(cardBalanceTask.Result.Data);
                        }
                        else
                        {
                            // A null balance turns off both reward and gift use and switches to
                            // the unavailable-balance display.
                            UpdateNornenorBalanceData(null);
                        }
                        // update total
                        UpdateTotalAsync();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation shows the timeout message and leaves the page only when the view
                // model is not disposed and no cancellation was requested through
                // CancellationSource. A requested cancel exits without a message.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                    //Go back
                    await BackPreviousPageAsync();
                }
            }
            catch (ConnectivityException)
            {
                // Connection failures and the other exceptions below show a message and then
                // navigate back, so the page is not left without its data.
                NotBusy();
                await PopupMessage.ConnectionError();
                //Go back
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                NotBusy();
                // Network exceptions get the connection message and are not reported to
                // AppCenterHelper. Any other exception is tracked and shown as a generic error
                // with int.MinValue codes.
                if (NetworkHelper.IsNetworkException(ex))
                {
                    await PopupMessage.ConnectionError();
                }
                else
                {
                    AppCenterHelper.TrackException(ex, PageType.OrderPayment);
                    await PopupMessage.Error(int.MinValue, int.MinValue, PageType.OrderPayment, null, null);
                }
                //Go back
                await BackPreviousPageAsync();
            }
            // Returns true on every path, including failures, so the return value does not signal
            // success.
            return true;
        }

        /// <summary>
        /// Gets Nornenor Balance for user
        /// </summary>
        /// <param name="appState">Application State</param>
        /// <param name="request">Request class</param>
        /// <returns>Api response of the request</returns>
        private async Task<ApiResponse<CardBalance>> GetCardBalanceWithResponseAsync(ApplicationState appState, Request request)
        {
            //Set up return object
            ApiResponse<CardBalance> retVal = new ApiResponse<CardBalance>();
            try
            {
                // When CancellationSource is null, a null token is passed to the request.
                retVal.DataResponse = await request.GetCardBalanceAsync(appState.Token, CancellationSource?.Token);
                // Only ErrorCode 0 marks the response valid. Any other code is logged as an API
                // error and leaves IsValid false, and LoadDataAsync then treats the balance as
                // unavailable.
                if (retVal.DataResponse.ErrorCode == 0)
                {
                    //Report analytics
                    AnalyticsServiceHelper.TrackApiCall(PageType.OrderPayment, ApiEndpoint.GetCardBalance, retVal.DataResponse.Data != null, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                    retVal.IsValid = true;
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.OrderPayment, ApiEndpoint.GetCardBalance, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is stored but not reported. Other exceptions are reported only when
                // they are not network-related.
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
            // Failures come back as a response with IsValid false and Exception set, not as a
            // thrown exception.
            return retVal;
        }

        /// <summary>
        /// Update nornenor balance data areas
        /// </summary>
        /// <param name="cardBalance">Nornenor ballance data</param>
        private void UpdateNornenorBalanceData(CardBalance cardBalance)
        {
            // Reward and gift balances count only when the matching Modules flag is on; a null
            // Modules or a null balance section gives zero. The cart figures are copied into the
            // inherited totals before the prefill below, which depends on them.
            if (cardBalance != null)
            {
                //Update dollar amount
                AvailableReward = (Modules?.Reward ?? false) ? cardBalance.Balances?.Reward?.BalanceAvailable ?? 0 : 0; ;
                //Update minimum amount required for a reward order
                MinimumReward = cardBalance.Balances?.Reward?.RedemptionThreshold ?? 0;
                //Update available gift dollars
                AvailableGiftDollars = (Modules?.Gift ?? false) ? cardBalance.Balances?.Gift?.Balance ?? 0 : 0;
                //Update Available Ballance
                if (RewardCurrencyIsDollars)
                {
                    // Example: reward 3 and gift 7 show 10 when the reward currency is dollars,
                    // and 7 otherwise.
                    AvailableNornenorBallance = FormatHelper.FormatGiftValue(AvailableReward + AvailableGiftDollars);
                }
                else
                {
                    AvailableNornenorBallance = FormatHelper.FormatGiftValue(AvailableGiftDollars);
                }
                //Update order totals
                CartTotal = ApplicationModel.Instance.Cart?.OrderTotal ?? 0;
                // Here both the discount and the delivery fee are subtracted: OrderTotal 30,
                // Discount 5 and fee 4 give CartSubTotal 21. Missing cart values count as zero.
                CartSubTotal = (ApplicationModel.Instance.Cart?.OrderTotal ?? 0) - (ApplicationModel.Instance.Cart?.Discount ?? 0) - (ApplicationModel.Instance.Cart?.DeliveryFee ?? 0);
                CartDiscount = ApplicationModel.Instance.Cart?.Discount ?? 0;
                DeliveryFee = ApplicationModel.Instance.Cart?.DeliveryFee ?? 0;
                //Update nornenor status
                NornenorIsActive = !string.IsNullOrEmpty(cardBalance.CardStatus) && cardBalance.CardStatus == "Active";
                if (NornenorIsActive)
                {
                    //Update dollar use availablity
                    CanUseReward = (RewardCurrencyIsDollars && MinimumReward <= AvailableReward);
                    // Reward use needs the dollar currency and a balance at or above the
                    // threshold. When allowed, the field is prefilled with the smaller of the
                    // balance and the cap: CartSubTotal on delivery, CartTotal on pickup. Example
                    // on pickup: 12 available and CartTotal 9 prefill 9, while 6 available
                    // prefills 6.
                    if (CanUseReward)
                    {
                        // The delivery cap is the CartSubTotal computed above, which has the fee
                        // and discount taken out.
                        if (ShouldDeliver)
                        {
                            //Autocalculate for reward
                            if (AvailableReward <= CartSubTotal)
                            {
                                if (RewardCurrencyIsDollars)
                                {
                                    RewardDollarsToUse.Value = AvailableReward.ToString(Format.OrderValue_FormatString);
                                }
                                else
                                {
                                    RewardDollarsToUse.Value = AvailableReward.ToString(Format.FormatString_Reward_Points);
                                }
                            }
                            else
                            {
                                if (RewardCurrencyIsDollars)
                                {
                                    RewardDollarsToUse.Value = CartSubTotal.ToString(Format.OrderValue_FormatString);
                                }
                                else
                                {
                                    RewardDollarsToUse.Value = CartSubTotal.ToString(Format.FormatString_Reward_Points);
                                }
                            }
                        }
                        else
                        {
                            //Autocalculate for reward
                            if (AvailableReward <= CartTotal)
                            {
                                if (RewardCurrencyIsDollars)
                                {
                                    RewardDollarsToUse.Value = AvailableReward.ToString(Format.OrderValue_FormatString);
                                }
                                else
                                {
                                    RewardDollarsToUse.Value = AvailableReward.ToString(Format.FormatString_Reward_Points);
                                }
                            }
                            else
                            {
                                if (RewardCurrencyIsDollars)
                                {
                                    RewardDollarsToUse.Value = CartTotal.ToString(Format.OrderValue_FormatString);
                                }
                                else
                                {
                                    RewardDollarsToUse.Value = CartTotal.ToString(Format.FormatString_Reward_Points);
                                }
                            }
                        }
                    }
                    // Gift covers what the reward leaves of CartTotal, and a null reward text
                    // counts as 0. Example: CartTotal 20 and reward text 15 leave 5, so a gift
                    // balance of 10 prefills 5 and a balance of 3 prefills 3. When the reward
                    // already covers the whole total, the gift field is left unchanged.
                    decimal calculateForGift;
                    //Calculate for gift
                    calculateForGift = CartTotal - decimal.Parse(RewardDollarsToUse?.Value ?? "0");
                    //Update gift availablity
                    CanUseGift = AvailableGiftDollars > 0;
                    if (CanUseGift)
                    {   //Autocalculate for gift
                        if (calculateForGift > 0)
                        {
                            if (AvailableGiftDollars <= calculateForGift)
                            {
                                GiftDollarsToUse.Value = AvailableGiftDollars.ToString(Format.OrderValue_FormatString);
                            }
                            else
                            {
                                //Update Gift
                                GiftDollarsToUse.Value = calculateForGift.ToString(Format.OrderValue_FormatString);
                            }
                        }
                    }
                }
                else
                {
                    // An inactive card blocks both reward and gift, but the available-balance area
                    // below is still shown.
                    CanUseGift = CanUseReward = false;
                }
                //Update available Balance display area
                ShowAvailableBalance = true;
                ShowUnavailableBalance = false;
            }
            else
            {
                // With no balance data nothing can be applied, and the unavailable-balance area
                // replaces the balance area.
                CanUseGift = CanUseReward = false;
                //Update sorry display area
                ShowAvailableBalance = false;
                ShowUnavailableBalance = true;
            }
        }

        /// <summary>
        /// Gets payment wallet data
        /// </summary>
        /// <param name="appState">Application State</param>
        /// <param name="request">Request class</param>
        /// <returns>Api response of the request</returns>
        private async Task<ApiResponse<WalletResponseData>> GetWalletDataWithResponseAsync(ApplicationState appState, Request request)
        {
            //Set up return object
            ApiResponse<WalletResponseData> retVal = new ApiResponse<WalletResponseData>();
            try
            {
                // Follows the same pattern as GetCardBalanceWithResponseAsync: only ErrorCode 0
                // sets IsValid, and exceptions are stored in the response instead of being
                // rethrown.
                retVal.DataResponse = await request.GetSavedWalletCards(appState.Token, CancellationSource.Token);
                // The success flag sent to analytics is whether at least one card came back, so an
                // empty wallet still counts as a valid response.
                if (retVal.DataResponse.ErrorCode == 0)
                {
                    //Report analytics
                    AnalyticsServiceHelper.TrackApiCall(PageType.OrderPayment, ApiEndpoint.GetWalletCards, retVal.DataResponse.Data?.Items?.Count > 0, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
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
                // A ConnectivityException is stored without being reported, like a cancellation.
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

        /// <summary>
        /// Creates wallet and payment items
        /// </summary>
        /// <param name="walletData">Wallet data</param>
        private void CreateWalletAndPaymentItems(WalletResponseData walletData)
        {
            // The rebuild is queued on the main thread and runs after this method has returned.
            Device.BeginInvokeOnMainThread(() =>
            {
                //Clear wallet cards
                Wallet.Clear();
                //Add wallet items
                if (walletData?.Items?.Count > 0)
                {
                    foreach (WalletCard walletCard in walletData.Items)
                    {
                        // Saved cards missing a payment id, card type or card number are skipped.
                        // They never count toward WalletHasCards and can never be selected.
                        if (string.IsNullOrEmpty(walletCard.PaymentId)
                           || string.IsNullOrEmpty(walletCard.CardType)
                           || string.IsNullOrEmpty(walletCard.CardNumber))
                        {
                            continue;
                        }
                        Wallet.Add(walletCard);
                    }
                }
                //Determine if wallet has cards
                if (Wallet.Count > 0)
                {
                    // The count here covers real cards only, because the option entries are added
                    // after this check.
                    WalletHasCards = true;
                    NewPaymentOptionText = OrderPaymentPage.OrChooseNewPayment;
                }
                else
                {
                    WalletHasCards = false;
                    NewPaymentOptionText = OrderPaymentPage.ChooseNewPayment;
                }
                //Add 2 meta wallet cards for
                //New Card payment option
                WalletCard metaWalletCard = new WalletCard
                {
                    IsNewCardOption = true,
                    IsDefault = Wallet?.Count < 1,
                    PaymentId = string.Empty,
                    IsSaveNewPaymentOption = true,
                    SaveNewOptionText = OrderPaymentPage.SaveNewPaymentMethod
                };
                // IsDefault is evaluated before this Add, so the save-new entry starts selected
                // only when no real card passed the filter.
                Wallet.Add(metaWalletCard);

                //New Card payment option
                metaWalletCard = new WalletCard
                {
                    IsNewCardOption = true,
                    IsDefault = Wallet?.Count < 1,
                    PaymentId = "OnceOff",
                    IsOneOffOption = true,
                    OneOffOptionText = OrderPaymentPage.MakeOneOffPayment
                };
                // By the time this IsDefault is evaluated, the save-new entry is already in the
                // list, so the count is at least 1 and the one-off entry starts unselected.
                // SelectWalletCard matches its PaymentId, OnceOff, to select it.
                Wallet.Add(metaWalletCard);
            });
        }

        /// <summary>
        /// Select Wallet Card
        /// </summary>
        /// <param name="obj">Payment id</param>
        private void SelectWalletCard(object obj)
        {
            // Marks as default every entry whose PaymentId equals the command parameter's text and
            // clears the rest. Because IsDefault is cleared first, the condition below reduces to
            // a PaymentId match. Example: a null parameter gives an empty id, which selects the
            // save-new entry; OnceOff selects the one-off entry; an id not in the list leaves
            // nothing selected.
            Device.BeginInvokeOnMainThread(() =>
            {
                string paymentId = string.Empty;
                if (obj != null)
                {
                    paymentId = obj.ToString();
                }
                for (int i = 0; i < Wallet.Count; i++)
                {
                    Wallet[i].IsDefault = false;
                    if (Wallet[i].PaymentId == paymentId &&
                        !Wallet[i].IsDefault ||
                        Wallet[i].PaymentId != paymentId &&
                        Wallet[i].IsDefault)
                    {
                        Wallet[i].IsDefault = Wallet[i].PaymentId == paymentId;
                    }
                }
            });
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Validates reward dollars to use
        /// </summary>
        /// <param name="validationType">Validation type to run</param>
        /// <returns>True if validation passes. False otherwise.</returns>
        protected bool ValidateRewardDollarsToUse(ValidationType validationType)
        {
            // An empty field becomes a zero amount before the rule runs, using the reward points
            // format when the reward currency is not dollars. Later parsing therefore sees zero
            // rather than empty text.
            if (string.IsNullOrEmpty(RewardDollarsToUse.Value))
            {
                RewardDollarsToUse.Value = RewardCurrencyIsDollars ? 0m.ToString(Format.OrderValue_FormatString) : 0m.ToString(Format.FormatString_Reward_Points);
            }
            return RewardDollarsToUse.Validate(validationType);
        }

        /// <summary>
        /// Validates gift dollars to use
        /// </summary>
        /// <param name="validationType">Validation type to run</param>
        /// <returns>True if validation passes. False otherwise.</returns>
        protected bool ValidateGiftDollarsToUse(ValidationType validationType)
        {
            // Empty gift text becomes a zero amount in money format before the rule runs.
            if (string.IsNullOrEmpty(GiftDollarsToUse.Value))
            {
                GiftDollarsToUse.Value = 0m.ToString(Format.OrderValue_FormatString);
            }
            return GiftDollarsToUse.Validate(validationType);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Vaidate reward, gift and payment type
        /// </summary>
        /// <returns>True if valid, false otherwise</returns>
        private bool Validate()
        {
            //Handle validations
            List<bool> validationList = new List<bool>();
            // Both validations run before the results are combined, so a failing reward field does
            // not stop the gift field from being checked. The method returns true only when
            // neither failed.
            validationList.Add(ValidateRewardDollarsToUse(ValidationType.Basic));
            validationList.Add(ValidateGiftDollarsToUse(ValidationType.Basic));
            return !validationList.Any(x => !x);
        }

        /// <summary>
        /// Runs the reward rule alone, including the empty-to-zero fill, and discards the result.
        /// No totals are recalculated.
        /// </summary>
        public void ValidateReward()
        {
            ValidateRewardDollarsToUse(ValidationType.Basic);
        }
        /// <summary>
        /// Runs the gift rule alone in the same way, with no recalculation.
        /// </summary>
        public void ValidateGift()
        {
            ValidateGiftDollarsToUse(ValidationType.Basic);
        }

        /// <summary>
        /// Show a prompt to ask if a customer wants to confirm the redemption for reward
        /// </summary>
        /// <param name="rewardDollarsToUse">Redemption value</param>
        private void ConfirmRewardDollarsRedemptionOnDelivery(decimal rewardDollarsToUse)
        {
            // Shows the confirmation on the main thread and returns before the user answers. Only
            // OK applies the amount, capped at CartSubTotal as it is when the answer arrives. Any
            // other result leaves the entered text and the previous totals as they were.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await RewardDollarsRedemptionOnDeliveryAsync();
                if (result == PopupDialogResult.OK)
                {
                    //Adjust Available reward and gift dollars correctly
                    CalculateRewardAndGiftUsed(rewardDollarsToUse, CartSubTotal);
                    //Update the total using the available nornenor ballance
                    UpdateTotalAsync();
                }
            });
        }
        #endregion

        #region Commands
        /// <summary>
        /// Updates the payment total based on available nornenor ballance
        /// </summary>
        /// <param name="obj">Command passed object, null</param>
        private void UpdateTotal(object obj)
        {
            // When either field fails validation, nothing is recalculated and the totals keep
            // their previous values.
            if (Validate())
            {
                // This is the requested reward before any clamping against the balance.
                decimal rewardDollarsToUse = decimal.Parse(RewardDollarsToUse.Value ?? "0");
                if (ShouldDeliver)
                {
                    // CartTotal is reset to OrderTotal before calculating, because
                    // UpdateTotalAsync leaves it at OrderTotal plus Discount and
                    // CalculateRewardAndGiftUsed caps the gift with CartTotal.
                    CartTotal = ApplicationModel.Instance.Cart.OrderTotal;
                    // On delivery the discount is added back and the fee removed to get the reward
                    // cap. Example: OrderTotal 40, Discount 0 and fee 6 give 34, so a requested
                    // reward of 36 asks for confirmation first, while 30 is applied at once.
                    CartSubTotal = (ApplicationModel.Instance.Cart.OrderTotal + ApplicationModel.Instance.Cart.Discount) - ApplicationModel.Instance.Cart.DeliveryFee;
                    DeliveryFee = ApplicationModel.Instance.Cart.DeliveryFee;
                    if (rewardDollarsToUse > CartSubTotal)
                    {
                        ConfirmRewardDollarsRedemptionOnDelivery(rewardDollarsToUse);
                    }
                    else
                    {
                        //Adjust Available reward and gift dollars correctly
                        CalculateRewardAndGiftUsed(rewardDollarsToUse, CartSubTotal);
                        //Update the total using the available nornenor ballance
                        UpdateTotalAsync();
                    }
                }
                else
                {
                    ShowSubTotals = true;
                    // For pickup, CartTotal is the amount owed, and this is the limit passed
                    // for the reward cap.
                    CartTotal = ApplicationModel.Instance.Cart.OrderTotal;
                    //Adjust Available reward and gift dollars correctly
                    CalculateRewardAndGiftUsed(rewardDollarsToUse, CartTotal);
                    //Update the total using the available nornenor ballance
                    UpdateTotalAsync();
                }
            }
        }

        /// <summary>
        /// Adjust Available reward and gift dollars correctly
        /// </summary>
        /// <param name="rewardDollarsToUse">Avaiable reward dollars to use objec</param>
        private void CalculateRewardAndGiftUsed(decimal rewardDollarsToUse, decimal totalBalance)
        {
            // The requested reward is first cut to the balance and the field text rewritten to
            // match. Example: 15 requested with 12 available becomes 12. With a cap of 10, the
            // applied amount then becomes 10 and the field is rewritten again to 10.
            if (rewardDollarsToUse > AvailableReward)
            {
                rewardDollarsToUse = AvailableReward;
                if (RewardCurrencyIsDollars)
                {
                    RewardDollarsToUse.Value = AvailableReward.ToString(Format.OrderValue_FormatString);
                }
                else
                {
                    RewardDollarsToUse.Value = AvailableReward.ToString(Format.FormatString_Reward_Points);
                }
            }
            //Calculate for gift
            decimal giftDollarsToUse = decimal.Parse(GiftDollarsToUse.Value ?? "0");
            // The gift text is cut to the gift balance in the same way, and the field is rewritten
            // when it was too high.
            if (giftDollarsToUse > AvailableGiftDollars)
            {
                giftDollarsToUse = AvailableGiftDollars;
                GiftDollarsToUse.Value = AvailableGiftDollars.ToString(Format.OrderValue_FormatString);
            }
            if (RewardCurrencyIsDollars)
            {
                RewardDollarsApplied = Math.Min(rewardDollarsToUse, totalBalance);
                RewardDollarsToUse.Value = RewardDollarsApplied.ToString(Format.OrderValue_FormatString);
            }
            else
            {
                // With a non-dollar reward currency no reward is applied and this branch leaves
                // the reward text alone, so only the gift counts toward NornenorDollars.
                RewardDollarsApplied = 0;
            }
            // Gift is capped by what the reward leaves of CartTotal, not by the totalBalance
            // argument. For example, CartTotal 20.00 with reward 15.00 applied and 10.00 gift
            // requested gives gift 5.00 and NornenorDollars 20.00.
            GiftDollarsApplied = Math.Min(giftDollarsToUse, CartTotal - RewardDollarsApplied);
            GiftDollarsToUse.Value = GiftDollarsApplied.ToString(Format.OrderValue_FormatString);
            NornenorDollars = RewardDollarsApplied + GiftDollarsApplied;

        }

        /// <summary>
        /// Update format total string
        /// </summary>
        private void UpdateTotalAsync()
        {
            // Reads every figure from the cart again, so it reflects the cart as it is when
            // called. Cart is dereferenced without a null check, so a null Cart throws here.
            if (ShouldDeliver)
            {
                CartSubTotal = (ApplicationModel.Instance.Cart.OrderTotal + ApplicationModel.Instance.Cart.Discount) - ApplicationModel.Instance.Cart.DeliveryFee;
                DeliveryFee = ApplicationModel.Instance.Cart.DeliveryFee;
                CartDiscount = ApplicationModel.Instance.Cart.Discount;
                // CartTotal on delivery becomes OrderTotal plus Discount. UpdateTotal resets it to
                // OrderTotal before the next calculation.
                CartTotal = ApplicationModel.Instance.Cart.OrderTotal + ApplicationModel.Instance.Cart.Discount;
                // On delivery, the item subtotal is rebuilt and the fee added back. For example,
                // OrderTotal 30, Discount 5 and fee 4 give subtotal 31, and Total = 31 - 5 + 4 -
                // NornenorDollars.
                Total = CartSubTotal - CartDiscount + DeliveryFee - NornenorDollars;
                ShowDiscount = CartDiscount != 0;
                if ((NornenorDollars != 0 || ShowDiscount) || DeliveryFee > 0)
                    ShowSubTotals = true;
            }
            else
            {
                // Pickup rebuilds CartTotal the same way but keeps CartSubTotal and DeliveryFee
                // from earlier calls.
                CartDiscount = ApplicationModel.Instance.Cart.Discount;
                CartTotal = ApplicationModel.Instance.Cart.OrderTotal + ApplicationModel.Instance.Cart.Discount;
                // On pickup the discount cancels out, so Total is OrderTotal plus DeliveryFee
                // minus NornenorDollars. Example: OrderTotal 25, Discount 5, fee 0 and 10 applied
                // give CartTotal 30 and Total 15. DeliveryFee is the value last assigned, copied
                // from the cart during load.
                Total = CartTotal - CartDiscount + DeliveryFee - NornenorDollars;
                ShowDiscount = CartDiscount != 0;
                ShowSubTotals = (NornenorDollars != 0 || ShowDiscount);
            }
            // A Total of zero or below turns card payment off. ConfirmOrder likewise sends a card
            // payment only when Total is above zero.
            CardPaymentEnabled = Total > 0;
            // Each subtotal row appears only for a source that actually contributed a non-zero
            // amount.
            ShowGiftSubTotal = GiftDollarsApplied != 0;
            ShowRewardSubTotal = RewardDollarsApplied != 0;
        }

        /// <summary>
        /// Proceeds to payment from wallet or new card
        /// </summary>
        /// <param name="obj">No parameter passed, null</param>
        private void ProceedToPayment(object obj)
        {
            // Taps are ignored while the button is disabled, so repeated taps cannot start a
            // second submission.
            if (PaymentButtonIsEnabled)
            {
                // Disable the buttom 
                DisablePaymentButton();

                // The button is disabled before validation runs. A failed validation re-enables it
                // at once; a passing one leaves re-enabling to ConfirmOrder's failure paths or to
                // the completion message.
                if (Validate())
                {
                    //run create order with selected payment
                    _ = BeginWorkAsync(ConfirmOrder).ConfigureAwait(false);
                }
                else
                {   //Unlock here because you have an error
                    EnablePaymentButton();
                }
            }
        }
        //Enable pay buttton on page appearing
        private void EnablePaymentButton()
        {
            // Called at construction and on each failure path of the submit flow. Setting the flag
            // is what lets ProceedToPayment act again.
            PaymentButtonIsEnabled = true;
        }

        private void DisablePaymentButton()
        {
            PaymentButtonIsEnabled = false;
            // Registers a handler for the PAYMENT_PROCESS_COMPLETE message from
            // MessagingHelper.MsgObj. When the message arrives, the handler re-enables the button
            // and unsubscribes itself. This is what re-enables the button after a successful
            // handoff to the gateway, since ConfirmOrder leaves it disabled on that path.
            MessagingCenter.Subscribe<MessageCenterData>(MessagingHelper.MsgObj, "PAYMENT_PROCESS_COMPLETE", (sender) =>
            {
                //reenable
                EnablePaymentButton();
                //Unsubscribe;
                MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "PAYMENT_PROCESS_COMPLETE");
            }, null);
        }
        #endregion

        #region Proceed to payment
        /// <summary>
        /// Creates Order
        /// </summary>
        /// <returns>True based on completion</returns>
        private async Task<bool> ConfirmOrder()
        {
            // This Request is used only for the confirm call; CreateOrderAsync creates its own.
            Request request = new Request();
            try
            {
                ApplicationState appState = VerifyValidAppState();
                if (appState != null)
                {
                    // The order is created first because the confirm call sends the OrderRSN that
                    // CreateOrderAsync stores on the cart. A false result only unlocks the button.
                    if (await CreateOrderAsync(appState))
                    {
                        ConfirmOrderRequestData orderRequestData = new ConfirmOrderRequestData
                        {
                            Payments = new List<ConfirmOrderPayment>()
                        };
                        #region Build Data
                        // Each non-zero source becomes its own payment entry, in the order reward,
                        // gift, card. Example: reward 10, gift 5 and Total 8 send three entries,
                        // while an order fully covered by balances sends no card entry.
                        if (RewardDollarsApplied > 0)
                        {
                            orderRequestData.Payments.Add(new ConfirmOrderPayment
                            {
                                Type = ConfirmOrderPaymentType.NornenorCredits,
                                Value = RewardDollarsApplied
                            });
                        }

                        if (GiftDollarsApplied > 0)
                        {
                            orderRequestData.Payments.Add(new ConfirmOrderPayment
                            {
                                Type = ConfirmOrderPaymentType.NornenorGift,
                                Value = GiftDollarsApplied
                            });
                        }

                        var creditCardAmount = this.Total;
                        if (creditCardAmount > 0)
                        {
                            // The card entry follows the first wallet entry marked default. The
                            // save-new entry sets SavePaymentMethod and sends its empty id, and a
                            // saved card sends its own PaymentId. The one-off entry, or no
                            // selection at all, sends an empty id, because the comparison with
                            // false is not true for them.
                            orderRequestData.Payments.Add(
                                    new ConfirmOrderPayment
                                    {
                                        Type = ConfirmOrderPaymentType.CreditCard,
                                        Value = creditCardAmount,
                                        SavePaymentMethod = Wallet?.FirstOrDefault(x => x.IsDefault)?.IsSaveNewPaymentOption == true,
                                        PaymentId = Wallet?.FirstOrDefault(x => x.IsDefault)?.IsOneOffOption == false ? Wallet?.FirstOrDefault(x => x.IsDefault)?.PaymentId : String.Empty
                                    }
                                );
                        }
                        #endregion
                        //Create Order
                        Cart cart = ApplicationModel.Instance.Cart;
                        // A ConfirmOrder failure is handled by the catches below, which
                        // re-enable the payment button.
                        Services.DataResponse<OrderConfirmResponseData> result = await request.ConfirmOrder(appState.Token, cart.OrderRSN, orderRequestData, CancellationSource?.Token);
                        // Only error code 0 with response data leads to the gateway, and the
                        // button stays disabled on that path until the completion message arrives.
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.OrderPayment, ApiEndpoint.ConfirmOrder, result.Data != null, result.ErrorCode, result.StatusCode);
                            if (result.Data != null)
                            {
                                //Handle Payment Gateway
                                HandoffToPaymentGateway(result.Data.URL);
                            }
                            else
                            {
                                // Error code 0 without data is shown as an error, and the button
                                // is unlocked.
                                await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.OrderPayment);
                                EnablePaymentButton();
                            }
                        }
                        else
                        {
                            // A non-zero confirm error is logged as an API error and shown with
                            // the server's error detail before the button is unlocked.
                            AnalyticsServiceHelper.TrackApiError(PageType.OrderPayment, ApiEndpoint.ConfirmOrder, result.ErrorCode, result.StatusCode);
                            await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.OrderPayment, result.ErrorDetail);
                            EnablePaymentButton();
                        }
                    }
                    else
                    {   //Unlock here because you have an error
                        // CreateOrderAsync has already shown any message for its failure; only the
                        // button is unlocked here.
                        EnablePaymentButton();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Each catch re-enables the button before showing anything.
                EnablePaymentButton();
                // A cancel requested through CancellationSource, or one after disposal, re-enables
                // the button without a message.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                EnablePaymentButton();
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                EnablePaymentButton();
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.OrderPayment);
                    // Non-network exceptions are reported and shown with PageType.Nornenor rather
                    // than OrderPayment.
                    await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Nornenor, null, null);
                }
                else
                {
                    await PopupMessage.ConnectionError();
                }
            }
            // Returns true on every path. Outcomes show through popups, navigation and the button
            // state.
            return true;
        }

        private async Task<bool> CreateOrderAsync(ApplicationState appState)
        {
            // Returns true only when the order was created with HTTP 200, error code 0 and
            // response data. Every other outcome returns false, including a null app state, a null
            // cart or an empty cart, and only some of them show a message.
            bool retVal = false;
            try
            {
                if (appState != null)
                {
                    Cart cart = ApplicationModel.Instance.Cart;
                    if (cart != null)
                    {
                        // Check for cart items
                        if (cart.CartItems.Count > 0)
                        {
                            // Restaurant
                            Restaurant restaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();
                            LocationMenuCache menu = await LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();

                            #region Build Data

                            // Order request
                            OrderRequest orderRequest = new OrderRequest();
                            orderRequest.LocationId = restaurant.Id;
                            orderRequest.OrderNote = cart.SpecialInstruction;
                            orderRequest.Customer = cart.CustomerDetails;
                            orderRequest.FulfilmentMethod = cart.FulfilmentMethod;
                            orderRequest.Items = new List<OrderItem>();

                            // A voucher is sent only when the cart holds a discount item.
                            if (cart.DiscountItem != null)
                            {
                                orderRequest.Vouchers = new List<string>
                                {
                                    cart.DiscountItem.VoucherCode
                                };
                            }

                            foreach (CartItem cartItem in cart.CartItems)
                            {
                                // Quantity is nullable. A null, zero or negative quantity is sent
                                // as 1, because a lifted comparison with null is false.
                                OrderItem item = new OrderItem
                                {
                                    Id = cartItem.BuildId,
                                    Quantity = cartItem.Quantity > 0 ? cartItem.Quantity.Value : 1,
                                    Options = cartItem.Options,
                                    Combo = cartItem.Combo
                                };
                                orderRequest.Items.Add(item);
                            }

                            // restaurantTime comes from LocalTimeToRestaurantTime with the
                            // restaurant's TimeZone and the current local time. It is used only
                            // when the cart has no pickup date.
                            DateTime restaurantTime = LocalTimeToRestaurantTime(restaurant.TimeZone, DateTime.Now);
                            //Sollution to work with instant orders 
                            cart.PickupDate = new PickupDateModel
                            {
                                Date = cart.PickupDate == null ? restaurantTime : cart.PickupDate.Date
                            };
                            // The cart's PickupDate object is always replaced above, so it is not
                            // null at this point. PickupTime is sent only when a time was chosen,
                            // so instant orders go without one. The value combines the date's day
                            // with the time's hours, minutes and seconds, using
                            // DateTimeKind.Unspecified.
                            if (cart.PickupDate?.Date != null && cart.PickupTime?.Time != null)
                            {
                                orderRequest.PickupTime = new DateTime(cart.PickupDate.Date.Value.Year, cart.PickupDate.Date.Value.Month, cart.PickupDate.Date.Value.Day, cart.PickupTime.Time.Value.Hours, cart.PickupTime.Time.Value.Minutes, cart.PickupTime.Time.Value.Seconds, DateTimeKind.Unspecified);
                            }

                            // Source is always OrderSource.web, and the platform comes from the
                            // inherited GetOrderPlatform.
                            OrderRequestData orderRequestData = new OrderRequestData
                            {
                                MenuId = menu.Menu.Id,
                                Source = OrderSource.web,
                                Platform = GetOrderPlatform(),
                                ProfileId = appState.ProfileID,
                                Order = orderRequest
                            };

                            #endregion

                            // Request
                            Request request = new Request();
                            Services.DataResponse<OrderResponseData> orderResponse = await request.CreateOrder(appState.Token, orderRequestData, CancellationSource?.Token);

                            // When VerifyServiceResponse returns false, nothing more happens here
                            // and the method returns false.
                            if (await VerifyServiceResponse(orderResponse))
                            {
                                if (orderResponse.StatusCode == HttpStatusCode.OK && orderResponse.ErrorCode == 0)
                                {
                                    AnalyticsServiceHelper.TrackApiCall(PageType.OrderPayment, ApiEndpoint.CreateOrder, orderResponse.Data != null, orderResponse.ErrorCode, orderResponse.StatusCode);

                                    // On success the cart's order id, OrderRSN and totals are
                                    // replaced with the server's values, and ConfirmOrder then
                                    // reads the new OrderRSN.
                                    if (cart != null && orderResponse.Data != null)
                                    {
                                        cart.OrderId = orderResponse.Data.OrderId;
                                        cart.OrderRSN = orderResponse.Data.OrderRSN;
                                        cart.SubTotal = orderResponse.Data.Totals.SubTotal;
                                        cart.TotalTax = orderResponse.Data.Totals.TotalTax;
                                        cart.OrderTotal = orderResponse.Data.Totals.Total;

                                        retVal = true;
                                    }
                                }
                                else
                                {
                                    // Error codes 24087 and 24088 are routed to
                                    // ShowSameDayOrderLimitValidationError without an analytics
                                    // call.
                                    if (orderResponse.ErrorCode == 24087 || orderResponse.ErrorCode == 24088)
                                    {
                                        ShowSameDayOrderLimitValidationError(orderResponse.ErrorCode);
                                    }
                                    else if (orderResponse.ErrorCode == -1)
                                    {
                                        // Error code -1 splits on whether the stored exception is
                                        // a network one. Network failures show the
                                        // create-or-validate connection message and navigate back;
                                        // others are tracked and shown with the response's detail
                                        // and description.
                                        if (NetworkHelper.IsNetworkException(orderResponse?.Exception))
                                        {
                                            await PopupMessage.ConnectionIssueOrderCreateOrValidate();
                                            NavigationHelper.GoBack(true);
                                        }
                                        else
                                        {
                                            AnalyticsServiceHelper.TrackApiError(PageType.OrderPayment, ApiEndpoint.CreateOrder, orderResponse.ErrorCode, orderResponse.StatusCode);
                                            await PopupMessage.Error(orderResponse.ErrorCode, (int)orderResponse.StatusCode, PageType.OrderPayment, orderResponse.ErrorDetail, orderResponse.ErrorDescription);
                                        }
                                    }
                                    else if (ErrorMessageHelper.IsServiceProviderError(orderResponse.ErrorDetail, "ORDR-3003"))
                                    {
                                        // An ORDR-3003 provider error shows the invalid-quantity
                                        // message with the restaurant's city, or its name when no
                                        // city is known, and its phone number.
                                        AnalyticsServiceHelper.TrackApiError(PageType.OrderPayment, ApiEndpoint.ValidateOrder, orderResponse.ErrorCode, orderResponse.StatusCode);
                                        ShowOrderInvalidQuantity(restaurant?.Address?.City ?? restaurant?.Name, restaurant?.TelephoneNumber, false);
                                    }
                                    else
                                    {
                                        // Remaining errors are tracked under the ValidateOrder
                                        // endpoint, as is the ORDR-3003 case.
                                        AnalyticsServiceHelper.TrackApiError(PageType.OrderPayment, ApiEndpoint.ValidateOrder, orderResponse.ErrorCode, orderResponse.StatusCode);
                                        await PopupMessage.Error(orderResponse.ErrorCode, (int)orderResponse.StatusCode, PageType.OrderPayment, orderResponse.ErrorDetail, orderResponse.ErrorDescription);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // The timeout message appears only when the view model is not disposed and no
                // cancellation was requested.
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
                // Any other exception shows the generic error whether or not it is
                // network-related; only non-network ones are reported.
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.OrderPayment);
                }
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Nornenor, null, null);
            }
            return retVal;
        }

        private void HandoffToPaymentGateway(string gatewayUrl)
        {
            // Navigates to the gateway page with the URL from the confirm response.
            NavigationHelper.GoTo(PageType.PaymentGateway, gatewayUrl, null, null, null);
        }

        private void ShowSameDayOrderLimitValidationError(int errorCode)
        {
            string phoneNumber = ApplicationModel.Instance.SelectedRestaurant?.TelephoneNumber;
            // Catering-buffet orders take the catering same-day limit and all others take the
            // individual one. A missing setting gives 0.
            int maximumSameDayItemLimit = ApplicationModel.Instance.Cart?.OrderType == OrderCategory.cateringbuffet ? ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder?.OrderAhead?.Catering?.MaximumSameDayItemLimit ?? 0 :
                                          ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder?.OrderAhead?.Individual?.MaximumSameDayItemLimit ?? 0;
            // The error code is passed on as text, together with the selected restaurant's phone
            // number.
            base.ShowSameDayOrderLimitValidationError(errorCode.ToString(), maximumSameDayItemLimit, phoneNumber, false);
        }

        private async Task<PopupDialogResult> RewardDollarsRedemptionOnDeliveryAsync()
        {
            string okButtonText = OrderPaymentPage.Apply;
            string cancelButtonText = string.Empty;
            // The cancel text is empty and Apply is the OK text.
            // ConfirmRewardDollarsRedemptionOnDelivery applies the reward only on OK.
            DefaultPopupPage popupPage = new DefaultPopupPage(OrderPaymentPage.RewardDollarsRedemption_Title,
                                                              OrderPaymentPage.RewardDollarsRedemption_Message,
                                                              cancelButtonText,
                                                              okButtonText);
            return await popupPage.ShowDialogAsync();
        }
        #endregion
    }
}
