namespace PriroTix.UI.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class FindPeltebexPage3 : BasePage, Models.IViewModelObserver 
    {
    }
}
