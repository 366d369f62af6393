/*
 * Converts px, counted at 72 per inch, to and from centimetres; 72 px equals 2.54 cm.
 */
namespace IxtaVan.Core.Utils
{
    public static class UnitConvertHelper
    {
        public const double PPI = 72.0;

        public static double Px2Cm(double px)
        {
            return px * 2.54 / PPI;
        }

        public static double Cm2Px(double cm)
        {
            return cm * PPI / 2.54;
        }
    }
}
