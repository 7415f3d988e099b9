/*
 * Builds the dictionary of page and popup control templates. Construction merges the font and
 * style dictionaries, then registers each ControlTemplate under a string key with a LoadTemplate
 * delegate that builds its layout on demand. The loader objects carry parentValues (the template,
 * then this dictionary), so static resource lookups search the nearest scope first, and root,
 * which gives them the tap handlers. Navigation bars wire their taps to the two handlers here,
 * which climb the visual tree to the hosting page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using System.ComponentModel;

namespace PriroTix.UI.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlTemplates : ResourceDictionary
    {
        public ControlTemplates() => InitializeComponent();

        void InitializeComponent()
        {
            MergedDictionaries.Add(new PeltebexFontStyles());
            MergedDictionaries.Add(new Assets.Styles());

            var tabMenuTemplate = new ControlTemplate();
            ((IDataTemplate)tabMenuTemplate).LoadTemplate = CreateTabMenuLayout;
            Add("TabMenuTemplate", tabMenuTemplate);

            var navigationBarBackTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarBackTemplate).LoadTemplate = new NavigationBarBackTemplateLoader { parentValues = new object[] { navigationBarBackTemplate, this }, root = this }.LoadDataTemplate;
            Add("NavigationBarBackTemplate", navigationBarBackTemplate);

            var navigationProgressBarBackTemplate = new ControlTemplate();
            ((IDataTemplate)navigationProgressBarBackTemplate).LoadTemplate = new NavigationProgressBarBackTemplateLoader { parentValues = new object[] { navigationProgressBarBackTemplate, this }, root = this }.LoadDataTemplate;
            Add("NavigationProgressBarBackTemplate", navigationProgressBarBackTemplate);

            var navigationProgressBarCancelTemplate = new ControlTemplate();
            ((IDataTemplate)navigationProgressBarCancelTemplate).LoadTemplate = CreateNavigationPageTemplate;
            Add("NavigationProgressBarCancelTemplate", navigationProgressBarCancelTemplate);

            var navigationBarWhiteBackTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarWhiteBackTemplate).LoadTemplate = CreateNavigationPageContent;
            Add("NavigationBarWhiteBackTemplate", navigationBarWhiteBackTemplate);

            var navigationBarWhiteCheckBackTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarWhiteCheckBackTemplate).LoadTemplate = CreateNavigationBarWhiteCheckBackContent;
            Add("NavigationBarWhiteCheckBackTemplate", navigationBarWhiteCheckBackTemplate);

            var navigationBarTabMenuTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarTabMenuTemplate).LoadTemplate = CreateGreenNavigationLayout;
            Add("NavigationBarTabMenuTemplate", navigationBarTabMenuTemplate);

            var navigationBarBackTabMenuTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarBackTabMenuTemplate).LoadTemplate = CreateBackNavigationLayout;
            Add("NavigationBarBackTabMenuTemplate", navigationBarBackTabMenuTemplate);

            var navigationBarGreenBackTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarGreenBackTemplate).LoadTemplate = new NavigationBarGreenBackTemplateLoader { parentValues = new object[] { navigationBarGreenBackTemplate, this }, root = this }.LoadDataTemplate;
            Add("NavigationBarGreenBackTemplate", navigationBarGreenBackTemplate);

            var navigationBarPurpleBackTabMenuTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarPurpleBackTabMenuTemplate).LoadTemplate = new NavigationBarPurpleBackTabMenuTemplateLoader { parentValues = new object[] { navigationBarPurpleBackTabMenuTemplate, this }, root = this }.LoadDataTemplate;
            Add("NavigationBarPurpleBackTabMenuTemplate", navigationBarPurpleBackTabMenuTemplate);

            var navigationBarPurpleBackTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarPurpleBackTemplate).LoadTemplate = CreateNavigationBarPurpleBackContent;
            Add("NavigationBarPurpleBackTemplate", navigationBarPurpleBackTemplate);

            var navigationBarCancelTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarCancelTemplate).LoadTemplate = LoadCancelNavigationTemplate;
            Add("NavigationBarCancelTemplate", navigationBarCancelTemplate);

            var navigationBarTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarTemplate).LoadTemplate = LoadTitleNavigationTemplate;
            Add("NavigationBarTemplate", navigationBarTemplate);

            var navigationBarWhiteBackNoLineTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarWhiteBackNoLineTemplate).LoadTemplate = CreatePageTemplateContent;
            Add("NavigationBarWhiteBackNoLineTemplate", navigationBarWhiteBackNoLineTemplate);

            var navigationBarWhiteCloseNoLineTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarWhiteCloseNoLineTemplate).LoadTemplate = CreatePopupTemplateContent;
            Add("NavigationBarWhiteCloseNoLineTemplate", navigationBarWhiteCloseNoLineTemplate);

            var navigationBarWhiteCloseRightTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarWhiteCloseRightTemplate).LoadTemplate = LoadNavigationPageTemplate;
            Add("NavigationBarWhiteCloseRightTemplate", navigationBarWhiteCloseRightTemplate);

            var navigationBarWhiteBackLeftCloseRightTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarWhiteBackLeftCloseRightTemplate).LoadTemplate = new NavigationBarWhiteBackLeftCloseRightTemplateLoader { parentValues = new object[] { navigationBarWhiteBackLeftCloseRightTemplate, this }, root = this }.LoadDataTemplate;
            Add("NavigationBarWhiteBackLeftCloseRightTemplate", navigationBarWhiteBackLeftCloseRightTemplate);

            var navigationBarGreenCloseNoLineTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarGreenCloseNoLineTemplate).LoadTemplate = new NavigationBarGreenCloseNoLineTemplateLoader { parentValues = new object[] { navigationBarGreenCloseNoLineTemplate, this }, root = this }.LoadDataTemplate;
            Add("NavigationBarGreenCloseNoLineTemplate", navigationBarGreenCloseNoLineTemplate);

            var navigationBarGreenTemplate = new ControlTemplate();
            ((IDataTemplate)navigationBarGreenTemplate).LoadTemplate = CreateGreenContentLayout;
            Add("NavigationBarGreenTemplate", navigationBarGreenTemplate);
        }

        static object CreateTabMenuLayout()
        {
            // Zero spacing keeps the tab bar flush against the page content.
            var layout = new StackLayout { Spacing = 0d };
            // FillAndExpand lets the hosted page take all leftover height, which pushes the tab
            // bar to the bottom.
            layout.Children.Add(new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand });
            layout.Children.Add(new Views.MenuTabBar());
            return layout;
        }

        /// <summary>
        /// Climbs from the tapped view to the view just below the page. The tap reaches only a
        /// BasePage; under any other page it is dropped.
        /// </summary>
        void NavigationBar_LeftActionTapped(object sender, HandledEventArgs e)
        {
            // The climb stops at the first view whose Parent is a Page, which is the view that
            // page hosts directly.
            var mainView = (View)sender;

            // While the parent is not a type of Page, keep stepping up the tree.
            while (!ParentIsPage(mainView))
                mainView = (View)mainView.Parent;

            var parent = mainView.Parent;
            if (parent is Views.BasePage page)
                page.LeftButtonTapped(e);
        }

        public bool ParentIsPage(View view)
        {
            var page = view.Parent as Page;
            if (page is object)
                return true;

            return false;
        }

        void NavigationBar_RightActionTapped(object sender, HandledEventArgs e)
        {
            var mainView = (View)sender;

            // While the parent is not a type of Page, keep stepping up the tree.
            while (!ParentIsPage(mainView))
                mainView = (View)mainView.Parent;

            var parent = mainView.Parent;
            // As with the left action, the tap reaches the page only when it is a BasePage.
            if (parent is Views.BasePage page)
                page.RightButtonTapped(e);
        }

        sealed partial class NavigationBarBackTemplateLoader
        {
            internal object[] parentValues;
            internal ControlTemplates root;

            /// <summary>
            /// This loader leaves parentValues unused and builds its layout through an instance
            /// method of the dictionary.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateNavigationBarTemplateContent();
        }
    }
}
