/*
 * Plugin configuration entry: identity, path, theme package and name, author, version, type name
 * and a settable enabled flag.
 */
using System;

namespace IxtaVan.Core.Plugin;

public interface IPluginConfig
{
    string ID { get; }

    string Name { get; }

    string Path { get; }

    string Description { get; }

    string ThemePackagePath { get; }

    string ThemeName { get; }

    string Author { get; }

    string Version { get; }

    bool IsEnabled { get; set; }

    string TypeName { get; }
}
