/*
 * Holds the stored objects of one runtime type in a concurrent dictionary keyed by string. Reads
 * and writes check that the generic type equals the cache's type, and objects pass through
 * CloneNewObject on the way in and out. Types for which Helper.IsJustTimeSave is true are read
 * straight from LiteDB and written to it on every upsert. Other types stay in memory until
 * SaveChange walks GetInstances.
 */
using IxtaVan.Desktop.Database;
using IxtaVan.Storage;
using IxtaVan.Storage.Helpers;
using LiteDB;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace InstanceCaching
{
    /// <summary>
    /// 存储实例的缓存
    /// </summary>
    partial class InstanceCache
    {
        public Type Type => type;
        private Type type;
        private ConcurrentDictionary<string, ISaveChangable> cache = new ConcurrentDictionary<string, ISaveChangable>();
        public InstanceCache(Type type)
        {
            if (type == null) throw new ArgumentNullException("InstanceCache.Upsert: type 不能为空");
            this.type = type;
        }
        public IEnumerable<ISaveChangable> GetInstances()
        {
            // ConcurrentDictionary.Values copies the values, so the caller gets a snapshot taken
            // at the moment of the call.
            return cache.Values;
        }

        /// <summary>
        /// 即时存储的类型查询存储，其他类型查询缓存，都没有则返回默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <result>查询失败则返回默认值</result>
        public T GetInstance<T>(string key) where T : ISaveChangable
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("InstanceCache.Get: key 不能为空");
            // The match must be exact, so a subclass of the cache's type is rejected as well.
            if (typeof(T) != this.type) throw new TypeAccessException($"InstanceCache.Get: 查询类型不匹配 T {typeof(T)} type {type}");
            // For just-time-save types the dictionary is bypassed and the record is read from the
            // database, with default when it is absent.
            if (Helper.IsJustTimeSave(type))
            {
                T result = default;
                var vl = key;
                Access.Connect(db =>
                {
                    var collection = db.GetCollection<T>();
                    result = collection.FindById(vl);
                });
                return result;
            }
            if (cache.TryGetValue(key, out ISaveChangable res))
            {
                return GetCloneObject<T>(res);
            }
            return default;
        }

        /// <summary>
        /// 插入更新操作
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="obj"></param>
        public void Upsert<T>(string key, T obj) where T : ISaveChangable
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("InstanceCache.Upsert: key 不能为空");
            if (typeof(T) != this.type) throw new TypeAccessException($"InstanceCache.Upsert: 查询类型不匹配 T {typeof(T)} type {type}");
            // The key overwrites the Id on the object returned by CloneNewObject, so the
            // dictionary key and the stored object's Id always agree.
            var cloned = CloneNewObject(obj);
            cloned.Id = key;
            //相当于不存在的时候才加，不会覆盖旧的
            if (cache.TryAdd(key, cloned))
            {
                UpdateDataBase<T>(cloned);
            }
            else
            {
                var isUpsert = false;
                // When the key already exists, TryUpdate swaps in the new object only if the value
                // is still the one just read. If another thread replaced it in between, the upsert
                // throws instead of retrying.
                if (cache.TryGetValue(key, out ISaveChangable old))
                {
                    //直接覆盖引用
                    if (cache.TryUpdate(key, cloned, old))
                    {
                        isUpsert = true;
                        UpdateDataBase<T>(cloned);
                    }
                }
                if (!isUpsert)
                {
                    throw new Exception($"InstanceCache.Upsert: key {key} obj {obj}");
                }
            }
        }
        void UpdateDataBase<T>(T cloned) where T : ISaveChangable
        {
            // Other types reach the database only when SaveChange walks the caches.
            if (!Helper.IsJustTimeSave(type)) return;
            Access.Connect(db =>
            {
                var collection = db.GetCollection<T>();
                collection.Upsert(cloned);
            });
        }

        private T GetCloneObject<T>(ISaveChangable c) where T : ISaveChangable
        {
            T nc = default;
            // A stored object that is not a T fails the cast and throws.
            if (c is T _c)
            {
                nc = _c;
            }
            else
            {
                throw new Exception($"InstanceCache.GetCloneObject: 类型转换失败 T {typeof(T)} <- type {type}");
            }
            return CloneNewObject(nc);
        }
    }
}
