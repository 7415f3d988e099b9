using System;

namespace Xamarin.Forms
{
    /// <summary>
    /// Names the XAML attribute a constructor parameter is given from, as Xamarin.Forms' own
    /// (internal) attribute of this name does; XamlC finds it by its full name. It lets
    /// <c>CachingStrategy="RecycleElement"</c> be written on <see cref="Simplicity.UI.XF.ListView"/>
    /// as on Xamarin.Forms' ListView.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class ParameterAttribute : Attribute
    {
        public ParameterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
