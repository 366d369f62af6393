/*
 * Serves typed settings records by key from an in-memory TypeCache backed by a LiteDB database.
 * Get looks in the cache first, falls back to the database, and caches what it finds. Upsert
 * writes into the cache, and SaveChange then copies every cached record of every type into its
 * database collection. Get hands back what InstanceCache.Fetch returns, so changes to that object
 * reach the cache only through a later Upsert.
 */
using IxtaVan.Storage;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using TypeCaching;

namespace IxtaVan.Desktop.Services
{
    public class StorageServiceWarp : IStorageService
    {
        /// <summary>
        /// 查询缓存数据
        /// 不存在时从数据库查询
        /// </summary>
        public T Get<T>(string key) where T : ISaveChangable
        {
            if (key is null || string.IsNullOrWhiteSpace(key))
            { throw new ArgumentNullException("key 不能为空"); }

            var data = GetInstanceFromCache<T>(key);
            // Fetch returns a new instance instead of null on a cache miss, so an empty Id is what
            // marks the miss here.
            if (data is null || string.IsNullOrWhiteSpace(data.Id))//说明缓存不存在
            {
                data = GetInstanceFromDataBase<T>(key);
                if (data is not null)
                { AddInstanceToCaChe(key, data); }
            }
            //说明类仓库未初始化
            if (data is null)
            {
                //数据库不存在，则创建并返回
                data = Activator.CreateInstance<T>();
            }
            // A default created above is not added to the cache. Setting Id to key on every path
            // means Upsert(T) later stores it under the same key.
            data.Id = key;      //强制同步

            return data;
        }

        /// <summary>
        /// 查询缓存数据
        /// </summary>
        public T Get<T>() where T : ISaveChangable
        {
            // The key is the lower-cased type name, e.g. a type named AppSettings is stored under
            // appsettings.
            var key = typeof(T).Name.Split('.').LastOrDefault();
            if (key is not null)
            { key = key.ToLower(); }

            return Get<T>(key);//具体固定了key=类名
        }

        //从缓存中查找
        private T? GetInstanceFromCache<T>(string key) where T : ISaveChangable
        {
            return _typeCache.Load<T>(key);
        }

        //从数据库中读取
        private T? GetInstanceFromDataBase<T>(string key) where T : ISaveChangable
        {
            T? inst = default;

            // FindById returns null when no record has this key, which leaves inst at default.
            Database.Access.Connect(db =>
           {
               var col = db.GetCollection<T>();
               inst = col.FindById(key);
           });

            return inst;
        }

        /// <summary>
        /// 更新或插入数据 
        /// 仅在缓存
        /// </summary>
        public void Upsert<T>(string key, T data) where T : ISaveChangable
        {
            if (key is null || string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key 不能为空");
            }

            // InstanceCache.Upsert may also write the record to the database at once, depending on
            // Helper.IsJustTimeSave for its type.
            _typeCache.Save<T>(key, data);
        }

        public void Upsert<T>(T date) where T : ISaveChangable
        {
            Upsert(date.Id, date);
        }

        //添加一个实例到缓存中
        private void AddInstanceToCaChe<T>(string key, T instance) where T : ISaveChangable
        {
            _typeCache.Save<T>(key, instance);
        }

        /// <summary>
        /// 将缓存存储至数据库
        /// </summary>
        public void SaveChange()
        {
            Database.Access.Connect(db =>
           {
               var debbugType = db.GetType();

               // Each cache knows its entity type only as a Type value, so this finds the
               // parameterless generic GetCollection to close over that type by reflection.
               MethodInfo methodOne = debbugType.GetMethods().Where(m => m.Name == "GetCollection")
                                              .Where(m => m.GetParameters().Length == 0)
                                              .First();

               foreach (var record in _typeCache.GetAllCaches())
               {
                   object obj = methodOne.MakeGenericMethod(record.GetEntityType()).Invoke(db, new object[0])!;

                   // The single-argument Upsert inserts or replaces each cached instance by its
                   // Id.
                   var methodTwo = obj.GetType().GetMethods().Where(m => m.Name == "Upsert")
                                  .Where(m => m.GetParameters().Length == 1)
                                  .First();

                   var methodThree = db.GetCollection<string>();

                   foreach (var instance in record.GetInstances())
                   {
                       methodTwo.Invoke(obj, new object[] { instance });
                   }
               }
           });
        }

        private TypeCache _typeCache;

        public StorageServiceWarp()
        {
            _typeCache = new TypeCache();
        }
    }
}
