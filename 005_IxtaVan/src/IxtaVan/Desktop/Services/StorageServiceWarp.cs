/*
 * Serves typed settings objects by string key, looking first in a per-type memory cache, then in
 * the LiteDB database, and finally building a fresh instance. Upsert writes into the cache and
 * then raises a storagechanged event carrying the type and key. SaveChange opens a connection and
 * pushes every cached instance of every type into its LiteDB collection.
 */
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Events;
using IxtaVan.Storage;
using IxtaVan.Storage.Events;
using LiteDB;
using System;
using System.Linq;
using System.Reflection;
using TypeCaching;

namespace IxtaVan.Desktop.Services
{
	public class StorageServiceWarp : IStorageService
	{
		/// <summary>
		/// 对象实例缓存
		/// </summary>
		private TypeCache Cache = new TypeCache();

		/// <summary>
		/// 获取最新存储对象（优先依次从缓存和数据库中获取，都获取不到创建新的实例，并添加到缓存）
		/// </summary>
		/// <param name="key"></param>
		/// <result>获取最新存储信息，确保不为null</result>
		public T Get<T>(string key) where T : ISaveChangable
		{
			if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key 不能为空");
			T instance = default;
			instance = GetFromCache<T>(key);
			// A cache hit is used only when it is non-null with a non-blank Id; otherwise the
			// database is tried, and any record found is put in the cache.
			if (instance == null || string.IsNullOrWhiteSpace(instance.Id))
			{
				instance = LoadFromDatabase<T>(key);
				if (instance != null)
				{
					SetToCache(key, instance);
				}
			}
			// When neither source has the key, T is built with its public parameterless
			// constructor, which Activator requires.
			if (instance == null)
            {
                instance = Activator.CreateInstance<T>();
                SetToCache(key, instance);
            }
            // The Id is always set to the key, so the returned object's Id matches the lookup key.
            instance.Id = key;
            return instance;
        }

		/// <summary>
		/// 获取最新存储对象（优先依次从缓存和数据库中获取，都获取不到创建新的实例，并添加到缓存）
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T Get<T>() where T : ISaveChangable
		{
			// The key is the lower-cased type name, e.g. a type named AppSetting gives the key
			// appsetting.
			var key = typeof(T).Name.Split('.').LastOrDefault()?.ToLower();
			return Get<T>(key);
		}

		/// <summary>
		/// 获取值-从缓存获取，并设置Id
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private T GetFromCache<T>(string key) where T : ISaveChangable
		{
			var data = Cache.Fetch<T>(key);
			if (data != null)
			{
				data.Id = key;
			}
			return data;
		}

		/// <summary>
		/// 设置值-写入缓存
		/// </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		private void SetToCache<T>(string key, T val) where T : ISaveChangable
		{
			Cache.Upsert(key, val);
		}

		/// <summary>
		/// 获取值-从数据库获取指定类型的值
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <returns></returns>
		private T LoadFromDatabase<T>(string key) where T : ISaveChangable
		{
			var data = default(T);
			// The callback stores the result in data, which stays default when FindById finds no
			// record.
			Access.Connect(db =>
			{
				var collection = db.GetCollection<T>();
				data = collection.FindById(key);
			});
			return data;
		}
		/// <summary>
		/// 更新插入值：实际操作也是对缓存进行的
		/// </summary>
		/// <param name="key"></param>
		/// <param name="data"></param>
		public void Upsert<T>(string key, T data) where T : ISaveChangable
		{
			if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key 不能为空");
			Cache.Upsert(key, data);
			
			//发送存储变化事件
			EventBus.Instance.Send(new InfoStorageChangeEventArgs
			{
				Type = typeof(T),
				Key = key
			}, "storagechanged");
		}

		/// <summary>
		/// 更新插入值：实际操作也是对缓存进行的
		/// 此处的data自己拥有Id，不像Upsert(key,data)有外部给定的Id
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="data"></param>
		public void Upsert<T>(T data) where T : ISaveChangable
		{
			Upsert(data.Id, data);
		}

		public void SaveChange()
		{
			Access.Connect(SaveToDatabase);
		}

		private void SaveToDatabase(LiteDatabase c)
		{
			// Reflection finds the parameterless GetCollection<T>, which is then closed over each
			// cached runtime type, because the cache holds types only as Type values.
			var method = c.GetType().GetMethods().Where(m => m.Name == "GetCollection" && m.GetParameters().Length == 0).First();
			foreach (var item in Cache.GetInstanceCaches())
			{
				var instCollection = method.MakeGenericMethod(item.Type);
				var data = instCollection.Invoke(c, new object[] { });

				var upsert_method = data.GetType().GetMethods().Where(m => m.Name == "Upsert" && m.GetParameters().Length == 1).First();

				foreach (var ins in item.GetInstances())
				{
					// Upsert is keyed by Id, so saving twice writes the same records again instead
					// of duplicating them.
					upsert_method.Invoke(data, new object[] { ins });
				}
			}
		}
	}
}
