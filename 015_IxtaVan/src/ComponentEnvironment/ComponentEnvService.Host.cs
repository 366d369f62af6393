/*
 * The plugin-host part of IComponentEnvService. GarroRio loads no components and has no command bar,
 * so it knows no component path or command image, and it holds no host version to update.
 */
namespace ComponentEnvironment;

internal partial class ComponentEnvService
{
	public string GetPath(string componentId)
	{
		return null;
	}

	public string GetCommandImage(string commandLabel)
	{
		return string.Empty;
	}

	public void TryUpdateCurrentHostVersion(string token, string version)
	{
	}
}
