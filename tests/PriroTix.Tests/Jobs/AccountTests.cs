/*
 * Drives the whole app through PhoneApp, which finds controls by the text they show, and checks
 * each result against the server's Store. xUnit builds a new instance of the class for each test,
 * so each test gets its own PhoneApp, and Dispose ends it afterwards. Most steps after a tap or a
 * typed field rely on WaitFor, WaitForText or WaitUntil, because the app's work finishes after the
 * call returns. The helpers at the end read accounts under Store.Sync and repeat the menu paths
 * and registration steps that several tests share.
 */
using System;
using System.Linq;
using PeltebexApi;
using PhoneHost;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Views;
using Simplicity.UI.XF.Popup;
using Xunit;
using Strings = PriroTix.AppResources;

namespace PriroTix.Tests.Jobs
{
    /// <summary>The account jobs, from sign-in to deleting the account.</summary>
    public class AccountTests : IDisposable
    {
        private readonly PhoneApp m_Phone = new PhoneApp();

        public void Dispose()
        {
            m_Phone.Dispose();
        }

        /// <summary>
        /// The first seeded account with RegistrationComplete set; its Password is the plain text
        /// that the sign-in form takes.
        /// </summary>
        private SeedAccount Member => m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete);

        /// <summary>The server's account for this e-mail, if any.</summary>
        private Account Find(string email)
        {
            // Gives null when no account has this e-mail; the registration and deletion tests
            // check for that.
            lock (m_Phone.Store.Sync)
                return m_Phone.Store.FindByEmail(email);
        }

        /// <summary>Whether the server takes this token as a member's sign-in.</summary>
        private bool SignedIn(string token)
        {
            // Authenticate gives null for a token the server does not accept, so this turns false
            // once the token is revoked.
            lock (m_Phone.Store.Sync)
                return m_Phone.Store.Authenticate(token) != null;
        }

        [Fact]
        public void SignInRefusesAnEmptyEmailAndAWrongPasswordThenOpensHome()
        {
            m_Phone.Start();
            m_Phone.Tap(Strings.LandingPage.Login);
            m_Phone.WaitFor<LoginPage>();

            // Submitting with both fields empty gives an inline message, and the empty PopupStack
            // shows that the refusal is not a popup.
            m_Phone.Tap(Strings.LoginPage.Submit);
            m_Phone.WaitForText(Strings.LoginPage.ValidationMessage_EmailRequired);
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            m_Phone.Type(Strings.LoginPage.Email, Member.Profile.Email);
            m_Phone.Type(Strings.LoginPage.Password, "not-the-password");
            // No Submit tap follows the two fields; the server's 401 text is the next thing waited
            // for, and it is closed with its OK button.
            m_Phone.WaitForText(Strings.ErrorMessages.Login_StatusCodeMessage_401);
            m_Phone.Tap(Strings.ErrorMessages.Button_OK);
            LoginPage login = m_Phone.WaitFor<LoginPage>();
            // The refused sign-in ends its busy state after showing the message; a retry before it is ignored.
            m_Phone.WaitUntil(() => !((BaseViewModel)login.BindingContext).IsBusy, "the refused sign-in to end");

            // The password field is found by the masked text it now shows, one '*' for each typed
            // character, and its content is replaced with the real password.
            m_Phone.Type(new string('*', "not-the-password".Length), Member.Password);
            m_Phone.WaitFor<HomePage>();
            // The token stored in the app's state must be one the server accepts; reaching the
            // home page alone is not enough.
            Assert.True(SignedIn(ApplicationStateHelper.GetState().Token));
        }

