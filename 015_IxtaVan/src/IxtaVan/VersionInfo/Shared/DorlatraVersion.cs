/*
 * Holds the host version and the core versions it accepts, which other code checks by exact string
 * match.
 */
namespace IxtaVan.VersionInfo.Shared;

public static class DorlatraVersion
{
	public const string Version = "V0.6.0.24060601";

	/// <summary>
	/// The current Version is the first element, so the host always accepts its own core version.
	/// </summary>
	public static readonly string[] SupportCoreVersions = new string[22]
	{
		Version, "V0.6.0.24053101", "V0.6.0.24052303", "V0.6.0.24052301", "V0.6.0.24052203", "V0.5.4.24052103", "V0.5.3.24052001", "V0.5.3.24051502", "V0.5.2.24051501", "V0.5.2.24051402",
		"V0.5.2.24051001", "V0.5.2.24050901", "V0.5.2.24050802", "V0.5.2.24050701", "V0.5.2.24050601", "V0.5.2.24042801", "V0.5.2.24041104", "V0.5.2.24040901", "V0.5.2.240408X1", "V0.5.2.24040802",
		"V0.5.1.24040301", "V0.5.1.24032804"
	};
}
