/*
 * Use counters of commands, kept by key in the main database.
 */
using IxtaVan.Desktop.Database;
using LiteDB;

namespace IxtaVan.Desktop.Helper
{
    public static class CounterHelper
    {
        private class Counter
        {
            [BsonId]
            public string Key { get; set; }

            public int Count { get; set; }
        }

        public static int GetCount(string key)
        {
            int count = 0;
            Access.Connect(db => count = db.GetCollection<Counter>().FindById(key)?.Count ?? 0);
            return count;
        }

        public static void SaveCount(string key, int count)
        {
            Access.Connect(db => db.GetCollection<Counter>().Upsert(new Counter { Key = key, Count = count }));
        }
    }
}
