using Xamarin.Forms;

namespace Simplicity.UI.Item
{
    /// <summary>
    /// Attaches a <see cref="DataTemplate"/> to an element, for the item the element stands for
    /// to be drawn with.
    /// </summary>
    public static class DataTemplateItem
    {
        /// <summary>
        /// The data template attached property.
        /// </summary>
        public static readonly BindableProperty DataTemplateProperty = BindableProperty.CreateAttached(
            propertyName: "DataTemplate",
            returnType: typeof(DataTemplate),
            declaringType: typeof(DataTemplateItem),
            defaultValue: null);

        public static DataTemplate GetDataTemplate(BindableObject view)
        {
            return (DataTemplate)view.GetValue(DataTemplateProperty);
        }

        public static void SetDataTemplate(BindableObject view, DataTemplate value)
        {
            view.SetValue(DataTemplateProperty, value);
        }
    }
}
