/*
 * Builds the address a web view page should show and exposes it together with a page title. The
 * title comes from a resource keyed by the page name, falling back to the name itself. The URL is
 * either a caller-supplied address or a configured template whose {Domain-key} placeholder is
 * replaced by a configured host name. For hand-off pages, when the app state has a token, a
 * transfer token is fetched, URL-encoded and formatted into the URL's {0} slot; otherwise that
 * slot is filled with an empty string.
 */
using System;
using System.Threading.Tasks;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Forms;
using System.Text.RegularExpressions;
using System.Web;
using PriroTix.UI.Helpers;
using System.Linq;

namespace PriroTix.UI.ViewModels
{
    public class WebViewViewModel : BaseViewModel
    {
        private string m_SourceUrl;
        private string m_Title;

        /// <summary>
        /// A non-empty m_DynamicUrl replaces the configured lookup entirely. m_Parameter applies
        /// only to web view templates.
        /// </summary>
        private string m_DynamicUrl = null;
        private string m_Parameter = null;

        public WebViewViewModel(string page, bool handOffToSite = false)
        {
            LoadWebview(page, handOffToSite);
        }

        public WebViewViewModel(string page, string dynamicUrl = "", string parameter = "")
        {
            // This overload never hands off, so the URL's {0} slot ends up empty unless
            // m_Parameter has already filled it.
            m_DynamicUrl = dynamicUrl;
            m_Parameter = parameter;
            LoadWebview(page);
        }

        public WebViewViewModel(string title, string url, bool handOffToSite)
        {
            // Here the first argument is a title. Because url is set, GetSourceUrl skips the
            // configured lists, and the title is used only for the resource lookup and its
            // fallback.
            m_DynamicUrl = url;
            LoadWebview(title, handOffToSite);
        }

        private async void LoadWebview(string page, bool handOffToSite = false)
        {
            // Looks up "<page>_Title"; for example, page "Terms" reads "Terms_Title". A missing
            // resource falls back to the raw page name.
            Title = AppResources.WebViewPage.ResourceManager.GetString($"{page}_Title") ?? page;
            IsBusy = true;

            // SourceUrl stays unset until GetSourceUrl completes, including any transfer-token
            // request.
            SourceUrl = await GetSourceUrl(page, handOffToSite);
        }

        public string SourceUrl
        {
            get => m_SourceUrl;
            set
            {
                m_SourceUrl = value;
                OnPropertyChanged(nameof(SourceUrl));
            }
        }