        [Fact]
        public void HomeAfterAResumeRenewsATokenDueForRefresh()
        {
            m_Phone.Start();
            HomePage home = m_Phone.SignIn(Member);
            // Waiting for the home view model's IsBusy to clear lets the home page finish loading
            // before the token's age is changed.
            m_Phone.WaitUntil(() => !((BaseViewModel)home.BindingContext).IsBusy, "home to load");
            ApplicationState state = ApplicationStateHelper.GetState();
            string token = state.Token;
            // A day on: the sign-in is older than the app's refresh interval.
            state.TokenReceived = DateTime.Now.AddHours(-Config.AppSettings.APIConfig.RefreshTokenIntervalInHours - 1);

            // The app goes to the background and back, then Home is opened again from More, the
            // path on which the renewed token is looked for.
            m_Phone.Sleep();
            m_Phone.Resume();
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.Tap(Strings.Menu.Home);
            // Waits until the stored token differs from the one kept before; the check after it
            // confirms the server took the new one.
            m_Phone.WaitUntil(() => ApplicationStateHelper.GetState().Token != token, "a renewed token");
            Assert.True(SignedIn(ApplicationStateHelper.GetState().Token));
        }

        [Fact]
        public void SignOutFromMoreAfterConfirmingClearsTheSignInAndShowsLanding()
        {
            m_Phone.Start();
            m_Phone.SignIn(Member);
            string token = ApplicationStateHelper.GetState().Token;

            m_Phone.Tap(Strings.Menu.More);
            m_Phone.WaitFor<MenuMorePage>();
            m_Phone.Tap(Strings.Menu.Logout);
            m_Phone.WaitForText(Strings.Menu.Logout_Message);
            // The second tap is the confirm button of the message, which carries the same Logout
            // text as the menu entry.
            m_Phone.Tap(Strings.Menu.Logout);

            m_Phone.WaitFor<LandingPage>();
            // This is a wait, because the landing page may show before the server has dropped the
            // token.
            m_Phone.WaitUntil(() => !SignedIn(token), "the server's word the token is revoked");
            // GetState may give null after sign-out, so Token is read through ?.
            Assert.Null(ApplicationStateHelper.GetState()?.Token);
            // A new start with no stored sign-in must open the landing page, not home.
            m_Phone.Start();
            m_Phone.WaitFor<LandingPage>();
        }

        [Fact]
        public void RegisteringThroughTheFourStepsCreatesTheMemberAndOpensHome()
        {
            m_Phone.Start();
            // Day "05" is passed in; Register fixes the month at 06 and the year at 1990, which
            // the birth-date check below expects back.
            Register("Ann", "0412 000 111", "ann.smith@example.com", "05", "Secret#123");

            m_Phone.WaitFor<HomePage>();
            Account account = Find("ann.smith@example.com");
            // DateOfBirth is nullable, and .Date drops any time part, so only the day is compared.
            Assert.Equal(("Ann", "Smith", new DateTime(1990, 6, 5)), (account.Profile.FirstName, account.Profile.LastName, account.Profile.DateOfBirth?.Date));
            Assert.True(SignedIn(ApplicationStateHelper.GetState().Token));
            // The card number the server gave the new account is the one kept in the app's state.
            Assert.Equal(account.CardNumber, ApplicationStateHelper.GetState().CardNumber);
        }

        [Fact]
        public void RegisteringAnEmailAlreadyRegisteredIsRefusedWithTheServersError()
        {
            m_Phone.Start();
            // Accounts are counted before registering, to show that the refused registration added
            // none.
            int accounts = m_Phone.Store.Accounts.Count();

            Register("Ann", "0412 000 111", Member.Profile.Email, "05", "Secret#123");

            // The refusal for an e-mail already in use is the text under key
            // General_ErrorCodeMessage_22071; after OK the app stays on step 4.
            m_Phone.WaitForText(Strings.ErrorMessages.ResourceManager.GetString("General_ErrorCodeMessage_22071"));
            m_Phone.Tap(Strings.ErrorMessages.Button_OK);
            m_Phone.WaitFor<RegistrationPage4>();
            Assert.Equal(accounts, m_Phone.Store.Accounts.Count());
        }

