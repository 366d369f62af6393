/*
 * Reports the host environment. Both version methods return the same literal as
 * DorlatraVersion.Version, the channel is read from the installer helper and lower-cased, and
 * CheckSupportVersion accepts only an exact, case-sensitive entry of SupportCoreVersions.
 */
using System;
using System.IO;
using System.Linq;
using IxtaVan.Core.Services;
using IxtaVan.Desktop.Helper;
using IxtaVan.VersionInfo.Shared;

namespace ComponentEnvironment;

internal partial class ComponentEnvService : IComponentEnvService
{
	public string GetCurrentHostDevVersion()
	{
		return "V0.6.0.24060601";
	}

	public string GetCurrentHostPublishVersion()
	{
		return "V0.6.0.24060601";
	}

	public string GetCurrentChannel()
	{
		return InstallerHelper.ReadChannel().ToLower();
	}

	public string GetCurrentChannelDisplayName()
	{
		return InstallerHelper.ReadChannelDisplayName();
	}

	public string GetCurrentChannelIconPath()
	{
		// The path is only built from the install folder; whether the file exists is not checked.
		return Path.Combine(InstallerHelper.InstalledPath, "Icons", "channelIcon.png");
	}

	public bool CheckSupportVersion(string version)
	{
		return DorlatraVersion.SupportCoreVersions.Contains(version);
	}
}