        public string Title
        {
            get => m_Title;
            set
            {
                m_Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private async Task<string> GetSourceUrl(string page, bool handOffToSite = false)
        {
            ApplicationState appState = VerifyValidAppState();

            string sourceUrl;
            if (string.IsNullOrEmpty(m_DynamicUrl))
            {
                // Hand-off templates are used only when a token exists. Otherwise the page name is
                // looked up in the web view list instead.
                if (handOffToSite && !string.IsNullOrEmpty(appState?.Token))
                {
                    // Get the url resource
                    string resourceUrl = Core.Config.AppSettings.HandOffUrls.FirstOrDefault(x => x.Name == page).Url;

                    // Get the domain fqdn
                    string key = GetDomainKeyFromResource(resourceUrl);
                    string domainName = GetDomainName(key);

                    // Replace the domain token with the fqdn
                    sourceUrl = resourceUrl.Replace("{Domain-" + key + "}", domainName);
                }
                else
                {
                    // Get the url resource
                    string resourceUrl = Core.Config.AppSettings.WebViewUrls.FirstOrDefault(x => x.Name == page).Url;

                    // Get the domain fqdn
                    string key = GetDomainKeyFromResource(resourceUrl);
                    string domainName = GetDomainName(key);

                    // Replace the domain token with the fqdn
                    sourceUrl = resourceUrl.Replace("{Domain-" + key + "}", domainName);

                    // Format for a sevice parameter
                    if (!string.IsNullOrEmpty(m_Parameter))
                    {
                        // Fills the template's {0} slot with the parameter, so the later Format
                        // call finds no slot to fill.
                        sourceUrl = string.Format(sourceUrl, m_Parameter);
                    }
                }
            }
            else
            {
                sourceUrl = m_DynamicUrl;
            }

            // check if its the default site card hand off page
            if (handOffToSite && !string.IsNullOrEmpty(appState?.Token))
            {
                // get the transfer token if accessing a handoff url
                string transferToken = await GetTransferTokenAsync();
                // The token is encoded so its characters cannot break the URL. A null token stays
                // null and formats as empty.
                string encodedToken = HttpUtility.UrlEncode(transferToken);
                sourceUrl = string.Format(sourceUrl, encodedToken);
            }
            else
            {
                // Clear any handoff tokens
                sourceUrl = string.Format(sourceUrl, string.Empty);
            }

            return sourceUrl;
        }

        /// <summary>
        /// Returns an empty string when the key has no configured entry or its Fqdn is null, so the
        /// placeholder is replaced with nothing.
        /// </summary>
        private string GetDomainName(string key)
        {
            string domainNameSuffix = string.Empty;
            Core.DomainName domainName = Core.Config.AppSettings.DomainNames.FirstOrDefault(x => x.Name == key);
            if (domainName != null)
            {
                domainNameSuffix = domainName.Fqdn ?? string.Empty;
            }
            return domainNameSuffix;
        }

        private string GetDomainKeyFromResource(string resourceUrl)
        {
            // The lazy match takes only the first token; for example, "{Domain-Api}/v1" yields
            // "Api". With no token the key is empty, and the Replace calls then look for
            // "{Domain-}".
            string regexPattern = @"{Domain-(.*?)}";
            Match domainGroup = Regex.Match(resourceUrl, regexPattern);
            return domainGroup.Success ? domainGroup.Groups[1]?.Value : string.Empty;
        }

        /// <summary>
        /// Returns an empty string when there is no token or a call fails, and null when a
        /// successful response has no data. On an error response it shows a popup and navigates
        /// back, but the caller still formats whatever is returned into the URL.
        /// </summary>
        private async Task<string> GetTransferTokenAsync()
        {
            string transferToken = string.Empty;
            
            Request request = new Request();

            try
            {
                ApplicationState appState = VerifyValidAppState();
                // The configured trust id is sent only after passing through GetHashValue.
                string hashedTrustId = GetHashValue(Core.Config.AppSettings.TransferTokenTrustId);
                HandoffTokenRequest requestModel = new HandoffTokenRequest
                {
                    TrustID = hashedTrustId,
                };

                DataResponse<HandoffTokenResponse> result = null;
                // Without a token no request is sent and result stays null, which the ?. and null
                // checks below allow for.
                if (!string.IsNullOrEmpty(appState?.Token))
                {
                    result = await request.GetTransferToken(
                            appState.Token, requestModel, CancellationSource.Token);
                }

                if (await VerifyServiceResponse(result))
                {
                    if (result?.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.Webview, ApiEndpoint.GetTransferToken, result.Data != null, result.ErrorCode, result.StatusCode);
                        transferToken = result.Data?.TransferToken;
                    }
                    else if (result != null)
                    {
                        NotBusy();
                        // Error dialog and action
                        AnalyticsServiceHelper.TrackApiError(PageType.Webview, ApiEndpoint.GetTransferToken, result.ErrorCode, result.StatusCode);
                        await PopupMessage.Error(result.ErrorCode, (int) result.StatusCode, PageType.Webview, result.ErrorDetail, result.ErrorDescription);
                        await BackPreviousPageAsync();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                    await BackPreviousPageAsync();
                }
            }
            catch (ConnectivityException)
            {
                await PopupMessage.ConnectionError();
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Webview);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Webview);
                await BackPreviousPageAsync();
            }

            return transferToken;
        }
    }
}
