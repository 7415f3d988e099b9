/*
 * Provides the shared base for the app's view models: layout values derived from the device,
 * module and reward flags read from the global application model, busy-state handling for
 * background work, and handling of service responses and their errors. Service calls are expected
 * to flow through VerifyServiceResponse, which logs the user out on unauthorized or invalid-token
 * replies and marks the response as handled. ProcessReponseErrorMessage then reads that mark and
 * skips those responses, so the same failure does not produce a second popup. The busy flag, the
 * cancellation source and the tap lock are instance state shared by these helpers. Dispose cancels
 * the cancellation source, after which the error processors stop showing popups.
 */
using Simplicity.UI.XF;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.IDependencies;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Base class for view models. Derived view models override OnUnload for cleanup and
    /// IgnoreErrorCodes to suppress error handling for specific codes. It also exposes navigation,
    /// link, dialer, map, location, out-of-stock and colour helpers to its pages.
    /// </summary>
    public class BaseViewModel : ExtendedBindableObject, IDisposable
    {
        /// <summary>
        /// The expression body builds a new Command on every read, so each binding gets its own
        /// instance that routes to LinkTapped.
        /// </summary>
        public ICommand LinkTappedCommand => new Command(LinkTapped);

        private bool m_IsBusy = false;
        private bool m_NoInternetConnection = false;
        private bool m_ShowDefaultBusyIndicator = true;
        /// <summary>
        /// Created once per instance. Dispose cancels it, disposes it and sets it to null, so every
        /// reader after disposal must allow for null.
        /// </summary>
        private CancellationTokenSource m_CancellationSource = new CancellationTokenSource();
        /// <summary>
        /// Shared by NavigateFromTap and NavigateFromTapAsync. While it is true, both methods
        /// ignore taps.
        /// </summary>
        public bool m_TapLock;
        private double m_LargeFooterButtonHeight = 0;
        private Thickness m_LargeFooterButtonPadding = new Thickness();
        private Thickness m_CartButtonPadding = new Thickness();
        private int m_CartButtonHeight = 0;
        /// <summary>
        /// Stays 0 until the main-thread callback queued by GetDeviceDensity runs, so a read made
        /// right after construction can still see 0.
        /// </summary>
        private double m_DeviceDensity;
        protected string m_ResourceAssemblyName = ApplicationModel.Instance.ResourceAssemblyName;

        private bool m_ShowDebugNotificationMessage = false;
        private string m_DebugNotificationMessage;

        #region Constructor
        /// <summary>
        /// Picks footer and cart button sizes from whether the device has a bottom safe area. Each
        /// safe-area value is the plain value plus 30, for example a height of 94 against 64 and a
        /// bottom padding of 50 against 20, leaving room below the buttons.
        /// </summary>
        public BaseViewModel()
        {
            // Only queues work to the main thread. The density value arrives later through
            // DeviceDensity's change notification.
            GetDeviceDensity();
            if (Simplicity.UI.XF.Helpers.SafeAreaHelper.HasBottomSafeArea())
            {
                LargeFooterButtonHeight = 94;
                LargeFooterButtonPadding = new Thickness(16, 20, 16, 50);
                CartButtonPadding = new Thickness(16, 12, 16, 42);
                CartButtonHeight = 94;
            }
            else
            {
                LargeFooterButtonHeight = 64;
                // The two-value Thickness gives 16 horizontally and 20 vertically, matching the
                // safe-area variant except for its enlarged bottom.
                LargeFooterButtonPadding = new Thickness(16, 20);
                CartButtonPadding = new Thickness(16, 12);
                CartButtonHeight = 64;
            }
        }
        #endregion Constructor

        #region IDisposable Members
        private bool m_IsDisposed = false;

        /// <summary>
        /// Requests cancellation at most once, and does nothing if the source was already cancelled
        /// or was set to null by Dispose. Any exception from Cancel is swallowed, so callers never
        /// see a failure here.
        /// </summary>
        public void CancelTask()
        {
            try
            {
                if (CancellationSource != null)
                {
                    if (CancellationSource.Token.CanBeCanceled && !CancellationSource.IsCancellationRequested)
                    {
                        CancellationSource.Cancel();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Standard dispose pattern. OnUnload runs whether or not disposing is true, and its
        /// exceptions are swallowed so that the cancellation source is still released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    // Free other state (managed objects).
                }

                try
                {
                    OnUnload();
                }
                catch { }

                // Free your own state (unmanaged objects).
                try
                {
                    // Cancels before disposing so that work observing the token stops. Nulling the
                    // field afterwards is what the null checks in CancelTask and the error
                    // processors rely on.
                    if (m_CancellationSource != null)
                    {
                        if (m_CancellationSource.Token.CanBeCanceled && !m_CancellationSource.IsCancellationRequested)
                        {
                            m_CancellationSource.Cancel();
                        }

                        m_CancellationSource.Dispose();
                        m_CancellationSource = null;
                    }
                }
                catch { }
                finally
                {
                    // Set in finally so that a failure while cancelling still marks the instance
                    // disposed. A second Dispose call then does nothing.
                    m_IsDisposed = true;
                }
            }
        }
        /// <summary>
        /// Disposal suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Members

        #region Properties
        protected bool IsDisposed => m_IsDisposed;

        /// <summary>
        /// Derived classes may replace the source. The setter only swaps the reference and does
        /// nothing with the previous source.
        /// </summary>
        protected CancellationTokenSource CancellationSource
        {
            get => m_CancellationSource;
            set => m_CancellationSource = value;
        }

        /// <summary>
        /// Read through on every access, so module flags reflect the current application model. The
        /// property may be null, which the Is*Enabled properties below guard against.
        /// </summary>
        public Core.Modules Modules => ApplicationModel.Instance.Modules;

        public double LargeFooterButtonHeight
        {
            get => m_LargeFooterButtonHeight;
            set
            {
                if (m_LargeFooterButtonHeight != value)
                {
                    m_LargeFooterButtonHeight = value;
                    OnPropertyChanged(nameof(LargeFooterButtonHeight));
                }
            }
        }

        public Thickness LargeFooterButtonPadding
        {
            get => m_LargeFooterButtonPadding;
            set
            {
                if (m_LargeFooterButtonPadding != value)
                {
                    m_LargeFooterButtonPadding = value;
                    OnPropertyChanged(nameof(LargeFooterButtonPadding));
                }
            }
        }

        public Thickness CartButtonPadding
        {
            get => m_CartButtonPadding;
            set
            {
                if (m_CartButtonPadding != value)
                {
                    m_CartButtonPadding = value;
                    OnPropertyChanged(nameof(CartButtonPadding));
                }
            }
        }

        public int CartButtonHeight
        {
            get => m_CartButtonHeight;
            set
            {
                if (m_CartButtonHeight != value)
                {
                    m_CartButtonHeight = value;
                    OnPropertyChanged(nameof(CartButtonHeight));
                }
            }
        }

        public bool RewardCurrencyIsPoints => ApplicationModel.Instance.RewardType == RewardBalanceTypes.Points;

        public bool RewardCurrencyIsDollars => ApplicationModel.Instance.RewardType == RewardBalanceTypes.Currency;

        public RewardBalanceTypes RewardBalanceType => ApplicationModel.Instance.RewardType;

        /// <summary>
        /// An entry named "Nornenor" must exist in DomainNames; the match is dereferenced directly.
        /// </summary>
        public string NornenorDomainName => Config.AppSettings.DomainNames.Where(x => x.Name == "Nornenor").FirstOrDefault().Fqdn;

        /// <summary>
        /// As with NornenorDomainName, a "NornenorSite" entry must exist, or reading Fqdn throws
        /// NullReferenceException.
        /// </summary>
        public string NornenorSiteDomainName => Config.AppSettings.DomainNames.Where(x => x.Name == "NornenorSite").FirstOrDefault().Fqdn;

        /// <summary>
        /// Same precondition: a "Peltebex" entry must exist in DomainNames.
        /// </summary>
        public string PeltebexDomainName => Config.AppSettings.DomainNames.Where(x => x.Name == "Peltebex").FirstOrDefault().Fqdn;

        /// <summary>
        /// If Modules is null, IsGiftEnabled is false and the &amp;&amp; stops there, so
        /// Modules.Reward is never read.
        /// </summary>
        public bool OnlyGiftIsEnabled => IsGiftEnabled && !Modules.Reward;

        /// <summary>
        /// Same short-circuit: a null Modules makes IsRewardEnabled false before Modules.Gift is
        /// read.
        /// </summary>
        public bool OnlyRewardIsEnabled => IsRewardEnabled && !Modules.Gift;

        /// <summary>
        /// A null Modules reads as disabled for each flag in this group.
        /// </summary>
        public bool IsGiftEnabled => Modules != null ? Modules.Gift : false;

        public bool IsRewardEnabled => Modules != null ? Modules.Reward : false;

        public bool IsComboEnabled => Modules != null ? Modules.Combo : false;

        public bool IsMerchandiseEnabled => Modules != null ? Modules.Merchandise : false;

        public bool IsDeliveryEnabled => Modules != null ? Modules.Delivery : false;

        public bool IsGameEnabled => Modules != null ? Modules.Game : false;

        public bool IsGameActive => ApplicationModel.Instance.GameIsActive;

        public bool IsGameActiveAndAvailable => ApplicationModel.Instance.GameIsActiveAndAvailable;

        public bool IsGameOrderQualificationAvailable => ApplicationModel.Instance.GameOrderQualificationIsAvailable;

        /// <summary>
        /// IsNotBusy and ShowDefaultBusyIndicator both derive from m_IsBusy, so all three
        /// notifications are raised together, and only when the value actually changes.
        /// </summary>
        public bool IsBusy
        {
            get => m_IsBusy;
            set
            {
                if (m_IsBusy != value)
                {
                    m_IsBusy = value;
                    OnPropertyChanged("IsBusy");
                    OnPropertyChanged("IsNotBusy");
                    OnPropertyChanged("ShowDefaultBusyIndicator");
                }
            }
        }

        /// <summary>
        /// The getter combines the flag with the busy state. Setting the flag to true while not
        /// busy leaves the bound value false until IsBusy turns true.
        /// </summary>
        public bool ShowDefaultBusyIndicator
        {
            get => m_ShowDefaultBusyIndicator && m_IsBusy;
            set
            {
                if (m_ShowDefaultBusyIndicator != value)
                {
                    m_ShowDefaultBusyIndicator = value;
                    OnPropertyChanged("ShowDefaultBusyIndicator");
                }
            }
        }

        public void NotBusy()
        {
            IsBusy = false;
        }

        /// <summary>
        /// Unlike most setters here, this one raises the change notification even when the value is
        /// unchanged.
        /// </summary>
        public bool NoInternetConnection
        {
            get => m_NoInternetConnection;
            set
            {
                m_NoInternetConnection = value;
                OnPropertyChanged(nameof(NoInternetConnection));
            }
        }

        public bool IsNotBusy => !m_IsBusy;

        public double BottomSafeAreaSize => SafeAreaHelper.BottomSafeAreaSize();

        /// <summary>
        /// The platform helper is resolved through DependencyService on every read. Nothing is
        /// cached.
        /// </summary>
        public double StatusBarHeight => DependencyService.Get<IStatusBarHelper>().GetHeightInDP();

        /// <summary>
        /// Written by the main-thread callback queued in GetDeviceDensity.
        /// </summary>
        public double DeviceDensity
        {
            get => m_DeviceDensity;
            set
            {
                m_DeviceDensity = value;
                OnPropertyChanged(nameof(DeviceDensity));
            }
        }

        public bool IsSmallDevice => DeviceHelper.IsSmallDevice;
        public bool IsSmallDeviceLessThan340Dp => DeviceHelper.IsSmallDeviceLessThan340Dp;

        /// <summary>
        /// 24 on normal devices and 16 on devices DeviceHelper marks as small.
        /// </summary>
        public double PageMargin
        {
            get
            {
                var pageMargin = 24.0;
                if (DeviceHelper.IsSmallDevice)
                {
                    pageMargin = 16.0;
                }

                return pageMargin;
            }
        }

        public string DebugNotificationMessage
        {
            get { return string.Empty; }
            set
            {
                m_DebugNotificationMessage = value;
                OnPropertyChanged(nameof(ShowDebugNotificationMessage));
                OnPropertyChanged(nameof(DebugNotificationMessage));
            }
        }

        public bool ShowDebugNotificationMessage
        {
            get { return false; }
            set
            {
                m_ShowDebugNotificationMessage = value;
                OnPropertyChanged(nameof(ShowDebugNotificationMessage));
            }
        }
        #endregion Properties

        #region Task/Iterator helper methods
        /// <summary>
        /// Called from Dispose inside a try/catch. Exceptions thrown by overrides are swallowed.
        /// </summary>
        protected virtual void OnUnload()
        {
            //Managed Object cleanup here
        }

        /// <summary>
        /// Sets IsBusy on the caller's thread before queuing the work. This overload never clears
        /// IsBusy, so the caller must reset it, for example with NotBusy. If the action throws, the
        /// returned task faults and IsBusy stays true.
        /// </summary>
        public Task BeginWorkAsync(Action function)
        {
            IsBusy = true;

            var task = Task.Run(() =>
            {
                function.Invoke();
            });

            return task;
        }

        /// <summary>
        /// Same as the parameterless Action overload: p1 is captured and passed through, and IsBusy
        /// is left for the caller to clear.
        /// </summary>
        public Task BeginWorkAsync<T>(Action<T> function, T p1)
        {
            IsBusy = true;

            var task = Task.Run(() =>
            {
                function.Invoke(p1);
            });

            return task;
        }

        /// <summary>
        /// Clears IsBusy only when the function reports true, and does so on the thread-pool
        /// thread. A false result leaves the view busy so the function or caller can decide when to
        /// clear it.
        /// </summary>
        public Task BeginWorkAsync<Tp1, Tp2>(Func<Tp1, Tp2, Task<bool>> function, Tp1 p1, Tp2 p2)
        {
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                var completed = await function.Invoke(p1, p2);

                if (completed)
                {
                    IsBusy = false;
                }
            });

            return task;
        }

        /// <summary>
        /// Same rule as the two-parameter overload: IsBusy is cleared only on a true result.
        /// </summary>
        public Task BeginWorkAsync<Tp1, Tp2, Tp3>(Func<Tp1, Tp2, Tp3, Task<bool>> function, Tp1 p1, Tp2 p2, Tp3 p3)
        {
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                var completed = await function.Invoke(p1, p2, p3);

                if (completed)
                {
                    IsBusy = false;
                }
            });

            return task;
        }

        /// <summary>
        /// Same pattern with four arguments. A false result or an exception leaves IsBusy true.
        /// </summary>
        public Task BeginWorkAsync<Tp1, Tp2, Tp3, Tp4>(Func<Tp1, Tp2, Tp3, Tp4, Task<bool>> function, Tp1 p1, Tp2 p2, Tp3 p3, Tp4 p4)
        {
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                var completed = await function.Invoke(p1, p2, p3, p4);

                if (completed)
                {
                    IsBusy = false;
                }
            });

            return task;
        }

        /// <summary>
        /// Runs a synchronous predicate on the thread pool and clears IsBusy only if it returns
        /// true.
        /// </summary>
        public Task BeginWorkAsync<T>(Func<T, bool> function, T p1)
        {
            IsBusy = true;

            var task = Task.Run(() =>
            {
                var completed = function.Invoke(p1);

                if (completed)
                {
                    IsBusy = false;
                }
            });

            return task;
        }

        /// <summary>
        /// Parameterless synchronous variant: a true result clears IsBusy, and false leaves it set.
        /// </summary>
        public Task BeginWorkAsync(Func<bool> function)
        {
            IsBusy = true;

            var task = Task.Run(() =>
            {
                var completed = function.Invoke();

                if (completed)
                {
                    IsBusy = false;
                }
            });

            return task;
        }

        /// <summary>
        /// Awaits the task but never clears IsBusy, in the same way as the Action overloads.
        /// </summary>
        public Task BeginWorkAsync(Func<Task> function)
        {
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                await function.Invoke();
            });

            return task;
        }

        /// <summary>
        /// Awaits the function and clears IsBusy only when its result is true.
        /// </summary>
        public Task BeginWorkAsync(Func<Task<bool>> function)
        {
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                var completed = await function.Invoke();

                if (completed)
                {
                    IsBusy = false;
                }
            });

            return task;
        }

        /// <summary>
        /// One-argument async variant with the same true-clears-busy rule.
        /// </summary>
        public Task BeginWorkAsync<T>(Func<T, Task<bool>> function, T p1)
        {
            IsBusy = true;

            var task = Task.Run(async () =>
            {
                var completed = await function.Invoke(p1);

                if (completed)
                {
                    IsBusy = false;
                }
            });

            return task;
        }
        #endregion Task/Iterator helper methods

        #region Validation Handlers
        /// <summary>
        /// Raised only by TriggerValidationComplete. It has no arguments, so subscribers read
        /// whatever state they need from the view model itself.
        /// </summary>
        public event Action ValidationCompleted;

        public void TriggerValidationComplete()
        {
            ValidationCompleted?.Invoke();
        }
        #endregion Validation Handlers

        #region Service Response Handlers
        /// <summary>
        /// Returns current ApplicationState or null if invalid
        /// </summary>
        /// <returns></returns>
        public ApplicationState VerifyValidAppState()
        {
            return ApplicationStateHelper.GetState();
        }

        /// <summary>
        /// Returns current App Tracking State or new state if did not exists
        /// </summary>
        /// <returns></returns>
        public AppTrackingState GetAppTrackingState()
        {
            // A missing tracking state is replaced by a fresh object with TrackOptIn false, so
            // callers never receive null. The new object is not saved through the helper.
            var appTrackingState = AppTrackingStateHelper.GetState();
            if (appTrackingState == null)
            {
                return new AppTrackingState()
                {
                    TrackOptIn = false
                };
            }

            return appTrackingState;
        }

        /// <summary>
        /// Returns bool value if ApplicationState does not exists or is invalid
        /// </summary>
        /// <returns></returns>
        public bool InvalidAppState()
        {
            return ApplicationStateHelper.GetState() == null;
        }

        /// <summary>
        /// Override to list error codes that VerifyServiceResponse should let through without
        /// checks. The base returns a new empty list on each call, which means every code is
        /// checked.
        /// </summary>
        public virtual List<int> IgnoreErrorCodes()
        {
            return new List<int>();
        }

        /// <summary>
        /// Checks responses in order and stops at the first one that fails. Null entries are
        /// skipped, but a non-null entry's ServiceResponse is passed on as is. An empty list
        /// returns true.
        /// </summary>
        public async Task<bool> VerifyServiceResponses(List<ApiResponse> responses)
        {
            var retVal = true;

            foreach (var response in responses)
            {
                if (response != null && !await VerifyServiceResponse(response.ServiceResponse))
                {
                    retVal = false;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Unlike the list overload, this also skips entries whose ServiceResponse is null. The
        /// first failing response stops the loop and returns false.
        /// </summary>
        public async Task<bool> VerifyServiceResponses(params ApiResponse[] responses)
        {
            var retVal = true;

            foreach (var response in responses)
            {
                if (response?.ServiceResponse != null &&
                    !await VerifyServiceResponse(response.ServiceResponse))
                {
                    retVal = false;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Only the app-upgrade error code triggers the mandatory upgrade dialog, whose action
        /// opens the app store. The method returns false once the dialog call completes, and true
        /// for every other code.
        /// </summary>
        public async Task<bool> VerifyValidAppVersionFromResponse(ServiceResponse dataResponse)
        {
            if (dataResponse.ErrorCode == 30271)
            {
                PopupDialogResult dialogResult = await VersionCheckHelper.ShowAppUpgradeMandatoryDialogAsync(
                                                                   async () => await VersionCheckHelper.OpenAppStoreAsync(),
                                                                   null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ManageService Response
        /// </summary>
        /// <param name="dataResponse"></param>
        /// <returns></returns>
        public virtual async Task<bool> VerifyServiceResponse(ServiceResponse dataResponse)
        {
            try
            {
                var ignoreList = IgnoreErrorCodes();

                // InvalidToken is handled even when its error code is in the ignore list
                var invalidToken = dataResponse.ErrorCode == 23003;

                // Checks run when there is no ignore list, when the code is not in it, or when the
                // code is the invalid-token code. For example, if IgnoreErrorCodes returns a list
                // containing 23003 and a reply carries that code with status 200, the checks still
                // run and end in logout.
                if (ignoreList == null || ignoreList.Count == 0 || !ignoreList.Contains(dataResponse.ErrorCode) || invalidToken)
                {
                    // Only HTTP 401 and 403 count as unauthorized. Other failing statuses go on to
                    // the version check.
                    var isAuthorized = dataResponse.StatusCode != HttpStatusCode.Unauthorized &&
                                       dataResponse.StatusCode != HttpStatusCode.Forbidden;

                    // Both unauthorized statuses and the invalid-token code end in the same logout
                    // path and return false.
                    if (!isAuthorized || invalidToken)
                    {
                        if (!isAuthorized)
                        {
                        }
                        else if (invalidToken)
                        {
                            if (ignoreList == null) ignoreList = new List<int>();
                            isAuthorized = false;
                        }

                        // Marks the response before navigating. ProcessReponseErrorMessage reads
                        // this mark to skip the response, so no second error popup appears on top
                        // of the logout.
                        dataResponse.ErrorWasHandled = true;

                        await NavigationHelper.GoToAsync(PageType.LogoutUnauthorized);
                    }
                    else
                    {
                        // For an authorized reply, the result comes from the version check: false
                        // only for the mandatory-upgrade code.
                        isAuthorized = await VerifyValidAppVersionFromResponse(dataResponse);
                    }

                    return isAuthorized;
                }
            }
            catch (Exception e)
            {
                _ = e;
            }

            // Reached when the error code is ignored or when an exception was caught, so both
            // cases count as a valid response.
            return true;
        }

        /// <summary>
        /// Returns true when the caller should go on processing the data and false when a popup was
        /// shown or the view model is disposed or cancelled. Only one popup is shown, chosen in
        /// priority order: connection error, timeout, network issue, exception, then service error
        /// code.
        /// </summary>
        protected virtual bool ProcessReponseErrorMessage(PageType pageType, params ApiResponse[] responses)
        {
            var processDataError = true;
            var isConnectionError = false;
            var isCancelled = false;
            var isNetworkIssue = false;

            Exception exception = null;

            var errorCode = 0;
            var httpStatusCode = 0;
            var errorDescription = string.Empty;

            var errorHandled = false;

            List<ServiceProviderError> errorDetail = null;

            // After disposal or cancellation no popup is shown and false is returned, so a page
            // that is closing does not report errors.
            if (IsDisposed || CancellationSource?.IsCancellationRequested == true)
            {
                processDataError = false;
            }
            else
            {
                // Each response sets at most one flag, through the else-if chain. A response
                // already marked as handled sets nothing else, so it adds no popup.
                foreach (var response in responses)
                {
                    if (response != null)
                    {
                        // With the addition of ErrorWasHandled this helps short circuit unessassary error messages
                        if (response?.ServiceResponse?.ErrorWasHandled ?? false)
                        {
                            errorHandled = true;
                        }
                        else if (response.IsConnectivityError)
                        {
                            isConnectionError = true;
                        }
                        else if (response.IsCancelled)
                        {
                            isCancelled = true;
                        }
                        else if (response.Exception != null && NetworkHelper.IsNetworkException(response.Exception))
                        {
                            isNetworkIssue = true;
                        }
                        else if (response.Exception != null && exception == null)
                        {
                            exception = response.Exception;
                        }
                        else if (!response.IsValid && errorCode == 0)
                        {
                            // Only the first non-zero error code is kept, together with its
                            // status, description and details. A later invalid response cannot
                            // replace it because the condition requires errorCode to still be 0.
                            var newErrorCode = response.ServiceResponse?.ErrorCode ?? 0;
                            if (newErrorCode != 0)
                            {
                                errorCode = newErrorCode;
                                httpStatusCode = (int)response.ServiceResponse.StatusCode;
                                errorDescription = response.ServiceResponse.ErrorDescription;
                                errorDetail = response.ServiceResponse.ErrorDetail;

                                Exception serviceResponseException = response.ServiceResponse.Exception;
                                // A network exception carried inside the service response raises
                                // the network-issue popup instead of the coded error. The code is
                                // still recorded, but the network branch comes first.
                                if (NetworkHelper.IsNetworkException(serviceResponseException))
                                {
                                    isNetworkIssue = true;
                                }
                            }
                        }
                    }
                }

                if (errorHandled)
                {
                    processDataError = true;
                }

                // The branch order sets the priority. For example, with one connectivity-error
                // response and one response with error code 500, only the connection popup appears
                // and false is returned.
                if (isConnectionError)
                {
                    processDataError = false;
                    PopupMessage.ConnectionError();
                }
                else if (isCancelled)
                {
                    processDataError = false;
                    PopupMessage.ConnectionTimeout();
                }
                else if (isNetworkIssue)
                {
                    processDataError = false;
                    PopupMessage.ConnectionIssue();
                }
                else if (exception != null)
                {
                    processDataError = false;
                    // A general exception has no service code, so int.MinValue is passed for both
                    // the error code and the HTTP status.
                    PopupMessage.Error(int.MinValue, int.MinValue, pageType);
                }
                else if (errorCode != 0)
                {
                    processDataError = false;
                    PopupMessage.Error(errorCode, httpStatusCode, pageType, errorDetail, errorDescription);
                }
            }

            return processDataError;
        }

        /// <summary>
        /// Used to Process ServiceResponse or exceptions if appropriate.
        /// </summary>
        /// <param name="pageType"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        protected bool ProcessReponseErrorMessage(PageType pageType, ServiceResponse response)
        {
            // Single-response variant with no exception or connectivity checks. A null response or
            // error code 0 gives true with no popup, and any non-zero code shows the error popup
            // and gives false.
            var processDataError = true;

            int errorCode = 0;
            int httpStatusCode = 0;
            string errorDescription = null;

            List<ServiceProviderError> errorDetail = null;

            if (IsDisposed || CancellationSource?.IsCancellationRequested == true)
            {
                processDataError = false;
            }
            else
            {
                int newErrorCode = response?.ErrorCode ?? 0;
                if (newErrorCode != 0)
                {
                    errorCode = newErrorCode;
                    httpStatusCode = (int)response.StatusCode;
                    errorDescription = response.ErrorDescription;
                    errorDetail = response.ErrorDetail;
                }

                if (errorCode != 0)
                {
                    processDataError = false;
                    PopupMessage.Error(errorCode, httpStatusCode, pageType, errorDetail, errorDescription);
                }
            }

            return processDataError;
        }
        #endregion Service Response Handlers

        /// <summary>
        /// Valid only when the country code resolves to a known country, the number passes that
        /// country's rules, and its category is Mobile, Fixed or PersonalNumb. An unknown country,
        /// an invalid number or any other category gives false.
        /// </summary>
        protected bool ValidatePhoneNumber(string countryCode, string phoneNumber)
        {
            bool isValid = false;

            var countryData = Simplicity.Internationalization.Telephony.CountryPhoneInfo.FromCountryCode(countryCode);
            var phoneNumberData = new Simplicity.Internationalization.Telephony.PhoneNumber(countryData, phoneNumber);

            if (countryData.Country is not Simplicity.Internationalization.Telephony.Country.Unknown
                && countryData.IsValid(phoneNumberData))
            {
                // Categories not named in the switch keep the initial false.
                switch (phoneNumberData.Category)
                {
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.Mobile:
                        isValid = true;
                        break;
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.Fixed:
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.PersonalNumb:
                        isValid = true;
                        break;
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.TollFree:
                        // Not allowing as we may need to contact them if they make a reservation
                        isValid = false;
                        break;
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.Emergency:
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.CustomerCare:
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.PremiumRate:
                    case Simplicity.Internationalization.Telephony.PhoneNumberCategory.Voip:
                        isValid = false;
                        break;
                }
            }

            return isValid;
        }

        #region Navigation Helpers
        /// <summary>
        /// Navigation runs on the main thread. IsBusy is cleared only after that work finishes, so
        /// the busy indicator covers the transition.
        /// </summary>
        public async Task BackPreviousPageAsync()
        {
            // The navigation object is read on the calling thread, before the dispatch, and the
            // main-thread callback uses that captured reference.
            var navPage = Application.Current.MainPage.Navigation;

            await Device.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    // With fewer than two pages there is nothing to pop, so the app goes to Home
                    // instead of going back.
                    if (navPage.NavigationStack.Count() < 2)
                    {
                        NavigationHelper.GoTo(PageType.Home);
                    }
                    else
                    {
                        NavigationHelper.GoBack();
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // clear navigation stack
                    AnalyticsServiceHelper.TrackNavigation(PageType.Home);
                    // Replacing MainPage with a new navigation page rooted at HomePage discards
                    // the whole stack after a failed navigation.
                    Application.Current.MainPage = new Simplicity.UI.XF.NavigationPage(new Views.HomePage());
                }
            });

            IsBusy = false;
        }

        #endregion  Navigation Helpers

        #region Navigation Pages
        /// <summary>
        /// Logged in means a stored state with a non-empty token that is not expired. A missing
        /// state gives false.
        /// </summary>
        public bool IsLoggedIn()
        {
            var applicationState = ApplicationStateHelper.GetState();
            if (applicationState != null)
            {
                if (!string.IsNullOrEmpty(applicationState.Token) && !applicationState.TokenExpired)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same test as IsLoggedIn and returns an empty string, never null, when the user
        /// is not logged in.
        /// </summary>
        public string GetUsersFirstname()
        {
            var applicationState = ApplicationStateHelper.GetState();

            if (applicationState != null)
            {
                if (!string.IsNullOrEmpty(applicationState.Token) && !applicationState.TokenExpired)
                {
                    return applicationState.FirstName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reached through LinkTappedCommand. Parameters that are null or not a LabelLinkParamater
        /// are ignored, and unknown LinkId values do nothing.
        /// </summary>
        private void LinkTapped(object commandParameter)
        {
            var isLoggedIn = IsLoggedIn();

            if (commandParameter != null)
            {
                if (commandParameter is LabelLinkParamater param)
                {
                    switch (param.LinkId)
                    {
                        case "TermsAndConditions":
                            if (isLoggedIn)
                            {
                                NavigationHelper.GoTo(PageType.TermsAndConditions);
                            }
                            else
                            {
                                NavigationHelper.GoTo(PageType.TermsAndConditions);
                            }
                            break;
                        case "PrivacyPolicy":
                            if (isLoggedIn)
                            {
                                NavigationHelper.GoTo(PageType.PrivacyPolicy);
                            }
                            else
                            {
                                NavigationHelper.GoTo(PageType.PrivacyPolicy);
                            }
                            break;
                        case "eGiftTermsAndConditions":
                            NavigationHelper.GoTo(PageType.TermsAndConditions);
                            break;
                        case "Email":
                            // For Email and Phone links, LinkText holds the address or number
                            // itself.
                            LaunchDefaultMailApp(param.LinkText);
                            break;
                        case "Phone":
                            DialNumber(param.LinkText);
                            break;
                        case "AllergenGuide":
                            // The link comes from the ExternalLinks configuration. A missing or
                            // empty URL silently does nothing. new Uri throws if the configured
                            // value is not a valid absolute URI.
                            var allergenGuideLink = Config.AppSettings.ExternalLinks.FirstOrDefault(x => x.Name == "AllergenGuide")?.Url;
                            if (!string.IsNullOrEmpty(allergenGuideLink))
                            {
                                OpenBrowser(new Uri(allergenGuideLink));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// async void, so callers cannot await it. Failures to open the browser are caught here and
        /// never reach the caller.
        /// </summary>
        public async void OpenBrowser(Uri uri)
        {
            try
            {
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                var exception = ex;
            }
        }
        #endregion Navigation Pages

        #region PhoneDialer Handlers
        /// <summary>
        /// A null or blank number is ignored. An unsupported dialer shows a message only on a
        /// non-physical iOS device, and all other failures are swallowed.
        /// </summary>
        public void DialNumber(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch (ArgumentNullException)
            {
                // Number was null or white space
            }
            catch (FeatureNotSupportedException)
            {
                // Phone Dialer is not supported on this device.
                if (Device.RuntimePlatform == Device.iOS && DeviceInfo.DeviceType != Xamarin.Essentials.DeviceType.Physical)
                {
                    // The analytics event is recorded before the popup is shown, the same order
                    // used by the mail and location error paths.
                    AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.Error);
                    PopupMessage.ShowMessage(ErrorMessages.PhoneLauncher_Error_FeatureNotSupported_Title,
                                             ErrorMessages.PhoneLauncher_Error_FeatureNotSupported_Message);
                }
            }
            catch (Exception)
            {
                // Other error has occurred.
            }
        }

        /// <summary>
        /// This serves as a fall back if there is neither an application (ie. Maps/Navigation in this case) available to handle the request
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <param name="restaurantName"></param>
        protected async void NavigateToCoords(double lat, double lng, string restaurantName)
        {
            // async void with every exception caught, so a failure to open the maps app has no
            // visible effect and callers cannot observe completion.
            try
            {
                await Map.OpenAsync(lat, lng,
                    new MapLaunchOptions
                    {
                        Name = restaurantName,
                        NavigationMode = NavigationMode.Default
                    });
            }
            catch (Exception ex)
            {
                var exception = ex;
            }
        }


        /// <summary>
        /// Returns the SHA-256 of the UTF-8 bytes as lowercase hex. The 32 hash bytes always give a
        /// 64-character string. A null input throws from Encoding.GetBytes.
        /// </summary>
        public string GetHashValue(string input)
        {
            // Use input string to calculate SHA256 hash
            SHA256 sha256Hash = SHA256.Create();
            var inputBytes = Encoding.UTF8.GetBytes(input);
            var hashBytes = sha256Hash.ComputeHash(inputBytes);

            // Convert the byte array to hexadecimal string
            var sb = new StringBuilder();
            for (var i = 0; i < hashBytes.Length; i++)
            {
                // "x2" pads each byte to two lowercase hex digits, so a byte of 10 becomes "0a"
                // rather than "a".
                sb.Append(hashBytes[i].ToString("x2"));
            }
            return sb.ToString();
        }

        #endregion PhoneDialer Handlers

        #region Action Handlers for Performing Access-Controlled Functions
        /// <summary>
        /// The lock is set and cleared around a synchronous GoTo, so it only blocks re-entrant taps
        /// raised while GoTo is running.
        /// </summary>
        public void NavigateFromTap(PageType pagetype, object parameter1 = null, object parameter2 = null, object parameter3 = null, object parameter4 = null, PageType? continueTo = null)
        {
            if (m_TapLock == false)
            {
                m_TapLock = true;
                NavigationHelper.GoTo(pagetype, parameter1, parameter2, parameter3, parameter4, continueTo);
                m_TapLock = false;
            }
        }
        /// <summary>
        /// Keeps the lock for one second after GoTo, so repeated taps within that second are
        /// dropped. The lock is shared, so NavigateFromTap calls are dropped during that second as
        /// well.
        /// </summary>
        public async void NavigateFromTapAsync(PageType pagetype, object parameter1 = null, object parameter2 = null, object parameter3 = null, object parameter4 = null, PageType? continueTo = null)
        {
            if (m_TapLock == false)
            {
                m_TapLock = true;
                NavigationHelper.GoTo(pagetype, parameter1, parameter2, parameter3, parameter4, continueTo);
                await Task.Delay(1000);
                m_TapLock = false;
            }
        }
        /// <summary>
        /// Non-physical iOS devices get an explanatory popup instead of the mail app. The value is
        /// used after "mailto:" as given, without escaping.
        /// </summary>
        public void LaunchDefaultMailApp(string launcherUri)
        {
            if (Device.RuntimePlatform == Device.iOS && DeviceInfo.DeviceType != Xamarin.Essentials.DeviceType.Physical)
            {
                AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.Error);
                PopupMessage.ShowMessage(ErrorMessages.MailLauncher_Error_RequiresPhysicalDevice_Title,
                                         ErrorMessages.MailLauncher_Error_RequiresPhysicalDevice_Message);
            }
            else
            {
                // The launch task is not awaited, so a failure to open the mail app is not
                // observed here.
                Launcher.OpenAsync(new Uri($"mailto:{launcherUri}"));
            }
        }
        #endregion Action Handlers for Performing Access-Controlled Functions

        #region Location/GPS Permission Handlers
        public PermissionStatus CheckLocationPermission()
        {
            // NOTE: Due to the nature and length of the Permission timeout, we will Assume Permission Granted and handle
            // it potentially exiting with an Exception.
            return PermissionStatus.Granted;
        }

        public PermissionStatus CheckAndRequestLocationPermission()
        {
            // NOTE: Due to the nature and length of the Permission timeout, we will Assume Permission Granted and handle
            // it potentially exiting with an Exception.
            return PermissionStatus.Granted;
        }

        public async Task<Coordinate> GetUserLocation()
        {
            // Returns null on every failure path. Only a disabled location service and a
            // permission error show a popup to the user.
            try
            {
                // NOTE: Due to the nature and length of the Permission timeout, this will potentially throw an Exception
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(1));
                // Uses medium accuracy with a one-second timeout. A null result from Geolocation
                // also gives null.
                var location = await Geolocation.GetLocationAsync(request);

                if (location != null)
                {
                    return new Coordinate()
                    {
                        Longitude = location.Longitude,
                        Latitude = location.Latitude
                    };
                }

                return null;
            }
            catch (FeatureNotSupportedException)
            {
                // Handle not supported on device exception
                return null;
            }
            catch (FeatureNotEnabledException)
            {
                // Handle not enabled on device exception

                AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.Error);
                PopupMessage.ShowMessage(ErrorMessages.Location_Error_FeatureNotEnabled_Title,
                                         ErrorMessages.Location_Error_FeatureNotEnabled_Message);
                return null;
            }
            catch (PermissionException)
            {
                // Handle permission exception

                AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.Error);
                PopupMessage.ShowMessage(ErrorMessages.Location_Error_PermissionRequired_Title,
                                         ErrorMessages.Location_Error_PermissionRequired_Message);
                return null;
            }
            catch (Exception ex)
            {
                var exception = ex;
                return null;
            }
        }
        #endregion Location/GPS Permission Handlers

        #region Customization
        /// <summary>
        /// Display information is read on the main thread. The value is stored through the property
        /// so bindings are notified when it arrives.
        /// </summary>
        private void GetDeviceDensity()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DeviceDensity = DeviceDisplay.MainDisplayInfo.Density;
            });
        }

        /// <summary>
        /// Returns the NameAndSize of the first cart item whose BuildId matches, or null for a null
        /// or empty cart or an empty id.
        /// </summary>
        private string FindProductBuildInCart(List<CartProductItem> cartItems, string buildId)
        {
            if (cartItems is null || !cartItems.Any() || string.IsNullOrEmpty(buildId)) return null;

            return cartItems.FirstOrDefault(x => x.BuildId == buildId)?.NameAndSize;
        }

        /// <summary>
        /// Collects the options from every cart item into one list and returns the name of the
        /// first option with a matching Id. Items with no options add nothing.
        /// </summary>
        private string FindOptionInCart(List<CartProductItem> cartItems, string optionId)
        {
            if (cartItems is null || !cartItems.Any() || string.IsNullOrEmpty(optionId)) return null;

            List<OrderOption> options = new();

            foreach (var item in cartItems)
            {
                if (item.Options is not null && item.Options.Any())
                {
                    options.AddRange(item.Options);
                }
            }

            return options.FirstOrDefault(x => x.Id == optionId)?.OptionName;
        }

        /// <summary>
        /// Looks up the combo promotion type of the first cart item with a matching BuildId. The
        /// result is null if there is no match or no combo.
        /// </summary>
        private string FindPromotionTypeIdInCart(List<CartProductItem> cartItems, string buildId)
        {
            if (cartItems is null || !cartItems.Any() || string.IsNullOrEmpty(buildId)) return null;

            return cartItems.FirstOrDefault(x => x.BuildId == buildId)?.Combo?.PromotionTypeId;
        }

        /// <summary>
        /// Builds the list of names for the out-of-stock popup on the main thread. For each id it
        /// tries, in order, a cart build name, a cart option name and then a menu lookup. Without
        /// ids, the popup is shown without names.
        /// </summary>
        internal async Task ShowOutOfStockMessage(string errorCode, List<string> ids, LocationMenuCache menu, CountryMenuCache countryMenu, List<CartProductItem> cartItems = null)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                if (ids != null && ids.Any())
                {
                    var items = new List<string>();

                    // Without a cart, each id is resolved through the menus only, with no
                    // promotion type.
                    foreach (var id in ids)
                    {
                        if (cartItems != null && cartItems.Any())
                        {
                            var cartProductBuildItem = FindProductBuildInCart(cartItems, id);

                            if (!string.IsNullOrEmpty(cartProductBuildItem))
                            {
                                // A name is skipped when an existing entry contains it as a
                                // substring. For example, with "Large Fries" already listed,
                                // "Fries" is not added.
                                if (!items.Exists(x => x.Contains(cartProductBuildItem.Trim())))
                                {
                                    items.Add(cartProductBuildItem.Trim());
                                }
                            }
                            else
                            {
                                var cartOptionItem = FindOptionInCart(cartItems, id);

                                if (!string.IsNullOrEmpty(cartOptionItem))
                                {
                                    if (!items.Exists(x => x.Contains(cartOptionItem.Trim())))
                                    {
                                        items.Add(cartOptionItem.Trim());
                                    }
                                }
                                else
                                {
                                    // The cart lookup by build id supplies a promotion type, if
                                    // one exists, so the menu name can be formatted to match it.
                                    var promotionTypeId = FindPromotionTypeIdInCart(cartItems, id);

                                    FindInMenu(items, id, menu, countryMenu, promotionTypeId);
                                }
                            }
                        }
                        else
                        {
                            FindInMenu(items, id, menu, countryMenu);
                        }
                    }

                    // The collected names are joined with ", " into one string for the popup.
                    if (items.Any())
                    {
                        await ShowOutOfStockPopup(errorCode, string.Join(", ", items));
                    }
                    else
                    {
                        await ShowOutOfStockPopup(errorCode);
                    }
                }
                else
                {
                    await ShowOutOfStockPopup(errorCode);
                }
            });
        }

        /// <summary>
        /// Tries the location menu first and falls back to the country menu, first for a product
        /// build and then for an option. An id found in neither menu is reported through the
        /// unknown-item message.
        /// </summary>
        private void FindInMenu(List<string> items, string id, LocationMenuCache menu, CountryMenuCache countryMenu, string promotionTypeId = null)
        {
            var productBuildLookUp = menu?.Menu?.FindProductBuild(id);
            if (productBuildLookUp == null)
            {
                productBuildLookUp = countryMenu?.Menu?.FindProductBuild(id);
            }

            if (productBuildLookUp?.Product != null && !string.IsNullOrEmpty(productBuildLookUp.Product.Name))
            {
                // A missing build type is treated as BuildType.Normal when the name and size text
                // is formatted.
                var productName = MenuHelper.GetNameAndSize(productBuildLookUp.Build?.BuildType ?? BuildType.Normal, productBuildLookUp.Product.Name.Trim(), promotionTypeId);

                if (!items.Exists(x => x.Contains(productName)))
                {
                    items.Add(productName);
                }
            }
            else
            {
                var optionLookUp = menu?.Menu?.FindOption(id);
                if (optionLookUp == null)
                {
                    optionLookUp = countryMenu?.Menu?.FindOption(id);
                }

                if (optionLookUp != null && !string.IsNullOrEmpty(optionLookUp.Name))
                {
                    var name = optionLookUp.Name.Trim();

                    if (!items.Exists(x => x.Contains(name)))
                    {
                        items.Add(name);
                    }
                }
                else
                {
                    // The formatted unknown-item text is added without the substring check, so
                    // each unknown id gets its own entry.
                    items.Add(string.Format(ErrorMessages.OutOfStock_UnknownItem, id));
                }
            }
        }

        /// <summary>
        /// Records the analytics event first, then shows the popup variant that lists items when
        /// names are given, or the variant without items otherwise. It returns the dialog's result.
        /// </summary>
        internal async Task<PopupDialogResult> ShowOutOfStockPopup(string errorCode, string items = null)
        {
            AnalyticsServiceHelper.TrackPopup(PromptType.Warning, SpecificPromptType.OutOfStock);

            OutOfStockPopupPage popupPage;

            if (!string.IsNullOrEmpty(items))
            {
                popupPage = new OutOfStockPopupPage(ErrorMessages.General_ServiceProviderErrorMessage_ORDR_3008_3047_MENU_3017,
                                                     errorCode,
                                                     ErrorMessages.General_ServiceProviderErrorMessage_ORDR_3008_3047_MENU_3017_Continue,
                                                     items);
            }
            else
            {
                popupPage = new OutOfStockPopupPage(ErrorMessages.General_ServiceProviderErrorMessage_ORDR_3008_3047_MENU_3017_No_Items,
                                                     errorCode);
            }

            return await popupPage.ShowDialogAsync();
        }

        /// <summary>
        /// These getters read nullable ints from the remote-order presentation settings and fall
        /// back to Transparent when any part of the chain is missing. The (uint) cast keeps the
        /// bits, so a negative stored value such as -1 becomes 0xFFFFFFFF.
        /// </summary>
        public Color GetDefaultBackgroundColor() => ApplicationModel.Instance?.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.BackgroundColor is int color ? Color.FromUint((uint)color) : Color.Transparent;
        public Color GetDefaultShadowColor() => ApplicationModel.Instance?.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.ShadowColor is int color ? Color.FromUint((uint)color) : Color.Transparent;
        public Color GetDefaultTextColor() => ApplicationModel.Instance?.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.TextColor is int color ? Color.FromUint((uint)color) : Color.Transparent;
        public Color GetDefaultAltTextColor() => ApplicationModel.Instance?.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.AltTextColor is int color ? Color.FromUint((uint)color) : Color.Transparent;
        public Color GetDefaultPrimaryActionColor() => ApplicationModel.Instance?.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.PrimaryActionColor is int color ? Color.FromUint((uint)color) : Color.Transparent;
        public Color GetDefaultPrimaryActionTextColor() => ApplicationModel.Instance?.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.PrimaryActionTextColor is int color ? Color.FromUint((uint)color) : Color.Transparent;

        /// <summary>
        /// Each setter prefers the given value and falls back to the matching configured default
        /// through SetColor.
        /// </summary>
        public Color SetBackgroundColor(int? backgroundColor) => SetColor(backgroundColor, GetDefaultBackgroundColor());
        public Color SetShadowColor(int? shadowColor) => SetColor(shadowColor, GetDefaultShadowColor());
        public Color SetTextColor(int? textColor) => SetColor(textColor, GetDefaultTextColor());
        public Color SetAltTextColor(int? altTextColor) => SetColor(altTextColor, GetDefaultAltTextColor());
        public Color SetPrimaryActionColor(int? primaryActionColor) => SetColor(primaryActionColor, GetDefaultPrimaryActionColor());
        public Color SetPrimaryActionTextColor(int? primaryActionTextColor) => SetColor(primaryActionTextColor, GetDefaultPrimaryActionTextColor());

        /// <summary>
        /// Returns defaultColor for null, for 0, or for a value whose converted colour equals
        /// Color.Transparent. Otherwise it returns the converted colour.
        /// </summary>
        public Color SetColor(int? assignedColor, Color defaultColor)
        {
            if (assignedColor is int number)
            {
                Color color = Color.FromUint((uint)number);

                // Because of the number == 0 test, a value of 0 always selects the default, even
                // before the colour is compared with Transparent.
                return number == 0 || color == Color.Transparent ? defaultColor : color;
            }
            else
                return defaultColor;
        }
        #endregion
    }
}
