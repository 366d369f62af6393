/*
 * Base class for recorded effects and behaviours, carrying the Timing and extra data that XML
 * serialization writes. The XmlInclude attributes let the serializer accept the two derived types
 * wherever this base is declared.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
	[XmlInclude(typeof(EffectInformation))]
	[XmlInclude(typeof(BehaviorInformation))]
	public abstract class TimeInformation : ICloneable
	{
		#region 序列化参数

		public Timing Timing { get; set; } = new Timing();

		/// <summary>
		/// Ani420 序列化 Extra 使用。
		/// </summary>
		public ExtraList ExtraList { get; set; } = new ExtraList();

		#endregion

		protected TimeInformation()
		{

		}

		/// <param name="dst"></param>
		protected virtual void CopyTo(TimeInformation dst)
		{
			CopyTo(this, dst);
		}

		/// <summary>
		/// Copies only the Timing, into a fresh instance, so source and target never share it;
		/// ExtraList and subclass data are left alone.
		/// </summary>
		public static void CopyTo(TimeInformation from, TimeInformation target)
		{
			var newTiming = new Timing();
			newTiming.Duration = from.Timing.Duration;
			newTiming.Delay = from.Timing.Delay;
			newTiming.Repeat = from.Timing.Repeat;
			newTiming.SmoothStart = from.Timing.SmoothStart;
			newTiming.SmoothEnd = from.Timing.SmoothEnd;
			newTiming.BounceEnd = from.Timing.BounceEnd;
			newTiming.Accelerate = from.Timing.Accelerate;
			newTiming.Decelerate = from.Timing.Decelerate;
			newTiming.BounceEndIntensity = from.Timing.BounceEndIntensity;
			newTiming.AutoReverse = from.Timing.AutoReverse;
			newTiming.Speed = from.Timing.Speed;
			newTiming.Rewind = from.Timing.Rewind;

			target.Timing = newTiming;
		}

		/// <summary>
		/// Places the item at its mirror position on a timeline of length totalDuration. For
		/// example, total 2, delay 0.5 and duration 1 gives delay 0.5, while delay 1.5 gives 0
		/// because the negative result is clamped.
		/// </summary>
		public virtual void Reverse(float totalDuration)
		{
			float delayTime = this.Timing.Delay;
			float dur = this.Timing.Duration;

			this.Timing.Delay = Math.Max(0, totalDuration - (delayTime + dur));
		}

		public abstract object Clone();

		public virtual void ToPreview(ObjectState objectState, float second)
		{

		}
	}
}
