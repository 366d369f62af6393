/*
 * Plugin contract: Load receives the IHost, properties describe the plugin, and GetBar returns the
 * tabs the plugin contributes.
 */
using IxtaVan.Core.Plugin.Commands;
using System;

namespace IxtaVan.Core.Plugin;

public interface IPlugin
{
    void Load(IHost host);

    string Name { get; }

    string Description { get; }

    string Version { get; }

    string Author { get; }

    string ComponentId { get; }

    IBar GetBar();
}
