/*
 * Routes each record type to its own InstanceCache and creates one the first time a type is loaded
 * or saved. It also exposes all the caches to StorageServiceWarp.SaveChange.
 */
using IxtaVan.Storage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using InstanceCaching;

namespace TypeCaching
{
    /// <summary>
    /// 缓存管理器
    /// 派发实例缓存
    /// </summary>
    class TypeCache
    {
        private ConcurrentDictionary<Type, InstanceCache> _underlyingData;

        public TypeCache()
        {
            _underlyingData = new ConcurrentDictionary<Type, InstanceCache>();
        }

        /// <summary>
        /// 查询类型对应的实例缓存仓库
        /// </summary>
        private InstanceCache? GetInstanceCache<TInstance>() where TInstance : ISaveChangable
        {
            return GetInstanceCache(typeof(TInstance));
        }

        //仅进行类型安全检查，不进行类型的INTSTANCE检查
        private InstanceCache? GetInstanceCache(Type type)
        {
            if (type == null)
            { throw new NullReferenceException("TypeCache.GetInstanceCache: type 为空"); }

            // Once created, a type's InstanceCache is reused for the life of this TypeCache, and
            // nothing here removes it.
            if (_underlyingData.TryGetValue(type, out var res))
            {
                return res;
            }
            else
            {
                //添加实例至map 并返回
                InstanceCache cache = new InstanceCache(type);
                // TryAdd fails only if another thread added the same type after the TryGetValue
                // above, and that case returns the other thread's cache.
                if (_underlyingData.TryAdd(type, cache))
                {
                    return cache;
                }
                else//添加失败
                {
                    return _underlyingData[type];
                }
            }
        }

        public T? Load<T>(string key) where T : ISaveChangable
        {
            var item = GetInstanceCache<T>();
            // Fetch does not yield null here, because a miss returns a new instance.
            return item.Fetch<T>(key);
        }

        public void Save<T>(string key, T instance) where T : ISaveChangable
        {
            var item = GetInstanceCache<T>();
            item.Upsert<T>(key, instance);
        }

        public IEnumerable<InstanceCache> GetAllCaches()
        {
            // Values is a snapshot, so types first used after this call are not included.
            return _underlyingData.Values;
        }
    }
}