        [Fact]
        public void EachRegistrationStepRefusesWhatItsRulesDoNotAllow()
        {
            m_Phone.Start();
            m_Phone.Tap(Strings.LandingPage.Register);
            m_Phone.WaitFor<RegistrationPage1>();
            // Continue with nothing typed shows the given-name message; once both names are typed
            // the page moves on with no second Continue tap.
            m_Phone.Tap(Strings.RegisterPage.Continue);
            m_Phone.WaitForText(Strings.RegisterPage.Validation_GivenName_Required);
            m_Phone.Type(Strings.RegisterPage.FirstName_Placeholder, "Ann");
            m_Phone.Type(Strings.RegisterPage.LastName_Placeholder, "Smith");
            m_Phone.WaitFor<RegistrationPage2>();

            // A two-digit phone number and an e-mail without a domain are both refused at once;
            // the phone message comes from the EditProfilePage resources.
            m_Phone.Type(Strings.RegisterPage.PhoneNumber_Placeholder, "12");
            m_Phone.Type(Strings.RegisterPage.Email_Placeholder, "ann.smith");
            m_Phone.Tap(Strings.RegisterPage.Continue);
            m_Phone.WaitForText(Strings.RegisterPage.Validation_Email_Invalid);
            m_Phone.WaitForText(Strings.EditProfilePage.Validation_PhoneNumber_Invalid);
            // Fields are found again by the text now in them, "12" and "ann.smith", and that text
            // is replaced.
            m_Phone.Type("12", "0412 000 111");
            m_Phone.Type("ann.smith", "ann.smith@example.com");
            m_Phone.Tap(Strings.RegisterPage.Continue);
            m_Phone.WaitFor<RegistrationPage3>();

            // One day short of the minimum age: today minus MinimumAge years plus one day, as "dd
            // MM yyyy", so the Substring offsets 0, 3 and 6 pick out the day, month and year. A
            // minimum of 18, for example, gives a birthday 18 years ago tomorrow.
            string tooYoung = DateTime.Today.AddYears(-Config.AppSettings.MinimumAge).AddDays(1).ToString("dd MM yyyy");
            m_Phone.Type(Strings.RegisterPage.DOB_Day_Placeholder, tooYoung.Substring(0, 2));
            m_Phone.Type(Strings.RegisterPage.DOB_Month_Placeholder, tooYoung.Substring(3, 2));
            m_Phone.Type(Strings.RegisterPage.DOB_Year_Placeholder, tooYoung.Substring(6));
            m_Phone.WaitForText(string.Format(Strings.RegisterPage.Validation_DOB_MinimumAge_Invalid, Config.AppSettings.MinimumAge));
            // The age message keeps the user on step 3; changing only the year to 1990 then lets
            // the page move on to step 4.
            Assert.IsType<RegistrationPage3>(PhonePlatform.CurrentPage);
            m_Phone.Type(tooYoung.Substring(6), "1990");
            m_Phone.WaitFor<RegistrationPage4>();

            // A password the requirements refuse and the terms box left unticked each show a
            // message, and no account is created.
            m_Phone.Type(Strings.LoginPage.Password, "secret123");
            m_Phone.Tap(Strings.RegisterPage.SignUp);
            m_Phone.WaitForText(Strings.ResetPasswordPage.Validation_Password_Requirements);
            m_Phone.WaitForText(Strings.RegisterPage.Validation_TermsAndConditions_Required);
            Assert.Null(Find("ann.smith@example.com"));
        }

