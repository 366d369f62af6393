/*
 * Reshapes a progress value through an easing curve. EasingFunction uses the mode to decide how
 * the curve is applied, and EasingFunctionCore holds the curve formulas for each type. Out mode
 * mirrors the curve, and InOut doubles the input so the curve runs over the first half.
 */
using System;

namespace IxtaVan.Core.Utils
{
    public static class EasingHelper
    {
        /// <summary>
        /// 获得带easing函数的参数
        /// </summary>
        public static float EasingFunction(float value, EasingFunctionType type, EasingFunctionModeType mode)
        {
            switch (mode)
            {
                case EasingFunctionModeType.Mode_In:
                    return EasingFunctionCore(value, type);
                case EasingFunctionModeType.Mode_Out:
                    // Mirroring: for Quartic at 0.25 this returns 1 - 0.75^4 = 1 - 0.3164 =
                    // 0.6836.
                    value = 1 - value;
                    return 1 - EasingFunctionCore(value, type);
                case EasingFunctionModeType.Mode_InOut:
                    // Doubling maps progress 0..0.5 onto 0..1, where the curve result is halved.
                    value *= 2;
                    if (value < 1)
                    {
                        return EasingFunctionCore(value, type) / 2.0f;
                    }
                    else
                    {
                        return 0.5f * (1 - EasingFunctionCore(2 - value, type)) + 0.5f;
                    }
                default:
                    return 0.5f * (1 - EasingFunctionCore(2 - value, type)) + 0.5f;
            }
        }

        private static float EasingFunctionCore(float value, EasingFunctionType type)
        {
            switch (type)
            {
                case EasingFunctionType.Linear:
                    return value;
                case EasingFunctionType.Quartic:
                    return value * value * value * value;
                case EasingFunctionType.Random:
                    // Ignores value and returns a fresh random number in [0, 1) on each call.
                    return (float)new Random().NextDouble();
                case EasingFunctionType.Bounced:
                    return (float)(-Math.Pow(2, 10 * (value - 1)) * Math.Sin((value - 1.075) * 6.283 / 0.3));
                default:
                    return value;
            }
        }
    }
}
