/*
 * Spreads shape properties across a row of PowerPoint shapes and builds a one-at-a-time fade
 * sequence for them. Easing curves live in a static table keyed by EasingKind; EasingFunction
 * picks a curve and reshapes it for the In, Out or InOut mode. The two ApplyHorizontalDisAnimation
 * overloads read property values through each ShapeAccessor and write new ones: one steps by a
 * constant difference, the other eases between the first and last shapes.
 * CreateSequentialAnimation adds one exit effect per shape to a slide's sequence, timing each
 * shape's visible slice from its position in the row.
 */
using Microsoft.Office.Interop.PowerPoint;
using PowerPointShapeAccessors;

using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Animation {
    internal static partial class ShapeAnimator {

        // 标准缓动函数映射
        static Dictionary<EasingKind, Func<float, float>> EasingFunctions = new Dictionary<EasingKind, Func<float, float>>() {
            { EasingKind.Linear, x => x },
            { EasingKind.Quad, x => x * x },
            { EasingKind.Cubic, x => x * x * x },
            { EasingKind.Quart, x => x * x * x * x },
            { EasingKind.Quint, x => x * x * x * x * x },
            { EasingKind.Expo, x => x == 0 ? 0 : (float)Math.Pow(2, 10 * x - 10) },
            { EasingKind.Circ, x => 1 - (float)Math.Sqrt(1 - Math.Pow(x, 2)) },
            { EasingKind.Back, x => {
                // The curve dips below zero before rising: at x = 0.5 it gives 2.70158·0.125 −
                // 1.70158·0.25 ≈ −0.088, so eased values overshoot past the start.
                const float s = 1.70158f;
                float c3 = s + 1;
                return c3 * x * x * x - s * x * x;
            } },
            { EasingKind.Elastic, x => {
                // The explicit checks pin the ends to exactly 0 and 1. In between, the sine swings
                // with an amplitude of 2^(10x−10), so it stays tiny early and grows near the end.
                const double c4 = (2 * Math.PI) / 3;
                return (float)(x == 0 ? 0 : x == 1 ? 1 :
                    -Math.Pow(2, 10 * x - 10) * Math.Sin((x * 10 - 10.75) * c4));
            } },
            { EasingKind.Bounce, x => {
                const float n1 = 7.5625f;
                const float d1 = 2.75f;
                float result = 0;
                // Mirrors the input, builds a four-parabola bounce on 1 − x, then mirrors the
                // result back. For x = 0, x becomes 1 and falls in the last branch: 7.5625·(1 −
                // 2.625/2.75)² + 0.984375 = 1, so it returns 0.
                x = 1 - x;

                if (x < 1 / d1) {
                    result = n1 * x * x;
                } else if (x < 2 / d1) {
                    x -= 1.5f / d1;
                    result = n1 * x * x + 0.75f;
                } else if (x < 2.5 / d1) {
                    x -= 2.25f / d1;
                    result = n1 * x * x + 0.9375f;
                } else {
                    x -= 2.625f / d1;
                    result = n1 * x * x + 0.984375f;
                }
                return 1 - result;
            } },
            { EasingKind.Random, x => (float)_random.NextDouble() }
        };

        /// <summary>
        /// The Random entry reads this field each time it runs, not when the table is built, so it
        /// returns a fresh value on every call and ignores x.
        /// </summary>
        static Random _random = new Random();

        /// <summary>
        /// 应用缓动函数
        /// </summary>
        /// <param name="para">时间参数 (0-1)</param>
        /// <param name="type">缓动类型</param>
        /// <param name="mode">缓动模式</param>
        private static float EasingFunction(float para, EasingKind type, EasingMode2 mode) {
            // para is expected in 0–1. Kinds missing from the table fall back to the unchanged or
            // mirrored input.
            float t = para;
            switch (mode) {
                case EasingMode2.In:
                    return EasingFunctions.ContainsKey(type)
                        ? EasingFunctions[type](t)
                        : t;
                case EasingMode2.Out:
                    // The Out form mirrors the In curve. For Quad and para 0.25: t = 0.75, f =
                    // 0.5625, and it returns 0.4375, so motion is fast first.
                    t = 1 - para;
                    return EasingFunctions.ContainsKey(type)
                        ? 1 - EasingFunctions[type](t)
                        : t;
                case EasingMode2.InOut:
                    // In the first half the In curve is compressed into 0–0.5. For Quad and para
                    // 0.25: In(0.5) = 0.25, halved to 0.125.
                    if (para < 0.5) {
                        t = 2 * para;
                        return EasingFunction(t, type, EasingMode2.In) * 0.5f;
                    } else {
                        t = 2 * para - 1;
                        return EasingFunction(t, type, EasingMode2.Out) * 0.5f + 0.5f;
                    }
                default:
                    return t;
            }
        }

        /// <summary>
        /// 按前两个图形的属性差值，等距设置其余图形的属性。
        /// </summary>
        /// <param name="pArray">图形组件集合</param>
        /// <param name="paras">动画设置方法</param>
        [Obsolete("没有为 Desktop 添加汇报进度的解决方案。")]
        public static void ApplyHorizontalDisAnimation(IEnumerable<Microsoft.Office.Interop.PowerPoint.Shape> pArray, IEnumerable<ShapeAccessor> paras) {
            // pArray is enumerated several times (Count, First, Skip), so it must yield the same
            // shapes in the same order each time.
            int length = pArray.Count();
            if (length < 3) return;

            var a0 = pArray.First();
            var a1 = pArray.Skip(1).First();
            foreach (var par in paras) {
                int i = 2;
                // Each accessor's value type may differ, so dynamic lets the subtraction and
                // multiplication resolve at run time.
                dynamic root = par.GetValue(a0);
                var delta = par.GetValue(a1) - root;
                foreach (var p in pArray.Skip(2)) {
                    // The third and later shapes continue the step set by the first two. With Left
                    // values 100 and 130, the next shapes get 160, 190 and so on.
                    par.SetValue(p, root + delta * i);
                    i++;
                }
            }
        }

        /// <summary>
        /// 按缓动函数在首尾图形之间插值，设置中间图形的属性。
        /// </summary>
        /// <param name="pArray">图形组件集合</param>
        /// <param name="paras">动画设置方法</param>
        /// <param name="type">缓动类型</param>
        /// <param name="mode">缓动模式 Out:先快后慢 In:先慢后快 InOut:先慢后快再慢</param>
        [Obsolete("没有为 Desktop 添加汇报进度的解决方案。")]
        public static void ApplyHorizontalDisAnimation(IEnumerable<Microsoft.Office.Interop.PowerPoint.Shape> pArray, IEnumerable<ShapeAccessor> paras, EasingKind type, EasingMode2 mode) {
            int length = pArray.Count();
            if (length < 3) return;
            // With n shapes there are n − 1 equal time steps from the first shape to the last.
            int stepLength = length - 1;
            var a0 = pArray.First();
            var a1 = pArray.Last();

            int i = 1;
            // Only interior shapes are changed. The first and last stay fixed as the endpoints.
            foreach (var p in pArray.Take(length - 1).Skip(1)) {
                // The time fraction is i/(n − 1). With 5 shapes, Linear easing and Left values 0
                // and 400, the middle shapes get 100, 200 and 300.
                float val = EasingFunction(1f * i / (1f * stepLength), type, mode);
                foreach (var par in paras) {
                    dynamic root = par.GetValue(a0);
                    dynamic to = par.GetValue(a1);
                    // The accessor is skipped when both endpoints already hold the same value,
                    // leaving that property untouched.
                    if (Math.Abs(root - to) < 0.0001f) continue;
                    if (par.Type == ShapeProperties.ShapeAttribute.Rotation) {
                        if (Math.Abs(root - to) > 180) {
                            if (root < to) root += 360f;
                            else to += 360f;
                        }
                    }
                    dynamic cv = root + (to - root) * val;
                    par.SetValue(p, cv);
                }
                i++;
            }
        }

        /// <summary>
        /// 为图形依次添加可见性动画，使其逐个显示。
        /// </summary>
        /// <param name="seq">演示文稿序列对象</param>
        /// <param name="pArray">图形组件集合</param>
        [Obsolete("没有为 Desktop 添加汇报进度的解决方案。")]
        public static void CreateSequentialAnimation(Sequence seq, IEnumerable<Microsoft.Office.Interop.PowerPoint.Shape> pArray) {
            int length = pArray.Count();
            if (length < 2) return;
            int stepLength = length - 1;
            int i = 0;

            foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in pArray) {
                // Every effect starts with the previous one, so all the shapes play together.
                // Their visibility keyframes, not trigger order, stagger them.
                Effect eff = seq.AddEffect(shape, MsoAnimEffect.msoAnimEffectFade, MsoAnimateByLevel.msoAnimateLevelNone, MsoAnimTriggerType.msoAnimTriggerWithPrevious);
                eff.Exit = Microsoft.Office.Core.MsoTriState.msoTrue;
                // The behaviors the new effect already has are counted so that only those are
                // removed afterwards, leaving the visibility behavior added below.
                int o0Len = eff.Behaviors.Count;
                AnimationBehavior basic = eff.Behaviors.Add(MsoAnimType.msoAnimTypeProperty);
                PropertyEffect prop = basic.PropertyEffect;
                prop.Property = MsoAnimProperty.msoAnimVisibility;
                // Each shape is visible during its own slice of the effect's duration. With 4
                // shapes, the first shows from 0 to 0.25, shape 1 from 0.25 to 0.5, and the last
                // from 0.75 until the end.
                if (i == 0) {
                    var point0 = prop.Points.Add();
                    point0.Time = 0;
                    point0.Value = 1;
                    var point1 = prop.Points.Add();
                    point1.Time = 1f / length;
                    point1.Value = 0;
                    var point2 = prop.Points.Add();
                    point2.Time = 1;
                    point2.Value = 0;
                } else if (i == stepLength) {
                    var point0 = prop.Points.Add();
                    point0.Time = 0;
                    point0.Value = 0;
                    var point1 = prop.Points.Add();
                    point1.Time = 1f * i / (1f * length);
                    point1.Value = 1;
                    var point2 = prop.Points.Add();
                    point2.Time = 1;
                    point2.Value = 0;
                } else {
                    var point0 = prop.Points.Add();
                    point0.Time = 0;
                    point0.Value = 0;
                    var point1 = prop.Points.Add();
                    point1.Time = 1f * i / (1f * length);
                    point1.Value = 1;
                    var point2 = prop.Points.Add();
                    point2.Time = 1f * (i + 1) / (1f * length);
                    point2.Value = 0;
                    var point3 = prop.Points.Add();
                    point3.Time = 1;
                    point3.Value = 0;
                }
                // Behaviors are indexed from 1 and shift down after each delete, so deleting index
                // 1 o0Len times removes exactly the earlier behaviors.
                for (int q = 0; q < o0Len; q++) {
                    eff.Behaviors[1].Delete();
                }
                i++;
            }
        }

        /// <summary>
        /// Keys of the easing table. Random ignores the time parameter.
        /// </summary>
        public enum EasingKind : int {
            Linear = 0,
            Quad = 1,
            Cubic = 2,
            Quart = 3,
            Quint = 4,
            Expo = 5,
            Circ = 6,
            Back = 7,
            Elastic = 8,
            Bounce = 9,
            Random = 10,
        }
    }
}
