/*
 * Both helpers take cos A and return a float: sin(A/2) = sqrt((1 - cosA) / 2) and
 * cos(A/2) = sqrt((1 + cosA) / 2). For cosA = 0, GetSinHalfOfA gives about 0.707.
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

        public static float GetCosHalfOfA(float cosA)
        {
            return (float)System.Math.Sqrt((1 + cosA) / 2);
        }
    }
}
