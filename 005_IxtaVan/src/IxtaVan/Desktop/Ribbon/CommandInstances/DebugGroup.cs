/*
 * Debug ribbon group. One button opens the log through Logger.OpenFile. Another deletes every
 * stored WindowPageInfo record from the add-in's LiteDB database inside Access.Hardware. A
 * snapshot button has an empty body.
 */
using IxtaVan.Core;
using IxtaVan.Core.Model;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.Ribbon.CommandInstances
{
    [Label("调试", "调试组。")]
    [ID("DebugGroup"), Order(10)]
    public class DebugGroup
    {
        [ID("OpenLog")]
        [Label("查看日志", "查看日志")]
        [Order(2)]
        public void OpenLog()
        {
            Logger.OpenFile();
        }

        [Order(5)]
        [Label("清空数据", "清空数据"), ID("ClearAddInDatabase")]
        public void ClearAddInDatabase()
        {
             // Only the WindowPageInfo collection is emptied by this call, and other collections
             // in the database are left as they are.
             Access.Hardware(db => 
             {
                 var col = db.GetCollection<Models.WindowPageInfo>();
                 col.DeleteAll();
             });
        }

        [ID("SavePresentationShot")]
        [Order(7), Label("演示文稿快照", "保存本演示文稿快照。")]
        public void SavePresentationShot()
        {
        }
    }
}
