/*
 * Both helpers return sqrt((1 - v) / 2) as a float. For cosA = 0, GetSinHalfOfA gives about 0.707.
 */
using System.Numerics;

namespace IxtaVan.Core.SVG
{
    public static class VectorHelper
    {
        public static float GetSinHalfOfA(float cosA)
        {
            return (float)System.Math.Sqrt((1 - cosA) / 2);
        }

        public static float GetCosHalfOfA(float sinA)
        {
            return (float)System.Math.Sqrt((1 - sinA) / 2);
        }
    }
}
