/*
 * Base class letting derived models notify subscribers, through PropertyChanged, which named
 * property changed.
 */
using System.ComponentModel;

namespace PriroTix.UI.Models
{
    public class ObservableProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // Copy to a local so another thread unsubscribing between the null check and the call
            // cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
