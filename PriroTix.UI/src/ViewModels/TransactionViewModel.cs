/*
 * Loads the user's transaction history into an observable collection for the view to bind to,
 * starting the fetch from the constructor through BeginWorkAsync. The fetch first queues a clear
 * of the collection on the main thread. It then requests transactions with the app-state token and
 * the shared cancellation token, and either sets NoTransactionsFound or posts each returned item
 * to the main thread. A non-zero service error code shows an error popup. A cancellation that this
 * view model did not request shows a timeout popup and sets NoInternetConnection, and any other
 * exception shows a generic error and navigates back.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;

namespace PriroTix.UI.ViewModels
{
    public class TransactionViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for NoTransactionsFound; it is assigned only after a call that returns
        /// ErrorCode 0.
        /// </summary>
        bool m_NoTransactionsFound;

        public Command LoadTransactionsCommand { get; set; }
        public ObservableCollection<Models.Transaction> Transactions { get; set; }

        public TransactionViewModel()
        {
            // The collection must exist before the fetch starts, because
            // GetNornenorTransactionsAsync clears and refills this same instance rather than
            // replacing it.
            Transactions = new ObservableCollection<Models.Transaction>();
            BeginWorkAsync(GetNornenorTransactionsAsync);
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool NoTransactionsFound
        {
            get
            {
                return m_NoTransactionsFound;
            }
            set
            {
                m_NoTransactionsFound = value;
                OnPropertyChanged(nameof(NoTransactionsFound));
            }
        }

        /// <summary>
        /// Returns true on every path, including failures, so the outcome is reported only through
        /// popups, flags and the collection, never through the result.
        /// </summary>
        async Task<bool> GetNornenorTransactionsAsync()
        {
            Request request = new Request();

            try
            {
                ApplicationState appState = VerifyValidAppState();

                // With no valid app state, nothing is requested and the collection and
                // NoTransactionsFound keep their previous contents.
                if (appState != null)
                {
                    // The clear is queued on the main thread because the collection is bound to
                    // the UI, and it is queued before any of the Add calls below.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Transactions.Count > 0)
                        {
                            Transactions.Clear();
                        }
                    });

                    var getResult = await request.GetTransactionsAsync(appState.Token, CancellationSource.Token);
                    // When VerifyServiceResponse yields false, this method sets no flag and shows
                    // no popup of its own.
                    if (await VerifyServiceResponse(getResult))
                    {
                        if (getResult.ErrorCode == 0)
                        {
                            // Null Data, a null TransactionHistoryLast or a zero-length
                            // Transactions array all count as empty, and the call is tracked with
                            // success false even though ErrorCode is 0.
                            if (getResult.Data == null || getResult.Data.TransactionHistoryLast == null || getResult.Data.TransactionHistoryLast.Transactions.Length == 0)
                            {
                                AnalyticsServiceHelper.TrackApiCall(PageType.Transactions, ApiEndpoint.GetTransactions, false, getResult.ErrorCode, getResult.StatusCode);
                                NoTransactionsFound = true;
                            }
                            else
                            {
                                AnalyticsServiceHelper.TrackApiCall(PageType.Transactions, ApiEndpoint.GetTransactions, true, getResult.ErrorCode, getResult.StatusCode);
                                NoTransactionsFound = false;

                                foreach (Models.Transaction item in getResult.Data.TransactionHistoryLast.Transactions)
                                {
                                    // Each item is posted separately; the foreach variable is
                                    // fresh per iteration, so each lambda adds its own item rather
                                    // than the last one.
                                    Device.BeginInvokeOnMainThread(() => Transactions.Add(item));
                                }
                            }
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(PageType.Transactions, ApiEndpoint.GetTransactions, getResult.ErrorCode, getResult.StatusCode);
                            PopupMessage.Error(getResult.ErrorCode, (int)getResult.StatusCode, PageType.Transactions, getResult.ErrorDetail, getResult.ErrorDescription);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // The popup is skipped when the view model is disposed or its own
                // CancellationSource requested the cancel, for example after the page is left.
                if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                {
                    await PopupMessage.ConnectionTimeout();
                    NoInternetConnection = true;
                }
            }
            catch (ConnectivityException)
            {
                NoInternetConnection = true;
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.Transactions);
                await PopupMessage.Error();
                await BackPreviousPageAsync();
            }

            return true;
        }
    }
}
