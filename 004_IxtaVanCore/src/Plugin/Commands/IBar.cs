/*
 * Root of the command tree: a bar that exposes its list of tabs.
 */
using System.Collections.Generic;

namespace IxtaVan.Core.Plugin.Commands;

public interface IBar
{
    IList<ICommandTab> Tabs { get; }
}
