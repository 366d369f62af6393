/*
 * Host services handed to a plugin's Load: version, description, command bar, home, settings and a
 * service provider.
 */
using System;

namespace IxtaVan.Core.Plugin;

public interface IHost
{
    string Version { get; }

    string Description { get; }

    ICommandBar CommandBar { get; }

    IHome Home { get; }

    ISetting Setting { get; }

    IServiceProvider ServiceProvider { get; }
}
