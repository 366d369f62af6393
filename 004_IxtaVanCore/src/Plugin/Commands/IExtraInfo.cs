/*
 * Contract for extra information with a name, a description and an index.
 */
using System;

namespace IxtaVan.Core.Plugin.Commands;

public interface IExtraInfo
{
    string Name { get; }

    string Description { get; }

    int Index { get; }
}
