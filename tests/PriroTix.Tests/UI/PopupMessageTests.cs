/*
 * Checks the text of the error popup that PopupMessage.Error shows for an error code, a status
 * code and a page. ErrorText waits for the popup, reads all its labels, answers with OK and
 * returns the last label. The test compares that label with the expected message followed by the
 * code line.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.UI
{
    public class PopupMessageTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>Shows the error popup for the codes and returns its message after answering it.</summary>
        private static string ErrorText(int errorCode, int statusCode, PageType page)
        {
            Task<PopupDialogResult> dialog = PopupMessage.Error(errorCode, statusCode, page);
            // Waiting for exactly one popup means Single below finds it.
            Assert.True(PhonePlatform.RunUntil(() => PopupNavigation.Instance.PopupStack.Count == 1, Timeout));
            PopupPage popup = PopupNavigation.Instance.PopupStack.Single();
            // Label texts are read while the popup is still shown, before OK is pressed.
            string[] texts = popup.Descendants().OfType<Xamarin.Forms.Label>().Select(label => label.Text).ToArray();

            Xamarin.Forms.Button ok = popup.Descendants().OfType<Xamarin.Forms.Button>().Single(button => button.Text == ErrorMessages.Button_OK);
            ((IButtonController)ok).SendClicked();
            Assert.True(PhonePlatform.RunUntil(() => dialog.IsCompleted, Timeout));
            Assert.Equal(PopupDialogResult.Ok, dialog.Result);

            Assert.Contains(ErrorMessages.General_ErrorMessage_Title, texts);
            return texts.Last();
        }

        [Fact]
        public void ErrorPopupShowsTheMessageForTheCodesFollowedByTheCodes()
        {
            // The popup stack is handed to PhonePlatform before the app starts, as StartApp in
            // NavigationTests does.
            PhonePlatform.PopupStack = () => PopupNavigation.Instance.PopupStack;
            PhonePlatform.StartApplication(() => new Application { MainPage = new ContentPage() });
            PhonePlatform.RunUntilIdle(Timeout);

            // A code with a message of its own, then a status code with a message for the page,
            // then no code at all: the general message with zeros.
            Assert.Equal($"{ErrorMessages.General_ErrorCodeMessage_24011}{Environment.NewLine}(Error 24011-400-{(int)PageType.TopUp})",
                ErrorText(24011, 400, PageType.TopUp));
            // The code line reads "(Error code-status-page)", with the page given as its enum
            // number; here that is 1, 401 and Login's value.
            Assert.Equal($"{ErrorMessages.Login_StatusCodeMessage_401}{Environment.NewLine}(Error 1-401-{(int)PageType.Login})",
                ErrorText(1, 401, PageType.Login));
            // int.MinValue for both codes is shown as zeros and falls back to the general message.
            Assert.Equal($"{ErrorMessages.General_ErrorMessage}{Environment.NewLine}(Error 0-0-{(int)PageType.Cart})",
                ErrorText(int.MinValue, int.MinValue, PageType.Cart));
        }
    }
}
