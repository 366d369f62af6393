/*
 * Turns slide animation effects into serializable descriptions. Record copies the incoming effects
 * into a list and sends each one through RecordOne. It returns either that single description or a
 * group wrapping all of them. RecordOne asks the shared DangerNativeList whether an effect may be
 * rebuilt. If not, RecordNativeEffect keeps only the native effect type, arguments and timing;
 * otherwise RecordArtificialEffect copies every behaviour into its own information class.
 * SetTimeDetail is the shared step that copies a Timing into the model, and reversed playback is
 * flattened by making the speed positive and calling Reverse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

using P = Microsoft.Office.Interop.PowerPoint;
using IxtaVan.Core.Utils;

namespace IxtaVan.Core.Animation
{
    public static class Recorder
    {
		static Recorder()
		{
			
		}

		/// <summary>
		/// Throws ArgumentException when the sequence is empty. A single effect is returned as its
		/// own description, not wrapped, so callers get a GroupEffectInformation only for two or
		/// more effects, and the group keeps the input order.
		/// </summary>
		public static EffectInformation Record(IEnumerable<P.Effect> effects)
		{
			// Both default lists are shared static instances, so entries added to them anywhere
			// else affect every call.
			var dangerNativeList = DangerNativeList.Default;
			var scaleEffectList = ScaleEffectList.Default;

			// Copying into a list enumerates the input exactly once, so a lazy sequence is not
			// re-run by the count check and then again by the loop.
			var tmpEffects = new List<P.Effect>(effects);

			if(tmpEffects.Count == 0)
				throw new ArgumentException("Recorder.Record: effects 集合成员不能为空。");


			if (tmpEffects.Count == 1)
			{
				var a_eff = tmpEffects.First();
				var eff = RecordOne(dangerNativeList, scaleEffectList, a_eff);

				return eff;

			}
			else
			{
				var effInfos = new List<EffectInformation>();
				// Each effect is recorded on its own; an exception from any one of them ends the
				// whole call, and no partial group is returned.
				foreach (var _eff in tmpEffects)
				{
					effInfos.Add(RecordOne(dangerNativeList, scaleEffectList, _eff));
				}

				return RecordGroupEffect(effInfos);
			}
			
		}

		/// <summary>
		/// The danger list decides the path: an effect it refuses is stored as a native effect, and
		/// every other one is rebuilt behaviour by behaviour.
		/// </summary>
		private static EffectInformation RecordOne(DangerNativeList dangerNativeList, ScaleEffectList scaleEffectList, P.Effect eff)
		{

			NativeAnimType animType = eff.GetNativeAnimType();
			string behaviorCode = animType.GetBehaviorCode();
			string BehaviorsCode = AnimationHelper.CreateBehaviorCode(eff);

			if (!dangerNativeList.CanRecord(eff))
			{
				Logger.Info("Recorder.RecordOne: 已处理为原生动画");
				return RecordNativeEffect(eff);
			}

			Logger.Info("Recorder.RecordOne: 已处理为人工动画");
			return RecordArtificialEffect(eff);
		}

		/// <summary>
		/// 设置时间细节。
		/// </summary>
		/// <param name="timeInfo"></param>
		/// <param name="tim"></param>
		private static void SetTimeDetail(Timing timeInfo, P.Timing tim)
		{
			timeInfo.Duration = tim.Duration;
			timeInfo.Delay = tim.TriggerDelayTime;
			// A repeat count of int.MinValue is stored as 999; any other count is copied
			// unchanged.
			timeInfo.Repeat = tim.RepeatCount == int.MinValue ? 999 : tim.RepeatCount;
			// The tri-state flags are kept as their raw integer values, while Rewind further down
			// becomes a bool that is true only for msoTrue, so any other state reads as false.
			timeInfo.SmoothStart = (int)tim.SmoothStart;
			timeInfo.SmoothEnd = (int)tim.SmoothEnd;
			timeInfo.BounceEnd = (int)tim.BounceEnd;
			timeInfo.Accelerate = tim.Accelerate;
			timeInfo.Decelerate = tim.Decelerate;
			timeInfo.BounceEndIntensity = tim.BounceEndIntensity;
			timeInfo.AutoReverse = (int)tim.AutoReverse;
			timeInfo.Speed = tim.Speed;
			timeInfo.Rewind = tim.RewindAtEnd == MsoTriState.msoTrue;
		}

		/// <summary>
		/// Copies the descriptions into a new list, so later changes to the caller's collection
		/// don't reach the group; the items themselves are shared, not cloned.
		/// </summary>
		public static GroupEffectInformation RecordGroupEffect(IEnumerable<EffectInformation> effs)
		{
			var result = new GroupEffectInformation();
			var container = new List<EffectInformation>();
			container.AddRange(effs);

			result.EffectInformationList = container;
			return result;
		}

		/// <summary>
		/// Records the effect's timing and text-unit mode, then walks its behaviours in order and
		/// builds one BehaviorInformation for each. Color behaviours throw, and so does any type
		/// other than motion, scale, rotation, property, filter and set, so one unsupported
		/// behaviour aborts the whole effect.
		/// </summary>
		public static ArtificialEffectInformation RecordArtificialEffect(P.Effect eff)
		{
			var effInf = new ArtificialEffectInformation();

			P.Timing effTiming = eff.Timing;
			SetTimeDetail(effInf.Timing, effTiming);

			effInf.TextUnitEffect = (int)eff.EffectInformation.TextUnitEffect;

			effInf.Timing.Speed = eff.Timing.Speed;

			effInf.Timing.Rewind = eff.Timing.RewindAtEnd == MsoTriState.msoTrue;
			effInf.BehaviorInformationList = new List<BehaviorInformation>();

			effInf.NativeType = AnimEffectData.GetNativeAnimType(eff);

			// 挨个解析 Behavior。
			foreach (P.AnimationBehavior behavior in eff.Behaviors)
			{
				BehaviorInformation bInfo = null;

				// The behaviour's own timing is read before the switch and applied after it, so
				// every branch that doesn't throw must leave bInfo non-null.
				P.Timing behaviorTiming = behavior.Timing;

				// Motion keeps from, to and by on both axes plus the path string; scale keeps the
				// same six values; rotation keeps from, to and by.
				switch (behavior.Type)
				{
					case P.MsoAnimType.msoAnimTypeMotion:
						bInfo = new MotionBehaviorInformation()
						{
							FromX = behavior.MotionEffect.FromX,
							FromY = behavior.MotionEffect.FromY,
							ToX = behavior.MotionEffect.ToX,
							ToY = behavior.MotionEffect.ToY,
							ByX = behavior.MotionEffect.ByX,
							ByY = behavior.MotionEffect.ByY,
							Path = behavior.MotionEffect.Path
						};
						break;
					case P.MsoAnimType.msoAnimTypeColor:
						throw new Exception("颜色相关处理暂时无效。");

					case P.MsoAnimType.msoAnimTypeScale:
						bInfo = new ScaleBehaviorInformation()
						{
							FromX = behavior.ScaleEffect.FromX,
							FromY = behavior.ScaleEffect.FromY,
							ToX = behavior.ScaleEffect.ToX,
							ToY = behavior.ScaleEffect.ToY,
							ByX = behavior.ScaleEffect.ByX,
							ByY = behavior.ScaleEffect.ByY
						};
						break;
					case P.MsoAnimType.msoAnimTypeRotation:
						bInfo = new RotationBehaviorInformation()
						{
							From = behavior.RotationEffect.From,
							To = behavior.RotationEffect.To,
							By = behavior.RotationEffect.By
						};
						break;
					case P.MsoAnimType.msoAnimTypeProperty:
						bInfo = new PropertyBehaviorInformation();
						PropertyBehaviorInformation behaviorInf_Property = bInfo as PropertyBehaviorInformation;
						// The animated property is kept as an int. From and To are copied only
						// when the probes below can read them, and otherwise stay unset rather
						// than failing the record.
						behaviorInf_Property.Property = (int)behavior.PropertyEffect.Property;

						// 对象 From 不一定会自动获取到具体的值。
						if (CanGetBehaviorFrom(behavior.PropertyEffect))
						{
							behaviorInf_Property.From = behavior.PropertyEffect.From;
						}
						if (CanGetBehaviorTo(behavior.PropertyEffect))
						{
							behaviorInf_Property.To = behavior.PropertyEffect.To;
						}

						behaviorInf_Property.KeyPoints = new List<KeyPointInformation>();
						// Key points are appended in the order the effect's Points collection
						// lists them, each with its time, value and formula.
						foreach (P.AnimationPoint item in behavior.PropertyEffect.Points)
						{
							(bInfo as PropertyBehaviorInformation).KeyPoints.Add(new KeyPointInformation()
							{
								Time = item.Time,
								Value = item.Value,
								Formula = item.Formula
							});
						}
						break;
					case P.MsoAnimType.msoAnimTypeFilter:
						// Fade filters come back as opacity property behaviours rather than filter
						// behaviours.
						bInfo = FilterConverter(behavior);

						break;
					case P.MsoAnimType.msoAnimTypeSet:
						bInfo = new SetBehaviorInformation();
						SetBehaviorInformation behaviorInf_Set = bInfo as SetBehaviorInformation;
						if(behaviorInf_Set != null)
						{
							behaviorInf_Set.Property = (int)behavior.SetEffect.Property;
							// The target value is read only when a property is actually set; with
							// msoAnimNone, Value stays unset.
							if(behaviorInf_Set.Property != (int)P.MsoAnimProperty.msoAnimNone)
							{
								behaviorInf_Set.Value = behavior.SetEffect.To;
							}
						}
						
						break;
					default:
						throw new Exception("Command 和 None 型行为暂时无法处理。");
				}

				// 开始时间偏移量！
				SetTimeDetail(bInfo.Timing, behaviorTiming);

				// 如果是倒放的话，就得做一些变动。
				if (behaviorTiming.Speed < 0)
				{
					// Negative speed marks reversed playback. The speed is stored as positive and
					// Reverse is called with the behaviour's own duration as the total, so the
					// stored behaviour never carries a negative speed.
					bInfo.Timing.Speed = Math.Abs(bInfo.Timing.Speed);
					bInfo.Reverse(bInfo.Timing.Duration);
				}


				effInf.BehaviorInformationList.Add(bInfo);


			}

			// The same flattening is applied to the whole effect after all behaviours are added,
			// this time with the effect's duration as the total.
			if (effTiming.Speed < 0)
			{
				effInf.Timing.Speed = Math.Abs(effInf.Timing.Speed);
				effInf.Reverse(effInf.Timing.Duration);
			}

			return effInf;
		}

		/// <summary>
		/// Builds a ScaleModifiedEffectInformation through the same steps as
		/// RecordArtificialEffect. The set branch likewise reads SetEffect.To only when the
		/// property is not msoAnimNone.
		/// </summary>
		public static ScaleModifiedEffectInformation RecordScaleModifiedEffect(P.Effect eff)
		{
			var effInf = new ScaleModifiedEffectInformation();

			P.Timing effTiming = eff.Timing;
			SetTimeDetail(effInf.Timing, effTiming);

			effInf.TextUnitEffect = (int)eff.EffectInformation.TextUnitEffect;

			effInf.Timing.Speed = eff.Timing.Speed;

			effInf.Timing.Rewind = eff.Timing.RewindAtEnd == MsoTriState.msoTrue;
			effInf.BehaviorInformationList = new List<BehaviorInformation>();

			effInf.NativeType = AnimEffectData.GetNativeAnimType(eff);

			// 挨个解析 Behavior。
			foreach (P.AnimationBehavior behavior in eff.Behaviors)
			{
				BehaviorInformation bInfo = null;

				P.Timing behaviorTiming = behavior.Timing;

				switch (behavior.Type)
				{
					case P.MsoAnimType.msoAnimTypeMotion:
						bInfo = new MotionBehaviorInformation()
						{
							FromX = behavior.MotionEffect.FromX,
							FromY = behavior.MotionEffect.FromY,
							ToX = behavior.MotionEffect.ToX,
							ToY = behavior.MotionEffect.ToY,
							ByX = behavior.MotionEffect.ByX,
							ByY = behavior.MotionEffect.ByY,
							Path = behavior.MotionEffect.Path
						};
						break;
					case P.MsoAnimType.msoAnimTypeColor:
						throw new Exception("颜色相关处理暂时无效。");

					case P.MsoAnimType.msoAnimTypeScale:
						bInfo = new ScaleBehaviorInformation()
						{
							FromX = behavior.ScaleEffect.FromX,
							FromY = behavior.ScaleEffect.FromY,
							ToX = behavior.ScaleEffect.ToX,
							ToY = behavior.ScaleEffect.ToY,
							ByX = behavior.ScaleEffect.ByX,
							ByY = behavior.ScaleEffect.ByY
						};
						break;
					case P.MsoAnimType.msoAnimTypeRotation:
						bInfo = new RotationBehaviorInformation()
						{
							From = behavior.RotationEffect.From,
							To = behavior.RotationEffect.To,
							By = behavior.RotationEffect.By
						};
						break;
					case P.MsoAnimType.msoAnimTypeProperty:
						bInfo = new PropertyBehaviorInformation();
						PropertyBehaviorInformation behaviorInf_Property = bInfo as PropertyBehaviorInformation;
						behaviorInf_Property.Property = (int)behavior.PropertyEffect.Property;

						// 对象 From 不一定会自动获取到具体的值。
						if (CanGetBehaviorFrom(behavior.PropertyEffect))
						{
							behaviorInf_Property.From = behavior.PropertyEffect.From;
						}
						if (CanGetBehaviorTo(behavior.PropertyEffect))
						{
							behaviorInf_Property.To = behavior.PropertyEffect.To;
						}

						behaviorInf_Property.KeyPoints = new List<KeyPointInformation>();
						foreach (P.AnimationPoint item in behavior.PropertyEffect.Points)
						{
							(bInfo as PropertyBehaviorInformation).KeyPoints.Add(new KeyPointInformation()
							{
								Time = item.Time,
								Value = item.Value,
								Formula = item.Formula
							});
						}
						break;
					case P.MsoAnimType.msoAnimTypeFilter:
						bInfo = FilterConverter(behavior);

						break;
					case P.MsoAnimType.msoAnimTypeSet:
						var setInfo = new SetBehaviorInformation()
						{
							Property = (int)behavior.SetEffect.Property
						};
						if (setInfo.Property != (int)P.MsoAnimProperty.msoAnimNone)
						{
							setInfo.Value = behavior.SetEffect.To;
						}
						bInfo = setInfo;
						break;
					default:
						throw new Exception("Command 和 None 型行为暂时无法处理。");
				}

				// 开始时间偏移量！
				SetTimeDetail(bInfo.Timing, behaviorTiming);

				// 如果是倒放的话，就得做一些变动。
				if (behaviorTiming.Speed < 0)
				{
					bInfo.Timing.Speed = Math.Abs(bInfo.Timing.Speed);
					bInfo.Reverse(bInfo.Timing.Duration);
				}

				effInf.BehaviorInformationList.Add(bInfo);
			}

			if (effTiming.Speed < 0)
			{
				effInf.Timing.Speed = Math.Abs(effInf.Timing.Speed);
				effInf.Reverse(effInf.Timing.Duration);
			}

			return effInf;
		}
		/// <summary>
		/// Probes PropertyEffect.From by reading it and catching any exception; false means the
		/// value can't be read for this effect.
		/// </summary>
		public static bool CanGetBehaviorFrom(P.PropertyEffect propertyEffect)
		{
			try
			{
				var _ = propertyEffect.From;

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// Probes To the same way; the two are checked separately so each value is kept whenever it
		/// alone can be read.
		/// </summary>
		public static bool CanGetBehaviorTo(P.PropertyEffect propertyEffect)
		{
			try
			{
				var _ = propertyEffect.To;

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Produces a plain two-value animation with an empty key point list; its Timing is the
		/// default one from the base class.
		/// </summary>
		public static PropertyBehaviorInformation GetSimplePropertyBehaviorInformation(P.MsoAnimProperty property, float from, float to)
		{
			return new PropertyBehaviorInformation()
			{
				Property = (int)property,
				From = from,
				To = to,
				KeyPoints = new List<KeyPointInformation>()
			};
		}

		/// <summary>
		/// A fade filter becomes an opacity change: 0 to 1 when it reveals, 1 to 0 otherwise. Any
		/// other filter keeps its reveal flag and main type as ints. Its subtype is null when
		/// reading it throws, so a filter without a readable subtype is still recorded.
		/// </summary>
		private static BehaviorInformation FilterConverter(P.AnimationBehavior behavior)
		{
			if (behavior.FilterEffect.Type == P.MsoAnimFilterEffectType.msoAnimFilterEffectTypeFade)
			{
				if (behavior.FilterEffect.Reveal == MsoTriState.msoTrue)
				{
					return GetSimplePropertyBehaviorInformation(P.MsoAnimProperty.msoAnimOpacity, 0f, 1f);
				}
				else
				{
					return GetSimplePropertyBehaviorInformation(P.MsoAnimProperty.msoAnimOpacity, 1f, 0f);
				}
			}
			else
			{
				P.MsoAnimFilterEffectSubtype? subFilter = null;

				try
				{
					subFilter = behavior.FilterEffect.Subtype;
				}
				catch
				{

				}

				return new FilterBehaviorInformation()
				{
					Reveal = (int)behavior.FilterEffect.Reveal,
					MainFilter = (int)behavior.FilterEffect.Type,
					SubFilter = (int?)subFilter
				};
			}
		}

		/// <summary>
		/// Reads EffectType inside a try block and reports whether that succeeded, which lets
		/// RecordNativeEffect throw its own message instead of the interop error.
		/// </summary>
		private static bool CanGetEffectType(P.Effect effect)
		{
			try
			{
				P.MsoAnimEffect _ = effect.EffectType;

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Throws when EffectType can't be read. Behaviors[1] is the first behaviour, since Office
		/// collections start at 1. Spin passes its rotation By, grow/shrink passes ByX then ByY,
		/// and types numbered 86 or higher pass the motion path. Numbers are formatted with the
		/// current culture, and every other type leaves Arguments null.
		/// </summary>
		public static NativeEffectInformation RecordNativeEffect(P.Effect eff)
		{
			var effInf = new NativeEffectInformation();

			P.Timing effTiming = eff.Timing;
			effInf.Arguments = null;

			if (!CanGetEffectType(eff))
			{
				throw new Exception("无法解析指定 Effect 的 EffectType，动画源可能为闪烁。");
			}

			if (eff.EffectType == P.MsoAnimEffect.msoAnimEffectSpin)
			{
				effInf.Arguments = new string[] { eff.Behaviors[1].RotationEffect.By.ToString() };
			}
			else if (eff.EffectType == P.MsoAnimEffect.msoAnimEffectGrowShrink)
			{
				effInf.Arguments = new string[] { string.Format("{0}", eff.Behaviors[1].ScaleEffect.ByX),
					string.Format("{0}", eff.Behaviors[1].ScaleEffect.ByY) };
			}
			else if ((int)eff.EffectType >= 86)
			{
				//由于自定义特效涉及到一个命令参数，需要分开传。
				effInf.Arguments = new string[] { eff.Behaviors[1].MotionEffect.Path };
			}

			effInf.AnimEffect = eff.EffectType;
			effInf.Exit = eff.Exit;
			effInf.Timing.Speed = eff.Timing.Speed;

			effInf.Timing.Rewind = eff.Timing.RewindAtEnd == MsoTriState.msoTrue;

			effInf.NativeType = AnimEffectData.GetNativeAnimType(eff);

			effInf.TextUnitEffect = (int)eff.EffectInformation.TextUnitEffect;

			// SetTimeDetail runs last and rewrites every timing field, including Speed and Rewind,
			// from the effect's Timing.
			SetTimeDetail(effInf.Timing, effTiming);

			return effInf;
		}
	}
}
