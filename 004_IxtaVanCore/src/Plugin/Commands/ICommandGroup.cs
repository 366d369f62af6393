/*
 * Named command group tied to a tab by TabID and ordered by Index, with a More item.
 */
using System;

namespace IxtaVan.Core.Plugin.Commands;

public interface ICommandGroup : IMember, IGroup
{
    // 多个标签页下的命令，使用不同标签页，指定相同组的ID实现汇集，排序按照优先基于标签页排序，然后再基于Group排序
    ICommandItem More { get; }

    string TabID { get; }

    int Index { get; }
}
