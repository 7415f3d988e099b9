// Stand-in for Android.Runtime.ResourceIdManager (Mono.Android). On a device UpdateIdValues copies
// the ids that the referenced libraries' resources get in the app package into those libraries'
// Resource classes. No library resources are packaged here, so there is nothing to copy.
namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}
