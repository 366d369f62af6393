/*
 * Converts between System.Drawing images and COM IPicture and IPictureDisp objects.
 */
using System.Windows.Forms;

namespace PictureConversion
{
    /// <summary>
    /// Derives from AxHost only to reach its protected static picture-conversion helpers; the
    /// private constructor prevents any instance from being made.
    /// </summary>
    class PictureConverter : AxHost
    {
        private PictureConverter() : base(string.Empty)
        {
        }

        public static stdole.IPictureDisp ToIPictureDisp(System.Drawing.Image thePic)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(thePic);
        }

        public static System.Drawing.Image FromIPictureDisp(stdole.IPictureDisp pictureDisp)
        {
            return GetPictureFromIPictureDisp(pictureDisp);
        }

        public static stdole.IPicture ToIPicture(System.Drawing.Image thePic)
        {
            return (stdole.IPicture)GetIPictureFromPicture(thePic);
        }

        public static System.Drawing.Image FromIPicture(stdole.IPicture pictureDisp)
        {
            return GetPictureFromIPicture(pictureDisp);
        }
    }
}
