/*
 * Environment queries for components: a component's path by ID, command images, host versions, the
 * current channel's name and icon, updating the host version with a token, and checking whether a
 * runtime version is supported.
 */
using IxtaVan.Core.Plugin;

namespace IxtaVan.Core.Services;

public interface IComponentEnvService
{
    string GetPath(string componentId);

    string GetCommandImage(string commandLabel);

    string GetCurrentHostDevVersion();

    string GetCurrentHostPublishVersion();

    string GetCurrentChannel();

    string GetCurrentChannelDisplayName();

    string GetCurrentChannelIconPath();

    void TryUpdateCurrentHostVersion(string token, string version);

    bool CheckSupportVersion(string componentRuntimeVersion);
}
