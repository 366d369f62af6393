/*
 * Contract for one command in the bar tree. Besides identity, description and display flags, it
 * carries a ParentID and a Children list, so menu items nest under a parent item. Index sets the
 * item's slot among its siblings, IconPath names its icon, and Invoke runs the command.
 */
using System;
using System.Collections.Generic;

namespace IxtaVan.Core.Plugin.Commands;

public interface ICommandItem : IMember
{
    /// <summary>
    /// 指定自身的方位，索引为x的命令放置于数组的x位置上
    /// </summary>
    int Index { get; set; }

    /// <summary>
    /// 唯一标识
    /// </summary>
    string ID { get; }

    /// <summary>
    /// 介绍
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// 是否为菜单
    /// </summary>
    bool HasChildren { get; }

    /// <summary>
    /// 是否有父亲
    /// </summary>
    bool HasParent { get; }

    /// <summary>
    /// 是否可见
    /// </summary>
    bool Visible { get; }

    /// <summary>
    /// 显示模式是否为大图模式
    /// </summary>
    bool IsLargeIcon { get; }

    /// <summary>
    /// 隐藏图标显示
    /// </summary>
    bool NoIcon { get; }

    /// <summary>
    /// 父亲ID
    /// </summary>
    string ParentID { get; }

    /// <summary>
    /// 菜单
    /// </summary>
    bool IsMenu { get; }

    /// <summary>
    /// 孩子集合
    /// </summary>
    IList<ICommandItem> Children { get; }

    string IconPath { get; }

    /// <summary>
    /// 调用
    /// </summary>
    void Invoke();
}