        [Fact]
        public void SigningInWithAnIncompleteProfileCompletesItAndShowsTheCard()
        {
            // The first seeded account without RegistrationComplete; signing in with it opens
            // CompleteRegistrationPage instead of home.
            SeedAccount incomplete = m_Phone.Store.Data.Accounts.First(a => !a.RegistrationComplete);
            m_Phone.Start();
            m_Phone.Tap(Strings.LandingPage.Login);
            m_Phone.Type(Strings.LoginPage.Email, incomplete.Profile.Email);
            m_Phone.Type(Strings.LoginPage.Password, incomplete.Password);
            CompleteRegistrationPage page = m_Phone.WaitFor<CompleteRegistrationPage>();
            m_Phone.WaitUntil(() => !((BaseViewModel)page.BindingContext).IsBusy, "the profile to load");
            // The e-mail on screen shows that the profile is in the form before any field is
            // filled.
            m_Phone.WaitForText(incomplete.Profile.Email);

            // Labelled fields without a placeholder are reached through TypeUnder; country, birth
            // year and gender are found by their placeholder text instead.
            TypeUnder(Strings.EditProfilePage.Firstname, "Ivy");
            TypeUnder(Strings.EditProfilePage.Lastname, "Brown");
            TypeUnder(Strings.EditProfilePage.PhoneNumber, "0412 555 666");
            TypeUnder(Strings.EditProfilePage.MobileNumber, "0412 555 666");
            m_Phone.Type(Strings.EditProfilePage.Country_Placeholder, "Australia");
            m_Phone.Type(Strings.RegisterPage.DOB_Year_Placeholder, "1990");
            // The gender picker shows PleaseSelect until a choice is made, and it is set by typing
            // the option's text into it.
            m_Phone.Type(Strings.EditProfilePage.PleaseSelect, Strings.EditProfilePage.Gender_Female);
            TypeUnder(Strings.EditProfilePage.PostCode, "2000");
            m_Phone.Tap(Strings.RegisterPage.SignUp);

            m_Phone.WaitFor<HomePage>();
            Account account = Find(incomplete.Profile.Email);
            Assert.True(account.RegistrationComplete);
            Assert.Equal(("Ivy", "Brown", "Australia"), (account.Profile.FirstName, account.Profile.LastName, account.Profile.Country));
            // Completing the profile gets the account a card from the server, and the app's state
            // holds the same number.
            Assert.NotNull(account.CardNumber);
            Assert.Equal(account.CardNumber, ApplicationStateHelper.GetState().CardNumber);
        }

        [Fact]
        public void AForgottenPasswordIsResetThroughTheLinkOnceAndTheNewOneSignsIn()
        {
            m_Phone.Start();
            m_Phone.Tap(Strings.LandingPage.Login);
            m_Phone.Tap(Strings.LoginPage.ForgotPassword);
            m_Phone.WaitFor<ForgottenPasswordPage>();
            m_Phone.Type("Email", Member.Profile.Email);
            m_Phone.Tap(Strings.ForgottenPassword.Continue);
            m_Phone.WaitForText(string.Format(Strings.ForgottenPassword.PasswordChangeRequestSent, Member.Profile.Email));
            string rsn;
            // The reset key is read from the server's store; Single also asserts that exactly one
            // reset request was made.
            lock (m_Phone.Store.Sync)
                rsn = m_Phone.Store.ResetRequests.Single().Key;

            // Opening the app with this link leads to ResetPasswordPage; the same link is opened
            // again below to show that the key works only once.
            Uri link = new Uri($"{m_Phone.Origin}/ul/reset-password?rr={rsn}");
            m_Phone.Start(link);
            m_Phone.WaitFor<ResetPasswordPage>();
            m_Phone.Type(Strings.LoginPage.Password, "NewSecret#1");
            // Typing the new password is enough to reach the success message; no submit tap is
            // made.
            m_Phone.WaitForText(Strings.ResetPasswordPage.UpdateSuccessMessage);
            m_Phone.Tap(Strings.ErrorMessages.Button_OK);
            m_Phone.WaitFor<LoginPage>();
            m_Phone.Type(Strings.LoginPage.Email, Member.Profile.Email);
            m_Phone.Type(Strings.LoginPage.Password, "NewSecret#1");
            m_Phone.WaitFor<HomePage>();
            // Login gives null for the old password, so the reset replaced it.
            lock (m_Phone.Store.Sync)
                Assert.Null(m_Phone.Store.Login(Member.Profile.Email, Member.Password));

            // The used key draws error 25076 when the link is opened a second time.
            m_Phone.Start(link);
            m_Phone.WaitFor<ResetPasswordPage>();
            m_Phone.Type(Strings.LoginPage.Password, "Another#22");
            m_Phone.WaitForText(Strings.ErrorMessages.General_ErrorCodeMessage_25076);
        }

