/*
 * Persists the background media settings for one control on one page: the media URI text plus
 * opacity, blur and X and Y offsets, keyed by a generated id. The static GetMediaRef overloads
 * find a record by its page name and control name. The generic and Type overloads first turn a
 * view-model type into its dialog id through DialogHelper.GetDialogId and use that id as the page
 * name.
 */
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Helper;
using LiteDB;
using System;
using System.Linq;

namespace IxtaVan.Desktop.Models;

/// <summary>
/// 页面媒体文件引用
/// </summary>
public class PageMediaRef
{
    /// <summary>
    /// 创建 <see cref="PageMediaRef"/> 类型对象
    /// </summary>
    public PageMediaRef()
    {
        ID = DatabaseHelper.CreateUID();
    }

    /// <summary>
    /// ID
    /// </summary>
    [BsonId]
    public string ID { get; set; }

    /// <summary>
    /// 页面名称
    /// </summary>
    public string PageName { get; set; }

    /// <summary>
    /// 部件名称
    /// </summary>
    public string ControlName { get; set; }

    /// <summary>
    /// 媒体 Uri 文本
    /// </summary>
    public string MediaUri { get; set; }

    /// <summary>
    /// 不透明度
    /// </summary>
    public double Opacity { get; set; }

    /// <summary>
    /// 模糊化
    /// </summary>
    public double Blur { get; set; }

    /// <summary>
    /// X 轴偏移量
    /// </summary>
    public double OffsetX { get; set; }

    /// <summary>
    /// Y 轴偏移量
    /// </summary>
    public double OffsetY { get; set; }

    /// <summary>
    /// 获取与指定页面名称备注相符的媒体引用设置
    /// </summary>
    /// <typeparam name="T">与当前页面注册对话框绑定的视图模型类型</typeparam>
    /// <param name="controlName">部件名称</param>
    /// <returns>媒体引用设置</returns>
    public static PageMediaRef GetMediaRef<T>(string controlName)
    {
        // Passes typeof(T), so it gives the same page name as the Type overload does for that view
        // model.
        return GetMediaRef(DialogHelper.GetDialogId(typeof(T)), controlName);
    }

    /// <summary>
    /// 获取与指定页面名称备注相符的媒体引用设置
    /// </summary>
    /// <param name="type">与当前页面注册对话框绑定的视图模型类型</param>
    /// <param name="controlName">部件名称</param>
    /// <returns>媒体引用设置</returns>
    public static PageMediaRef GetMediaRef(Type type, string controlName)
    {
        return GetMediaRef(DialogHelper.GetDialogId(type), controlName);
    }

    /// <summary>
    /// 获取与指定页面名称备注相符的媒体引用设置
    /// </summary>
    /// <param name="pageName">页面名称</param>
    /// <param name="controlName">部件名称</param>
    /// <returns>媒体引用设置</returns>
    public static PageMediaRef GetMediaRef(string pageName, string controlName)
    {
        // model starts as null and is set only inside the Access.Connect callback, so when no
        // record matches, the method returns null and callers must handle that case.
        PageMediaRef model = null;
        Access.Connect(db =>
        {
            ILiteCollection<PageMediaRef> col = db.GetCollection<PageMediaRef>();
            // Both names must match exactly. If several records share the pair, the method returns
            // the first one the query yields.
            model = col.Query().Where(r => r.ControlName == controlName && r.PageName == pageName).FirstOrDefault();
        });
        return model;
    }
}
