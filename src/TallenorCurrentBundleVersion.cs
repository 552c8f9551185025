/// <summary>
/// Exposes the app bundle version as a read-only static string.
/// </summary>
public static class TallenorCurrentBundleVersion
{
	public static readonly string version = "0.2.1";
}
