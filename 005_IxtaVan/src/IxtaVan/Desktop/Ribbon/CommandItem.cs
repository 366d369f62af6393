/*
 * Runs a ribbon command by calling a named public method on a group object through reflection, and
 * keeps a per-ID use count in a LiteDB collection of ItemInfo records. The constructor loads the
 * stored count. Each call that finds its method raises UseCount, and the UseCount setter saves the
 * record again.
 */
using System;
using System.Collections.Generic;
using IxtaVan.Core;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Models;
using LiteDB;
using CommunityToolkit.Mvvm.Input;

namespace IxtaVan.Desktop.Ribbon;
public partial class CommandItem : ICommandItem
{
    public int Index { get; set; }

    public string ID => _id;

    public string Name { get; set; }
    private readonly string _id;
    public CommandItem(string id)
    {
        _id = id;
        _children = [];

        // ReadDatabase assigns the backing field rather than UseCount, so loading the count does
        // not write it back.
        Database.Access.Connect(ReadDatabase);
    }

    /// <summary>
    /// RelayCommand generates an InvokeCommand property that calls this method, which is why the
    /// class is partial.
    /// </summary>
    [RelayCommand]
    public void Invoke()
    {
        if (_groupInstance == null)
        {
            Logger.Error("CommandItem.Invoke: _groupInstance 实例为空");
            return;
        }
        if (string.IsNullOrWhiteSpace(_methodName))
        {
            Logger.Error("CommandItem.Invoke: _methodName 为空");
            return;
        }
        var classType = _groupInstance.GetType();
        var methodInfo = classType.GetMethod(_methodName);
        if (methodInfo == null)
        {
            Logger.Error($"CommandItem.Invoke: 无法找到名为{_methodName}的方法");
            return;
        }
        // The count is raised and saved before the call, so a handler that then throws is still
        // counted.
        UseCount++;
        Logger.Info($"CommandItem.Invoke: [{_id}][{Name}]({_useCount})");
        try
        {
            // A null argument list means the target must take no parameters. A parameter mismatch
            // or an exception from the handler is caught below and logged, not rethrown.
            methodInfo.Invoke(_groupInstance, null);
        }
        catch (Exception ex)
        {
            Logger.Error(ex.ToString());
        }
    }

    public string Description { get; set; }

    public IList<ICommandItem> Children => _children;
    private readonly List<ICommandItem> _children;
    private object _groupInstance;
    private string _methodName;
    public bool HasChildren { get; set; }
    public bool IsMenu { get; set; }
    public bool HasParent { get; set; }
    public string ParentID { get; set; }
    public bool IsLargeIcon { get; set; } = false;
    public bool NoIcon { get; set; } = false;
    public bool Visible { get; set; }

    public int UseCount
    {
        get => _useCount;
        // Every assignment writes to the database, even when the value is unchanged.
        set
        {
            _useCount = value;
            WriteDatabase();
        }
    }
    private int _useCount;

    public string? IconPath => null;
    public byte[]? ImageSourceBytes { get => _imageSourceBytes; set => _imageSourceBytes = value; }
    byte[]? _imageSourceBytes = null;
    private void WriteDatabase()
    {
        Database.Access.Connect(c =>
        {
            var coll = c.GetCollection<ItemInfo>();
            var item = coll.FindById(_id);
            // The first use inserts a record and later uses update it in place, so each ID keeps
            // one record.
            if (item == null)
            {
                coll.Insert(new ItemInfo
                {
                    ID = _id,
                    Count = UseCount,
                    Name = Name,

                });
            }
            else
            {
                item.Count = UseCount;
                item.Name = Name;
                coll.Update(item);
            }
        });
    }

    private void ReadDatabase(LiteDatabase c)
    {
        var coll = c.GetCollection<ItemInfo>();
        var item = coll.FindById(_id);
        if (item == null)
        {
            _useCount = 0;
        }
        else
        {
            _useCount = item.Count;
        }
    }

    /// <summary>
    /// The initializer sets the private fields after the constructor has loaded the count. An item
    /// built without Create has no target, so Invoke logs an error and returns.
    /// </summary>
    public static CommandItem Create(string id, object groupInstance, string methodName)
    {
        return new CommandItem(id)
        {
            _groupInstance = groupInstance,
            _methodName = methodName,
        };
    }

}
