/*
 * Serves as the base page for the app's views. Its constructor sets up the XAML content and a form
 * field helper. It applies StatusBarTheme to the status bar each time the page appears, and again
 * when the bound value changes while the page is visible. Dispose runs the OnUnload hook once and
 * then clears BindingContext, swallowing errors from both steps. ValidationFocus walks nested
 * StackLayouts under "ValidationForm" to focus the first field whose trigger label shows text.
 * Back handling lets an open popup act first, and otherwise navigates back when the navigation
 * stack holds more than one page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.Core;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PageAnimations;
using Simplicity.UI.XF;


namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasePage : AnimatedContentPage, IDisposable
    {

        #region BindableProperties

        /// <summary>
        /// Defaults to UITheme.Default, binds one way and calls StatusBarThemeChanged whenever the
        /// stored value changes.
        /// </summary>
        public static readonly BindableProperty StatusBarThemeProperty = BindableProperty.Create("StatusBarTheme", typeof(UITheme), typeof(BasePage), UITheme.Default, BindingMode.OneWay, null, StatusBarThemeChanged, null, null);

        #endregion

        /// <summary>
        /// Rebuilt from scratch on each ValidationFocus call; it holds the fields with non-empty
        /// error labels in traversal order.
        /// </summary>
        List<VisualElement> m_validationList;
        /// <summary>
        /// Field initializers run before the constructor body, so ApplicationModel.Instance must
        /// already exist when any page is created.
        /// </summary>
        protected string m_ResourceAssemblyName = ApplicationModel.Instance.ResourceAssemblyName;
        private PriroTix.UI.Helpers.FormFieldHelper m_formFieldHelper;

        public IList<View> BasePageContent => BaseContentGrid.Children;
        public BasePage()
        {
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            // This must run before BasePageContent is read, because BaseContentGrid is created by
            // the XAML.
            InitializeComponent();
            m_formFieldHelper = new PriroTix.UI.Helpers.FormFieldHelper();

        }

        #region Dispose Implementation

        private bool m_IsDisposed;

        /// <summary>
        /// The m_IsDisposed guard makes this body run only once. OnUnload and the BindingContext
        /// reset each sit in their own try, so a failure in one still lets the other run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                }

                try
                {
                    OnUnload();
                }
                catch
                {
                    // Eat all errors.
                }

                // Allows the view model to be garbage collected
                try
                {
                    BindingContext = null;
                }
                catch (Exception)
                {
                    // This can blow up because a command might be trying to reference the view models.
                }             
                // Set even if both steps above threw, so later Dispose calls do nothing.
                m_IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Lets subclasses and OnStatusBarThemeChanged skip work after disposal.
        /// </summary>
        protected bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        protected PriroTix.UI.Helpers.FormFieldHelper FormFieldHelper
        {
            get { return m_formFieldHelper; }
        }

        #endregion

        /// <summary>
        /// Determines the color of the status bar text to match the UI.
        /// </summary>
        public UITheme StatusBarTheme
        {
            get { return (UITheme)GetValue(StatusBarThemeProperty); }
            set { SetValue(StatusBarThemeProperty, value); }
        }

        /// <summary>
        /// Invokes when the value of the <see cref="StatusBarThemeProperty"/> has changed.
        /// </summary>
        static void StatusBarThemeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BasePage)?.OnStatusBarThemeChanged((UITheme)oldValue, (UITheme)newValue);
        }

        /// <summary>
        /// Invokes when the value of the <see cref="StatusBarThemeProperty"/> has changed.
        /// </summary>
        void OnStatusBarThemeChanged(UITheme oldValue, UITheme newValue)
        {
            // Hidden or disposed pages don't touch the status bar; a hidden page gets its theme
            // applied later by OnAppearing.
            if (IsVisible && !IsDisposed && oldValue != newValue)
                StatusBarHelper.SetTextColor(newValue);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reapplies the theme on every appearance, even when the value hasn't changed, which
            // the change callback alone would skip.
            StatusBarHelper.SetTextColor(StatusBarTheme);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
        }

        /// <summary>
        /// Hook for subclasses, called at most once from Dispose; any exception it throws is
        /// swallowed there.
        /// </summary>
        protected virtual void OnUnload()
        {
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page always clears IsBusy, so a busy state can't outlive the page.
            IsBusy = false;

        }

        /// <summary>
        /// Only children whose runtime type name is exactly "StackLayout" and whose StyleClass is
        /// not null are examined, and only the first style class counts. There are three shapes: a
        /// ValidationGroupLayout holding ValidationInnerGroupLayouts that hold item layouts, a
        /// ValidationInnerGroupLayout holding item layouts, or a layout passed straight to
        /// FindValidationErrors. Any exception, such as a missing "ValidationForm", an empty
        /// StyleClass or a failed cast, is swallowed and focus stays unchanged.
        /// </summary>
        public void ValidationFocus()
        {
            try
            {

                m_validationList = new List<VisualElement>();

                var validationStack = this.FindByName<StackLayout>("ValidationForm");

                foreach (var group in validationStack.Children)
                {
                    // Comparing type names means subclasses of StackLayout are not treated as
                    // layouts here.
                    var name = group.GetType().Name;
                    //StackLayout
                    if (name == "StackLayout" && group.StyleClass != null)
                    {
                        //find styleClass = ValidationGroupLayout
                        if (group.StyleClass[0] == "ValidationGroupLayout")
                        {
                            foreach (var group2 in ((StackLayout)group).Children)
                            {
                                var name2 = group2.GetType().Name;
                                //StackLayout
                                if (name2 == "StackLayout" && group2.StyleClass != null)
                                {
                                    if (group2.StyleClass[0] == "ValidationInnerGroupLayout")
                                    {
                                        foreach (var group3 in ((StackLayout)group2).Children)
                                        {
                                            //StackLayout
                                            var name3 = group3.GetType().Name;
                                            if (name3 == "StackLayout" && group3.StyleClass != null)
                                            {
                                                FindValidationErrors(group3);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (group.StyleClass[0] == "ValidationInnerGroupLayout")
                        {
                            foreach (var group2 in ((StackLayout)group).Children)
                            {
                                //StackLayout
                                var name2 = group2.GetType().Name;
                                if (name2 == "StackLayout" && group2.StyleClass != null)
                                {
                                    FindValidationErrors(group2);
                                }
                            }
                        }
                        else
                        {
                            FindValidationErrors(group);
                        }
                    }
                }
                // Example: two item layouts whose trigger labels read "" and "Required" leave one
                // entry, so the second field gets focus.
                if (m_validationList.Any())
                    m_validationList[0].Focus();

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only layouts whose first style class is ValidationItemLayout are handled. Among their
        /// children, the last ValidationField and the last ValidationTrigger win. The field is
        /// recorded only when both exist and the trigger label's text is non-empty. The casts to
        /// StackLayout and Label throw on other types, and that exception ends the whole
        /// ValidationFocus walk through its catch.
        /// </summary>
        private void FindValidationErrors(View child)
        {
            if (child.StyleClass[0] == "ValidationItemLayout")
            {
                VisualElement validationField = null;
                Xamarin.Forms.Label label = null;

                foreach (var item in ((StackLayout)child).Children)
                {
                    if (item.StyleClass != null)
                    {
                        if (item.StyleClass[0] == "ValidationField")
                        {
                            validationField = item;
                        }
                        if ((item.StyleClass[0] == "ValidationTrigger"))
                        {
                            label = (Xamarin.Forms.Label)item;
                        }
                    }
                }
                if (label != null && validationField != null)
                {
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        m_validationList.Add(validationField);
                    }
                }
            }
        }

        /// <summary>
        /// Pops a page only when MainPage's navigation stack has more than one page and no popup is
        /// open. Only then is e.Handled set, so the caller can see when nothing happened.
        /// </summary>
        public virtual void BackButtonTapped(HandledEventArgs e)
        {
            var navigationStack = Application.Current.MainPage.Navigation.NavigationStack;

            if (navigationStack.Count > 1)
            {
                if (PopupNavigation.Instance.PopupStack.Count < 1)
                {
                    NavigationHelper.GoBack(true);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// By default the left toolbar button behaves like the back button.
        /// </summary>
        public virtual void LeftButtonTapped(HandledEventArgs e)
        {
            this.BackButtonTapped(e);
        }

        /// <summary>
        /// Does nothing by default; pages that show a right button override this.
        /// </summary>
        public virtual void RightButtonTapped(HandledEventArgs e)
        {
        }

        /// <summary>
        /// The hardware back button first goes to the top popup when one is open. The method then
        /// returns true so the page itself isn't popped, even when that popup isn't an IPopup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool handleBackButtonPress = PopupNavigation.Instance.PopupStack.Count > 0;
            if (handleBackButtonPress)
            {
                if (PopupNavigation.Instance.PopupStack.Last() is IPopup popup)
                    popup.BackAction();

            }
            // The base handler runs only when no popup is open.
            return handleBackButtonPress || base.OnBackButtonPressed();
        }
       
        private void DevClearButton_Clicked(object sender, EventArgs e)
        {


        }
        private async void SetMenuId_Clicked(object sender, EventArgs e)
        {

        }


        private async void GetMenuId_Clicked(object sender, EventArgs e)
        {

        }

        private async void FakeLogoutButton_Clicked(object sender, EventArgs e)
        {
        }

        private void ShowConfirmationButton_Clicked(object sender, EventArgs e)
        {

        }
    }
}
