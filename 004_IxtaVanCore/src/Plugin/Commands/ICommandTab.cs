/*
 * Tab in the command bar that holds ordered groups, an Index for its own order, and weak tabs.
 */
using System;
using System.Collections.Generic;

namespace IxtaVan.Core.Plugin.Commands;

// 标签页，放于菜单栏的组件
public interface ICommandTab : IMember, ITab
{
    IList<ICommandGroup> Groups { get; }

    int Index { get; }

    IList<IWeakTab> WeakTabs { get; }
}
