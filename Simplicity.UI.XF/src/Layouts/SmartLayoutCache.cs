using System.Collections.Generic;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// Measurements kept by the size constraint they were made for.
    /// </summary>
    public class SmartLayoutCache<T> where T : class
    {
        private readonly Dictionary<Size, T> m_Items = new Dictionary<Size, T>();

        /// <summary>
        /// The measurement for the constraint, or null when there is none.
        /// </summary>
        public T this[Size size]
        {
            get { return m_Items.TryGetValue(size, out var item) ? item : null; }
            set { m_Items[size] = value; }
        }

        public void Clear()
        {
            m_Items.Clear();
        }
    }
}
