/*
 * Stores a custom path's name and local file path as a LiteDB document keyed by ID. Save writes it
 * and GetPathInfo reads it back, both through the Access.Connect callback.
 */
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Helper;
using LiteDB;

namespace IxtaVan.Desktop.Models
{
    public class CustomPathInfo
    {
        [BsonId]
        public int ID { get; set; }

        public string LocalPath { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Upsert inserts a new document or replaces the one that has the same ID.
        /// </summary>
        public void Save()
        {
            Access.Connect(db =>
            {
                var col = db.GetCollection<CustomPathInfo>();
                col.Upsert(this);
            });
        }

        /// <summary>
        /// Never returns null. An unknown id yields a new instance with only ID set, and it is not
        /// stored until Save is called.
        /// </summary>
        public static CustomPathInfo GetPathInfo(int id)
        {
            CustomPathInfo info = null;
            Access.Connect(db =>
            {
                LiteDB.ILiteCollection<CustomPathInfo> dbPath = db.GetCollection<CustomPathInfo>();
                info = dbPath.FindById(id);
            });
            if (info == null)
            {
                info = new CustomPathInfo()
                {
                    ID = id,
                };
            }
            return info;
        }
    }
}
