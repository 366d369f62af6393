/*
 * Keeps one effect-setting record in sync between the view and a LiteDB collection. The
 * constructor creates a default EffectSetting. InitSetting then loads the first stored record,
 * inserting the default when the collection is empty, and the callback points the field at
 * whichever record was used. The mode and group setters write into that shared record and raise an
 * event. OnValueChanged answers by calling SaveSetting, which writes the whole record back.
 */
using System;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Models;
using LiteDB;

namespace IxtaVan.Desktop.ViewModels;

public class EffectSettingViewModel : BaseViewModel, IEffectSetting
{
    EffectSetting setting = null!;

    #region IEffectSetting

    public string ID => setting.ID;
    public EffectTriggerMode TriggerMode
    {
        get => setting.TriggerMode;
        set
        {
            setting.TriggerMode = value;
            RaiseEvent();
        }
    }
    public EffectAddMode AddMode
    {
        get => setting.AddMode;
        set
        {
            setting.AddMode = value;
            RaiseEvent();
        }
    }
    public EffectEditMode EditMode
    {
        get => setting.EditMode;
        set
        {
            setting.EditMode = value;
            RaiseEvent();
        }
    }

    public string DefaultGroupID
    {
        get => setting.DefaultGroupID;
        set
        {
            setting.DefaultGroupID = value;
            RaiseEvent();
        }
    }

    #endregion
    #region 绑定 int 的 Mode，用于 doua 属性绑定在 RadioButton 控件上
    public int TriggerModeInt
    {
        get => (int)TriggerMode;
        set
        {
            // The int is cast straight to the enum with no range check, so a radio value of 2
            // stores the member whose value is 2, and it passes through TriggerMode's setter
            // before the UI-only event.
            TriggerMode = (EffectTriggerMode)value;
            RaiseEventOnlyUI();
        }
    }
    public int AddModeInt
    {
        get => (int)AddMode;
        set
        {
            AddMode = (EffectAddMode)value;
            RaiseEventOnlyUI();
        }
    }
    public int EditModeInt
    {
        get => (int)EditMode;
        set
        {
            EditMode = (EffectEditMode)value;
            RaiseEventOnlyUI();
        }
    }
    #endregion

    public string WidgetPath
    {
        get => ((IEffectSetting)setting).WidgetPath;
        // Unlike the mode setters, this setter and WordMode's raise no event of their own.
        set => ((IEffectSetting)setting).WidgetPath = value;
    }

    public EffectTriggerWordMode WordMode
    {
        get => setting.WordMode;
        set => setting.WordMode = value;
    }

    public EffectSettingViewModel()
    {
        // This object must exist before InitSetting runs, because that method inserts this
        // instance when no record is stored yet.
        setting = new EffectSetting();
        InitSetting(Init_CallBack);
    }
    

    protected override void OnValueChanged(string propName)
    {
        SaveSetting();
    }
    void InitSetting(Action<EffectSetting> c)
    {
        Access.Connect(db =>
        {
            ILiteCollection<EffectSetting> collection = db.GetCollection<EffectSetting>();
            EffectSetting? rt = collection.Query().FirstOrDefault();
            if (rt == null)
            {
                collection.Insert(setting);
                rt = setting;
            }
            c.Invoke(rt);
        });
    }
    internal void SaveSetting()
    {
        Access.Connect(c =>
        {
            ILiteCollection<EffectSetting> collection = c.GetCollection<EffectSetting>();
            // The record is looked up by its ID. A missing one is inserted first, and Update then
            // runs in both cases.
            EffectSetting? ent = collection.FindById(setting.ID);
            if(ent == null)
            {
                collection.Insert(setting);
            }
            collection.Update(setting);
        });
    }
    void Init_CallBack(EffectSetting t)
    {
        setting = t;
    }
}
