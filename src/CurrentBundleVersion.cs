/// <summary>
/// Holds the current asset bundle version as one shared read-only string.
/// </summary>
public static class CurrentBundleVersion
{
    /// <summary>当前Asset包的版本号</summary>
	public readonly static string version = "1.03";
}
