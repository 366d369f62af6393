/*
 * A tab that carries plain groups rather than command groups.
 */
using System.Collections.Generic;

namespace IxtaVan.Core.Plugin.Commands;

public interface IWeakTab : ITab
{
    IList<IGroup> Groups { get; }
}
