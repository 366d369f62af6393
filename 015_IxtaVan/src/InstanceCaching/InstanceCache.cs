/*
 * Holds the in-memory records of one entity type, keyed by string, on behalf of TypeCache. Upsert
 * stores a clone whose Id is forced to the key, and writes that clone to the database at once when
 * Helper.IsJustTimeSave allows it for the type. Fetch hands back a clone, or a new instance on a
 * miss. Both require T to be exactly the cache's type, so a subclass or base type is rejected with
 * TypeAccessException.
 */
using IxtaVan.Storage;
using IxtaVan.Storage.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace InstanceCaching
{
    /// <summary>
    /// 实例缓存
    /// </summary>
    partial class InstanceCache
    {
        /// <summary>
        /// Values are the objects from GetCloneObject, never the caller's own references.
        /// </summary>
        private ConcurrentDictionary<string, ISaveChangable> _cache;

        //类型
        private Type _type;

        public System.Type GetEntityType()
        {
            return _type;
        }

        public InstanceCache(Type type)
        {
            _cache = new ConcurrentDictionary<string, ISaveChangable>();
            if (type == null)
            {
                throw new ArgumentNullException("InstanceCache.Upsert: type 不能为空");
            }
            this._type = type;
        }

        public IEnumerable<ISaveChangable> GetInstances()
        {
            // ConcurrentDictionary.Values is a snapshot, so SaveChange iterates a fixed list even
            // if Upsert runs meanwhile.
            return _cache.Values;
        }

        /// <summary>
        /// 添加一个实例到缓存中
        /// </summary>
        public void Upsert<T>(string key, T obj) where T : ISaveChangable
        {
            if (string.IsNullOrWhiteSpace(key))
            { throw new ArgumentNullException("InstanceCache.Upsert: key 不能为空"); }

            if (typeof(T) != this._type)
            { throw new TypeAccessException($"InstanceCache.Upsert: 查询类型不匹配 T {typeof(T)} type {this._type}"); }


            //先克隆一份 关键！！！！
            var clonedObj = GetCloneObject(obj);

            // Keeps the dictionary key and the database primary key equal, e.g.
            // Upsert("appsettings", x) stores a copy with Id "appsettings" whatever x.Id was.
            clonedObj.Id = key;//关键绑定数据库存储键值==主键！ 覆盖

            if (_cache.TryAdd(key, clonedObj)) //不存在情况没冲突 直接添加
            {
                //更新到数据表实时存储 并更新到缓存              
                AutoUpdateToStorage(clonedObj);
            }
            else //添加失败的情况下 进行覆盖
            {
                bool isChanged = false;

                if (_cache.TryGetValue(key, out var olddata))
                {
                    // Replaces the entry only if it is still the one just read. If another thread
                    // changed or removed it in between, isChanged stays false and the call throws.
                    if (_cache.TryUpdate(key, clonedObj, olddata))
                    {
                        isChanged = true;
                        AutoUpdateToStorage(clonedObj);

                    }
                }

                if (!isChanged)
                {      //异常情况 说明这种情况 添加修改失败
                    throw new Exception($"InstanceCache.Upsert: key {key} obj {obj}");
                }
            }
        }

        private void AutoUpdateToStorage<T>(T cloned) where T : ISaveChangable
        {
            // Without just-in-time saving, the clone stays only in memory until
            // StorageServiceWarp.SaveChange.
            if (!Helper.IsJustTimeSave(this._type))
            { return; }//仅添加二级存储机制
            IxtaVan.Desktop.Database.Access.Connect(db =>
            {
                db.GetCollection<T>().Upsert(cloned);
            });


        }

        /// <summary>
        /// 获取一个实例 并保证实例和key的统一
        /// </summary>
        /// <typeparam name="T">实例类型模板</typeparam>
        /// <param name="key">存储的键值id </param>
        public T Fetch<T>(string key) where T : ISaveChangable
        {
            if (string.IsNullOrWhiteSpace(key))
            { throw new ArgumentNullException("InstanceCache.Get: key 不能为空"); }

            if (typeof(T) != this._type)
            { throw new TypeAccessException($"InstanceCache.Get: 查询类型不匹配 T {typeof(T)} type {this._type}"); }



            if (_cache.TryGetValue(key, out var instance))
            {
                //将查找请求类型 转化为实例类型

                return GetCloneObject<T>(instance);
            }
            else
            {
                // A miss returns an instance that is not stored, and StorageServiceWarp.Get checks
                // its Id to detect the miss.
                T newIinstance = Activator.CreateInstance<T>();
                //不存在则生成返回
                return newIinstance;
            }
        }

        //从实例目标对象转化得到克隆对象
        private T GetCloneObject<T>(ISaveChangable instance) where T : ISaveChangable
        {
            // The caller has already checked typeof(T), so this fails only when a stored value is
            // not a T.
            if (instance is T)
            {
                T cloned = (T)instance;
                return GetCloneObject(cloned);
            }
            else
            {
                throw new Exception($"InstanceCache.GetCloneObject: 类型转换失败 T {typeof(T)} <- type {_type}");
            }
        }

    }
}
