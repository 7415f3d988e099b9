/*
 * Builds a horizontal row of category pill buttons for the order category page and keeps the
 * vertical scroll position of its category lists across visits. When the category view's binding
 * context becomes an OrderCategoryViewModel, the page sets its background, rebuilds one pill per
 * category, tries to scroll the pill row to the selected pill, then marks matching categories as
 * selected. Scrolling either category list stores a 0–0.99 fraction in the session, and a
 * ScrollToSavedPosition message turns that fraction back into an offset. Other messages show or
 * hide the catering stack.
 */
using Peltebex.Order;
using Simplicity.Core;

using Xamarin.Forms.Internals;
using Simplicity.UI;
using Xamarin.Forms;
using System;
using Xamarin.Forms.Xaml;
using PriroTix.UI.Extensions;
using PriroTix.UI.Localisation;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Models;
using System.Linq;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    public partial class OrderCategoryPage : BasePage
    {
        /// <summary>
        /// Static, so the retry counter below is shared by every instance of this page and is reset
        /// to 0 on each binding context change.
        /// </summary>
        private static int CategoryPillRetryLimit = 3;
        private static int CategoryPillRetry = 0;

        public OrderCategoryPage()
        {
            InitializeComponent();
            OrderCategory.BindingContextChanged += OnBindingContextChanged;

            // Both scroll views feed one handler, which always measures against
            // DefaultScrollView's size.
            this.DefaultScrollView.Scrolled += CategoryPillsScrolled;
            this.BuildableCategoriesScrollView.Scrolled += CategoryPillsScrolled;

            MessagingCenter.Subscribe<FavouritesViewModel>(
                sender: this,
                message: ViewModels.Constants.MessageCenter.ShowCateringFlyout,
                callback: o => CateringStack.IsVisible = true
            );

            MessagingCenter.Subscribe<FavouritesViewModel>(
                sender: this,
                message: ViewModels.Constants.MessageCenter.HideCateringFlyout,
                callback: o => CateringStack.IsVisible = false
            );

            // Restores the saved fraction. With content 1200 high and view 800, the range is 400,
            // so a saved 0.25 gives offset 100 on both scroll views.
            MessagingCenter.Subscribe<OrderCategoryViewModel>(
                sender: this,
                message: ViewModels.Constants.MessageCenter.ScrollToSavedPosition,
                callback: o => {
                    try
                    {
                        var ScrollHeight = this.DefaultScrollView.ContentSize.Height - this.DefaultScrollView.Height;
                        var desiredOffset = Peltebex.Application.Instance.Session.CategoryScrollPosition * ScrollHeight;

                        // The scroll calls are not awaited, so the ScrollY logged next may still
                        // hold the value from before the scroll.
                        this.DefaultScrollView.ScrollToAsync(0, desiredOffset, false);
                        this.BuildableCategoriesScrollView.ScrollToAsync(0, desiredOffset, false);
                        Peltebex.Application.Instance.LogInfo("logging for scrolling", "scrolloffsetactual: " + desiredOffset + " scrollHeight: " + ScrollHeight + " offsetset to address 1: " + DefaultScrollView.ScrollY);
                    }
                    catch(Exception e)
                    {
                        Peltebex.Application.Instance.LogInfo("logging for scrolling", "scrolloffsetactual: " + Peltebex.Application.Instance.Session.CategoryScrollPosition + " scrollHeight: " + this.DefaultScrollView.ContentSize.Height
                            + " offset: " + DefaultScrollView.ScrollY + " message: " + e.Message + " stack: " + e.StackTrace
                            );
                    }
                    
                }
            );
        }

        private async void OnBindingContextChanged(object sender, EventArgs e)
        {
            if (this.OrderCategory.BindingContext is OrderCategoryViewModel vm)
            {
                // Falls back to white when the view model has no category or the category has no
                // colour.
                vm.BackgroundColor = Color.FromHex(vm.Category?.BackgroundColour ?? ("#FFFFFF"));

                CategoryPillRetry = 0;
                CreateCategoryPills();
                // Runs before the loop below marks the current category selected, so a pill not
                // yet marked is only found on a later timer retry.
                ScrollToSelectedPill();

                foreach (var category in vm.Categories.Where(cat => cat.Category?.Id == vm.Category?.Id))
                {
                    category.IsSelected = true;
                }
            }
        }
        private void CreateCategoryPills()
        {
            // Without the pill layout there is nothing to build, so the method returns without
            // touching the view model flags.
            if(PillCollection == null)
            {
                return;
            }
            PillCollection.Children.Clear();
            if (this.OrderCategory.BindingContext is OrderCategoryViewModel vm)
            {
                foreach (var categoryPillVM in vm.Categories)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError( new Exception("CategoryName: " + categoryPillVM.CategoryName ));
                    // Each pill missing an id or name reports an error, invalidates the
                    // "category_navigation" entry, sends the user to MenuPage with a bottom alert,
                    // and is then skipped. Valid pills are still added.
                    if (categoryPillVM.Category?.Id == null || categoryPillVM.CategoryName == null)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(new Exception("Null Category Pill"));
                        Peltebex.Application.Hammock.Invalidate("category_navigation");
                        Peltebex.Application.Instance.Goto<MenuPage>();
                        new Sandwich(Xamarin.Forms.Color.FromHex(Peltebex.Application.Instance.ClientConfig.ErrorBackgroundColor), Xamarin.Forms.Color.FromHex(Peltebex.Application.Instance.ClientConfig.ErrorBackgroundColor)) { AlertText = "category_navigation" }
                        .BottomAlert(Peltebex.Application.Instance.Manager.Format("sorry_content_unavailable_try_again",
                                Peltebex.Application.Instance.Manager.Get("menu_button_text"), null), 2, 10);

                        continue;
                    }
                    var vmCategory = categoryPillVM.Category ;
                    // When the "compact_mode" preference is true, the pill uses fixed neutral
                    // colours, no shadow and a 1.5 border. Otherwise its colours come from the
                    // category, with white as the background default.
                    Button pill = new Button
                    {
                        HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                        Padding = new Xamarin.Forms.Thickness(6, 2, 6, 2),
                        HeightRequest = 32,
                        Text = StripCarouselPillText(categoryPillVM.CategoryName),
                        BackgroundColor = Xamarin.Essentials.Preferences.Get("compact_mode", false) ? Color.FromHex("#FCFDFD") : Color.FromHex(vmCategory.BackgroundColour ?? ("#FFFFFF")),
                        TextColor = Xamarin.Essentials.Preferences.Get("compact_mode", false) ? Color.FromHex("#222222") : Color.FromHex(vmCategory.PillDarkTextColour),
                        HasShadow = Xamarin.Essentials.Preferences.Get("compact_mode", false) ? false : true,
                        BorderColor = (Xamarin.Essentials.Preferences.Get("compact_mode", false) ? Color.FromHex("#E0E0E0") : Color.FromHex(vmCategory.Border)),
                        BorderWidth = Xamarin.Essentials.Preferences.Get("compact_mode", false) ? 1.5 : 1,
                        Command = categoryPillVM.SelectCategoryCommand,
                        BindingContext = categoryPillVM,
                    };

                    //set the shadow style for this pill
                    pill.HasShadow = Xamarin.Essentials.Preferences.Get("compact_mode", false) ? false : true;

                    //store a reference to the pill being created so we can change the shadow
                    categoryPillVM.Pill = pill;

                    PillCollection.Children.Add(pill);

                    // The flags are overwritten for every pill, so the last pill of type Normal or
                    // Build decides them. Other types leave them unchanged.
                    if (vmCategory.CategoryType == Peltebex.NornenorSettings.Models.CategoryTypes.Normal)
                    {
                        vm.IsNonBuildableCategory = true;
                        vm.IsBuildableCategory = false;
                    }
                    else if (vmCategory.CategoryType == Peltebex.NornenorSettings.Models.CategoryTypes.Build)
                    {
                        vm.IsBuildableCategory = true;
                        vm.IsNonBuildableCategory = false;
                    }

                }
            }
        }
        private void ScrollToSelectedPill()
        {
            // Picks the first Button whose binding context is a CategoryPill with IsSelected true.
            var selectedPill = PillCollection.Children.FirstOrDefault(child => child is Button button && (button.BindingContext as CategoryPill)?.IsSelected == true);

            // Counts from 0, so the lookup is retried on timers until the counter reaches 4. After
            // that the method returns, even if a pill was found on this call.
            if (CategoryPillRetry > CategoryPillRetryLimit)
            {
                return;
            }

            if (selectedPill == null)
            {
                // One-shot timer: waits 0.2 seconds, raises the counter, then calls this method
                // again.
                Device.StartTimer(
                TimeSpan.FromSeconds(0.2),
                () =>
                {
                    try
                    {
                        Peltebex.Application.Instance.LogInfo("Category Scroll", "Attempting to scroll to the pill again");
                        CategoryPillRetry += 1;
                        ScrollToSelectedPill();
                    }
                    catch (Exception ex)
                    {
                        Peltebex.Application.Instance.LogInfo("Category Scroll", ex.Message + " Retries: " + CategoryPillRetry);
                    }


                    return false; // timer will not be repeated
                }
            );
                Peltebex.Application.Instance.LogInfo("Category Scroll", "No selected pill making it easier to find. Existing children: " + PillCollection.Children.Count);

                return;
            }

            // Scrolls the pill row horizontally to the pill's X position without animation.
            PillScrollView.ScrollToAsync(selectedPill.X, 0, false);

            Peltebex.Application.Instance.LogInfo("Category Scroll", "Pill scrolled to: " + selectedPill.X);
        }

        void CategoryPillsScrolled(object sender, Simplicity.UI.XF.ScrolledEventArgs e)
        {
            // The scrollable range is content height minus viewport height, taken from
            // DefaultScrollView whichever view raised the event.
            var maxScroll = DefaultScrollView.ContentSize.Height - DefaultScrollView.Height;
            var currentScroll = e.ScrollY;

            // At or past the bottom the fraction is capped at 0.99. This also catches a range of
            // 0, where 0 >= 0 avoids dividing by zero.
            if (currentScroll >= maxScroll)
            {
                Peltebex.Application.Instance.Session.CategoryScrollPosition = .99;
            }
            else
            {
                // For example, ScrollY 100 with range 400 stores 0.25.
                Peltebex.Application.Instance.Session.CategoryScrollPosition = (currentScroll / maxScroll);

            }

            Peltebex.Application.Instance.LogInfo(
                    "Favourites Analytics",
                    "Current scroll position on categories page.\nContent Width: "
                        + maxScroll
                        + "\nscroll position: "
                        + currentScroll
                        + "\nnumerical percentage: "
                        + Peltebex.Application.Instance.Session.CategoryScrollPosition
                        + "\nPercentage: "
                        + Peltebex.Application.Instance.Session.CategoryScrollPosition * 100
                        + "%"

                );

            
           
        }

        /// <summary>
        /// Passes the name through TrimLastOccurrence once for each of five suffixes,
        /// "_CarouselFirst" through "_CarouselFifth", in that order.
        /// </summary>
        private string StripCarouselPillText(string originalText)
        {
            // This strips out the Default Carousel text
            return originalText
                .TrimLastOccurrence("_CarouselFirst")
                .TrimLastOccurrence("_CarouselSecond")
                .TrimLastOccurrence("_CarouselThird")
                .TrimLastOccurrence("_CarouselFourth")
                .TrimLastOccurrence("_CarouselFifth");
        }
    }
}
