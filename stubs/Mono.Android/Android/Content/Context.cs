// Stand-in for Android.Content.Context (Mono.Android): only the Resources a view reads its display
// metrics from.
using Android.Content.Res;

namespace Android.Content
{
	public abstract class Context
	{
		readonly Resources m_Resources = new Resources();

		public virtual Resources Resources
		{
			get { return m_Resources; }
		}
	}
}
