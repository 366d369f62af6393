/*
 * A uniquely identified group that holds a list of command items.
 */
using System.Collections.Generic;

namespace IxtaVan.Core.Plugin.Commands;

// 一个支持子项的横条，具备唯一性。
public interface IGroup
{
    string ID { get; }

    IList<ICommandItem> Items { get; }
}
