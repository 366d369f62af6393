/*
 * Exposes well-known native animation types as static properties, each resolved by name through
 * AnimationHelper.GetNativeAnimType.
 */
namespace IxtaVan.Core.Animation
{
    public static class NativeAnimEffects
    {
		/// <summary>
		/// Nothing is cached: every property access repeats the lookup, so the result is whatever
		/// the helper returns at that moment.
		/// </summary>
		private static NativeAnimType GetByName(string name)
		{
			return IxtaVan.Core.Utils.AnimationHelper.GetNativeAnimType(name);
		}

		/// <summary>
		/// 五角星路径动画。
		/// </summary>
		public static NativeAnimType PathStar { get => GetByName("五角星"); }

		public static NativeAnimType Custom { get => GetByName("自定义"); }

		/// <summary>
		/// 出现。
		/// </summary>
		public static NativeAnimType Appear { get => GetByName("出现"); }

		public static NativeAnimType Disappear { get => GetByName("消失"); }

		public static NativeAnimType FadeIn { get => GetByName("淡入"); }
		public static NativeAnimType FlyIn { get => GetByName("飞入"); }

		public static NativeAnimType FadeOut { get => GetByName("淡出"); }

		/// <summary>
		/// Empty looks up the same name as Custom.
		/// </summary>
		public static NativeAnimType Empty { get => GetByName("自定义"); }

		/// <summary>
		/// 缩放变化。
		/// </summary>
		public static NativeAnimType GrowShrink { get => GetByName("放大缩小"); }

		/// <summary>
		/// 跳弹进入行为。
		/// </summary>
		public static NativeAnimType BounceIn { get => GetByName("弹跳进入"); }

		public static NativeAnimType BounceOut { get => GetByName("弹跳退出"); }

		/// <summary>
		/// 跷跷板。
		/// </summary>
		public static NativeAnimType Teeter { get => GetByName("跷跷板"); }
	}
}
