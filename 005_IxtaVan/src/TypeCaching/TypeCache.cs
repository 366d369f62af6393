/*
 * Maps each runtime type to its own InstanceCache, creating one the first time that type is read
 * or written. Fetch and Upsert find the cache from the generic type and pass the key on unchanged,
 * so type checks, cloning and database access happen in InstanceCache. GetInstanceCaches exposes
 * every per-type cache, so the storage service can save all types in one pass.
 */
using IxtaVan.Storage;
using InstanceCaching;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace TypeCaching
{
    /// <summary>
    /// 类型缓存，按类型保存实例缓存
    /// </summary>
    class TypeCache
    {
        private ConcurrentDictionary<Type, InstanceCache> typeMap = new ConcurrentDictionary<Type, InstanceCache>();
        public TypeCache()
        {
        }

        /// <summary>
        /// 获取类型的实例缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <result>类型为空或者添加失败时抛出异常</result>
        InstanceCache GetInstanceCache<T>() where T : ISaveChangable
        {
            return GetInstanceCache(typeof(T));
        }

        /// <summary>
        /// 获取类型的实例缓存
        /// </summary>
        /// <param name="type"></param>
        /// <result>类型为空或者添加失败时抛出异常</result>
        InstanceCache GetInstanceCache(Type type)
        {
            if (type == null) throw new NullReferenceException("TypeCache.GetInstanceCache: type 为空");
            if (typeMap.TryGetValue(type, out var res))
            {
                return res;
            }
            res = new InstanceCache(type);
            // TryAdd fails only if another thread added the same type after the lookup above; in
            // that race this method uses the other thread's cache.
            if (typeMap.TryAdd(type, res))
            {
                return res;
            }
            if (typeMap.TryGetValue(type, out res))
            {
                return res;
            }
            throw new Exception($"TypeCache.GetInstanceCache: map.TryAdd 添加实例失败 type {type} ");
        }


        /// <summary>
        /// Get：获取缓存的存储实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T Fetch<T>(string key) where T : ISaveChangable
        {
            // A Fetch for a type not seen before still creates and registers an empty cache, which
            // then returns default unless the type is just-time-save.
            var typeCache = this.GetInstanceCache<T>();

            var res = typeCache.GetInstance<T>(key);
            return res;
        }

        /// <summary>
        /// Set:更新缓存的存储实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void Upsert<T>(string key, T val) where T : ISaveChangable
        {
            var typeCache = this.GetInstanceCache<T>();
            typeCache.Upsert<T>(key, val);
        }

        public IEnumerable<InstanceCache> GetInstanceCaches()
        {
            return typeMap.Values;
        }

    }

}
