/*
 * Keeps static tables that map each shape attribute to an accessor object, filled once by the
 * static constructor. Every accessor goes into the combined table and into one group table: size,
 * center and rotation; the four adjustments; or the two picture offsets. GetValue and SetValue
 * look the attribute up in the size, center and rotation table and pass the shape to that
 * accessor's read or write method.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.PowerPoint;
using PowerPointShapeAccessors;
using ShapeAttribute = ShapeProperties.ShapeAttribute;

namespace ShapeBinding
{
	/// <summary>
	/// 形状属性访问器的注册表
	/// </summary>
	internal static class ShapePropertyRegistry
	{
		/// <summary>
		/// Holds every accessor from all three group tables, keyed by the accessor's Type; Register
		/// fills it together with the group table.
		/// </summary>
		private static Dictionary<ShapeAttribute, ShapeAccessor> allHandlers;
		private static Dictionary<ShapeAttribute, ShapeAccessor> getterHandlers;
		private static Dictionary<ShapeAttribute, ShapeAccessor> setterHandlers;
		private static Dictionary<ShapeAttribute, ShapeAccessor> collectionHandlers;

		/// <summary>
		/// 所有已注册的访问器
		/// </summary>
		public static Dictionary<ShapeAttribute, ShapeAccessor> GetAllHandlers()
		{
			return allHandlers;
		}

		/// <summary>
		/// 尺寸、中心与旋转的访问器
		/// </summary>
		public static Dictionary<ShapeAttribute, ShapeAccessor> GetGetterHandlers()
		{
			return getterHandlers;
		}

		/// <summary>
		/// 调整值的访问器
		/// </summary>
		public static Dictionary<ShapeAttribute, ShapeAccessor> GetSetterHandlers()
		{
			return setterHandlers;
		}

		/// <summary>
		/// 图片偏移的访问器
		/// </summary>
		public static Dictionary<ShapeAttribute, ShapeAccessor> GetCollectionHandlers()
		{
			return collectionHandlers;
		}

		/// <summary>
		/// 读取形状的属性值
		/// </summary>
		public static object GetValue(Shape shape, ShapeAttribute attribute)
		{
			// Only the five size, center and rotation attributes are in this table, so an
			// adjustment or picture offset attribute throws KeyNotFoundException.
			return GetGetterHandlers()[attribute].GetValue(shape);
		}

		/// <summary>
		/// 写入形状的属性值
		/// </summary>
		public static void SetValue(Shape shape, ShapeAttribute property, dynamic value)
		{
			// Because value is dynamic, this call to the accessor's SetValue is bound at run time
			// from the value's actual type.
			GetGetterHandlers()[property].SetValue(shape, value);
		}

		static ShapePropertyRegistry()
		{
			// allHandlers must exist before the first AddAccessor, since Register writes into it
			// through GetAllHandlers; each group table is likewise created just before its
			// accessors are added.
			allHandlers = new Dictionary<ShapeAttribute, ShapeAccessor>();
			getterHandlers = new Dictionary<ShapeAttribute, ShapeAccessor>();
			GetGetterHandlers().AddAccessor<ShapeAccessor.WidthAccessor>();
			GetGetterHandlers().AddAccessor<ShapeAccessor.HeightAccessor>();
			GetGetterHandlers().AddAccessor<ShapeAccessor.CenterXAccessor>();
			GetGetterHandlers().AddAccessor<ShapeAccessor.CenterYAccessor>();
			GetGetterHandlers().AddAccessor<ShapeAccessor.RotationAccessor>();
			setterHandlers = new Dictionary<ShapeAttribute, ShapeAccessor>();
			GetSetterHandlers().AddAccessor<ShapeAccessor.FirstAdjustmentAccessor>();
			GetSetterHandlers().AddAccessor<ShapeAccessor.SecondAdjustmentAccessor>();
			GetSetterHandlers().AddAccessor<ShapeAccessor.ThirdAdjustmentAccessor>();
			GetSetterHandlers().AddAccessor<ShapeAccessor.FourthAdjustmentAccessor>();
			collectionHandlers = new Dictionary<ShapeAttribute, ShapeAccessor>();
			GetCollectionHandlers().AddAccessor<ShapeAccessor.PictureOffsetXAccessor>();
			GetCollectionHandlers().AddAccessor<ShapeAccessor.PictureOffsetYAccessor>();
		}

		/// <summary>
		/// 把访问器登记到总表与指定表
		/// </summary>
		private static void Register(Dictionary<ShapeAttribute, ShapeAccessor> handlers, ShapeAccessor accessor)
		{
			// Dictionary.Add throws ArgumentException on a repeated Type, so two accessors for one
			// attribute would make the static constructor fail and leave the class unusable.
			GetAllHandlers().Add(accessor.Type, accessor);
			handlers.Add(accessor.Type, accessor);
		}

		/// <summary>
		/// 创建访问器并登记
		/// </summary>
		private static void AddAccessor<T>(this Dictionary<ShapeAttribute, ShapeAccessor> handlers) where T : ShapeAccessor, new()
		{
			// The new() constraint lets each accessor be built without arguments, so the static
			// constructor only names the type.
			T accessor = new T();
			Register(handlers, accessor);
		}
	}
}
