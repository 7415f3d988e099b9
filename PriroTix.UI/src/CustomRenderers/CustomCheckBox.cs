/*
 * Extends the Xamarin.Forms CheckBox with bindable properties that hold one image for the checked
 * state, one for the unchecked state, and a string value, plus a Clicked event that outside code
 * fires through RaiseClickEvent. Each property lives in the bindable property system through
 * GetValue and SetValue, so it can be data-bound or styled. The static GetCheckedImage and
 * GetUncheckedImage read those same stored values from any BindableObject passed in.
 */
using System;
using Xamarin.Forms;

namespace PriroTix.UI.CustomRenderers
{
    public class CustomCheckBox : CheckBox
    {
        /// <summary>
        /// CheckedImage属性定义
        /// </summary>
        public static readonly BindableProperty CheckedImageProperty =
            BindableProperty.Create(
                  propertyName: "CheckedImage",
                  returnType: typeof(ImageSource),
                  declaringType: typeof(CustomCheckBox),
                  propertyChanged: CheckedImageChanged);

        /// <summary>
        /// CheckedImage属性定义
        /// </summary>
        public ImageSource CheckedImage
        {
            // No defaultValue is registered for this property, so until something assigns it, the
            // getter returns null.
            get { return (ImageSource)GetValue(CheckedImageProperty); }
            set { SetValue(CheckedImageProperty, value); }
        }

        /// <summary>
        /// UncheckedImage属性定义
        /// </summary>
        public static readonly BindableProperty UncheckedImageProperty =
            BindableProperty.Create(
                propertyName: "UncheckedImage",
                returnType: typeof(ImageSource),
                declaringType: typeof(CustomCheckBox),
                propertyChanged: UncheckedImageChanged);
        /// <summary>
        /// UncheckedImage属性定义
        /// </summary>
        public ImageSource UncheckedImage
        {
            get
            {
                return (ImageSource)GetValue(UncheckedImageProperty);
            }
            set
            {
                SetValue(UncheckedImageProperty, value);
            }
        }

        /// <summary>
        /// Value属性定义
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(
            propertyName: "Value",
            returnType: typeof(string),
            declaringType: typeof(CustomCheckBox),
            defaultValue: string.Empty);

        /// <summary>
        /// Value属性定义
        /// </summary>
        public string Value
        {
            // The registered default is string.Empty, so an unset Value reads as an empty string
            // rather than null.
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event EventHandler<EventArgs> Clicked;
        public void RaiseClickEvent(object sender, EventArgs e)
        {
            // The null-conditional invoke means raising with no subscribers does nothing. Handlers
            // always receive this control as sender, whatever sender argument was passed, along
            // with the given EventArgs unchanged.
            Clicked?.Invoke(this, e);
        }


        /// <summary>
        /// 改变选中状态图片
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void CheckedImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var checkbox = bindable as CustomCheckBox;
        }

        /// <summary>
        /// 改变未选中状态图片
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void UncheckedImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var checkbox = bindable as CustomCheckBox;
            
        }

        /// <summary>
        /// 选中状态图片
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ImageSource GetCheckedImage(BindableObject view)
        {

            // The lookup works on whatever BindableObject is passed, not only a CustomCheckBox,
            // and yields null where the property was never set. A null view throws before any
            // lookup.
            var image = (ImageSource)view.GetValue(CheckedImageProperty);
            return (ImageSource)image;
        }

        /// <summary>
        /// 未选中状态图片
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ImageSource GetUncheckedImage(BindableObject view)
        {

            // This mirrors GetCheckedImage but reads UncheckedImageProperty, with the same null
            // results for unset values.
            return (ImageSource)view.GetValue(UncheckedImageProperty);

        }
    }
}
