// Stand-in for the native bundle-version binding: the app's version string.
public static class BundleVersionBindings
{
	public static string BundleVersion
	{
		get { return "1.0"; }
	}
}
