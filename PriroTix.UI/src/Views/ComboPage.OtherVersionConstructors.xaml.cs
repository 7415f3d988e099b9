/*
 * Sets up a combo page in one of two ways. The parameterless constructor binds a fresh
 * ComboPageViewModel and starts with default ComboPageParameters. The list-taking constructor
 * applies the given summary headers, derives the combo choice items, makes the page its own
 * binding context, and records parameters that mark the page as a choice callback holding the
 * caller's items.
 */
using Simplicity.UI.XF.Models;
using Peltebex.Order.Models;
using Peltebex.Order.Models.Enums.Food;
using Peltebex.NornenorSettings.Models;
using Peltebex.NornenorSettings.Models.Enums;
using PriroTix.AppResources;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using System.Collections.Generic;
using Simplicity.Internationalization;
using FFImageLoading.Forms;
using Peltebex.Order.Models.Enums;
using Peltebex.NornenorSettings.Models.Entities;
using Peltebex.NornenorSettings.Models.Entities.Menuboards;
using Peltebex.NornenorSettings.Models.Entities.Menuboards.Items;
using Peltebex.NornenorSettings.Models.Entities.MenuItems;
using Peltebex.NornenorSettings.Models.Entities.Sales.BundleDeal;
using Peltebex.NornenorSettings.Models.Entities.Sales.DiscountCodes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Peltebex.NornenorSettings.Models.Entities.Sales.DiscountCodes.DiscountCodeItem;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComboPage : BasePage
    {
        /// <summary>
        /// Each constructor assigns this; only the second sets IsChoiceCallback and ChoiceItems.
        /// </summary>
        private ComboPageParameters _cpp;

        public ComboPage()
        {
            // This builds the XAML-defined elements before any binding context is assigned.
            InitializeComponent();
            this.BindingContext = new ViewModels.ComboPageViewModel();
            this._cpp = new ComboPageParameters();            
        }

        public ComboPage(List<PeltebexItem> choiceItems, List<AllowedSummaryHeader> summaryHeaders)
        {
            InitializeComponent();

            // The headers reach ViewModel before BindingContext is switched to the page itself.
            this.ViewModel.ChangeSummaryHeaders(summaryHeaders);

            var comboChoiceItems = this.ViewModel.GetComboChoiceItemList(choiceItems);
            // XAML bindings then resolve against the page's own members rather than a separate
            // view model.
            BindingContext = this;

            // ChoiceItems keeps the list the caller passed in, not the result of
            // GetComboChoiceItemList.
            _cpp = new ComboPageParameters { IsChoiceCallback = true, ChoiceItems = choiceItems };
        }
    }
}
