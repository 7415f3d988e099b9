namespace PriroTix.UI.Views {
    using Xamarin.Forms.Xaml;
    using PriroTix.UI;
    
    
    [Xamarin.Forms.Xaml.XamlFilePathAttribute(@"Views\ReorderPage.xaml")]
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ReorderPage : PriroTix.UI.BasePage {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private PriroTix.UI.BasePage ReorderItemsPage;
        
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ReorderPage));
            ReorderItemsPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<PriroTix.UI.BasePage>(this, "ReorderItemsPage");
        }
    }
}
