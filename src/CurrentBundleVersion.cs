/// <summary>
/// Static bundle identifier, version string and build number; only the identifier is readonly.
/// </summary>
public class CurrentBundleVersion
{
	public static readonly string bundleIdentifier = "nl.torrotec.foodsafetyandhygiene";
	public static string version = "1.0.2";
	public static int build = 1641;
}