        [Fact]
        public void AnEditedNameAndLandlineAreSavedAndShownAfterANewStartAndAFreePhoneNumberIsRefused()
        {
            m_Phone.Start();
            m_Phone.SignIn(Member);
            OpenEditProfile();

            TypeUnder(Strings.EditProfilePage.Firstname, "Tess");
            // A free-phone number is refused; a landline is accepted.
            TypeUnder(Strings.EditProfilePage.PhoneNumber, "1800 123 456");
            // The free-phone number blocks the save with a validation message, and the server
            // still has the seeded first name, so no change was sent.
            m_Phone.Tap(Strings.EditProfilePage.SaveChanges);
            m_Phone.WaitForText(Strings.EditProfilePage.Validation_PhoneNumber_Invalid);
            Assert.Equal("Test", Find(Member.Profile.Email).Profile.FirstName);
            TypeUnder(Strings.EditProfilePage.PhoneNumber, "02 9876 5432");
            m_Phone.Tap(Strings.EditProfilePage.SaveChanges);
            m_Phone.WaitForText(Strings.EditProfilePage.UpdateSuccessMessage);
            Assert.Equal(("Tess", "02 9876 5432"), (Find(Member.Profile.Email).Profile.FirstName, Find(Member.Profile.Email).Profile.PhoneNumber));

            // A new start goes straight to home with the sign-in kept, and the form shows the
            // saved values.
            m_Phone.Start();
            m_Phone.WaitFor<HomePage>();
            OpenEditProfile();
            m_Phone.WaitForText("Tess");
            m_Phone.WaitForText("02 9876 5432");
        }

        [Fact]
        public void ChangingThePasswordNeedsTheCurrentOneAndTheNewOneSignsIn()
        {
            m_Phone.Start();
            m_Phone.SignIn(Member);
            // Nothing in the app's code leads to this page but its PageType (the page that did is not here).
            NavigationHelper.GoTo(PageType.ChangePassword);
            m_Phone.WaitFor<ChangePasswordPage>();

            m_Phone.Type(Strings.ChangePasswordPage.OldPassword_Placeholder, "Wrong#123");
            m_Phone.Type(Strings.ChangePasswordPage.NewPassword_Placeholder, "Changed#9");
            m_Phone.Type(Strings.ChangePasswordPage.ConfirmNewPassword_Placeholder, "Changed#9");
            // The wrong current password, sent with a matching new pair, is refused by the server
            // with error 25071.
            m_Phone.WaitForText(Strings.ErrorMessages.General_ErrorCodeMessage_25071);
            m_Phone.Tap(Strings.ErrorMessages.Button_OK);
            // The current-password field is found by its masked text, one '*' for each character
            // of "Wrong#123", and replaced; this time Submit is tapped.
            m_Phone.Type(new string('*', "Wrong#123".Length), Member.Password);
            m_Phone.Tap(Strings.ChangePasswordPage.Submit);
            m_Phone.WaitForText(Strings.ChangePasswordPage.UpdateSuccessMessage);

            // Both logins run under one lock, so the old password's refusal and the new one's
            // success are checked against the same store state.
            lock (m_Phone.Store.Sync)
            {
                Assert.Null(m_Phone.Store.Login(Member.Profile.Email, Member.Password));
                Assert.NotNull(m_Phone.Store.Login(Member.Profile.Email, "Changed#9"));
            }
        }

        [Fact]
        public void DeletingTheAccountRemovesItOnTheServerAndItCanNoLongerSignIn()
        {
            m_Phone.Start();
            m_Phone.SignIn(Member);
            OpenEditProfile();
            m_Phone.Tap(Strings.EditProfilePage.DeleteAccount_Button);
            m_Phone.WaitFor<DeleteAccountPage>();

            // "[ ]" is the screen text of the unticked confirmation box; it is ticked before the
            // delete button is pressed again.
            m_Phone.Tap("[ ]");
            m_Phone.Tap(Strings.EditProfilePage.DeleteAccount_Button);
            m_Phone.WaitForText(Strings.DeleteAccountPage.DeleteAccount_Completed_Message);

            // The account is gone from the server, and its old password no longer signs in.
            Assert.Null(Find(Member.Profile.Email));
            lock (m_Phone.Store.Sync)
                Assert.Null(m_Phone.Store.Login(Member.Profile.Email, Member.Password));
        }

        /// <summary>Opens the profile from More, My account, Edit my details.</summary>
        private void OpenEditProfile()
        {
            // Each tap waits for its text, so the three menu levels open in turn; the e-mail check
            // makes sure the form holds data before anything is typed.
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.Tap(Strings.Menu.MyAccount_Title);
            m_Phone.Tap(Strings.Menu.EditMyDetails);
            EditProfilePage page = m_Phone.WaitFor<EditProfilePage>();
            m_Phone.WaitUntil(() => !((BaseViewModel)page.BindingContext).IsBusy, "the profile to load");
            m_Phone.WaitForText(Member.Profile.Email);
        }

        /// <summary>Types into the first field under the label showing this text (a field with no placeholder of its own).</summary>
        private void TypeUnder(string label, string text)
        {
            ScreenItem field = null;
            // SkipWhile drops items until the label itself, and FirstOrDefault then takes the
            // first typeable item from there on. If the label is absent nothing is found and the
            // wait goes on. The assignment inside the lambda keeps the field from the try that
            // succeeded.
            m_Phone.WaitUntil(() => (field = m_Phone.Screen.Items.SkipWhile(item => item.Text != label).FirstOrDefault(item => item.CanType)) != null, $"a field under \"{label}\"");
            field.Type(text);
        }

        /// <summary>Goes through the four registration steps from the landing page, as the user does, and taps Sign up.</summary>
        private void Register(string firstName, string phone, string email, string day, string password)
        {
            // Steps 1 and 3 move on once their last field is typed; step 2 needs Continue, and
            // step 4 needs the "[ ]" terms box ticked and Sign up tapped.
            m_Phone.Tap(Strings.LandingPage.Register);
            m_Phone.Type(Strings.RegisterPage.FirstName_Placeholder, firstName);
            m_Phone.Type(Strings.RegisterPage.LastName_Placeholder, "Smith");
            m_Phone.WaitFor<RegistrationPage2>();
            m_Phone.Type(Strings.RegisterPage.PhoneNumber_Placeholder, phone);
            m_Phone.Type(Strings.RegisterPage.Email_Placeholder, email);
            m_Phone.Tap(Strings.RegisterPage.Continue);
            m_Phone.WaitFor<RegistrationPage3>();
            m_Phone.Type(Strings.RegisterPage.DOB_Day_Placeholder, day);
            m_Phone.Type(Strings.RegisterPage.DOB_Month_Placeholder, "06");
            m_Phone.Type(Strings.RegisterPage.DOB_Year_Placeholder, "1990");
            m_Phone.WaitFor<RegistrationPage4>();
            m_Phone.Type(Strings.LoginPage.Password, password);
            m_Phone.Tap("[ ]");
            m_Phone.Tap(Strings.RegisterPage.SignUp);
        }
    }
}
