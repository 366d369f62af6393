/*
 * Turns icon sources into WPF or GDI+ images. The sources are the shell icon associated with a
 * file, a stream, or a PNG found by name under the installed add-in folder. A name lookup first
 * tries icons/funcs/<text>.png. It then falls back to the first file in icons/pptofficial whose
 * name, with zero-width spaces removed, contains the text, but only when PowerPointOfficialBar
 * gives that text a button code. The folder comes from InstallerHelper.InstalledPath, so when the
 * registry has no value every name lookup returns null.
 */
using IxtaVan.Desktop.Ribbon.SystemOfficial;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IxtaVan.Desktop.Helper
{
    public static class IconsPackHelper
    {
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Takes the icon Windows associates with the file at path, turns it into a GDI+ bitmap,
        /// and then builds a WPF BitmapSource from that bitmap's HBITMAP handle; Int32Rect.Empty
        /// asks for the whole bitmap rather than a source rectangle.
        /// </summary>
        public static BitmapSource GetBitmapSourceFromIcon(string path)
        {
            using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(path))
            using (System.Drawing.Bitmap bmp = icon.ToBitmap())
            {
                IntPtr hBitmap = bmp.GetHbitmap();
                try
                {
                    BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                                                 hBitmap,
                                                 IntPtr.Zero,
                                                 Int32Rect.Empty,
                                                 BitmapSizeOptions.FromEmptyOptions()
                                                 );
                    return bitmapSource;
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }

        public static BitmapImage GetBitmapImage(Stream stream)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // OnLoad reads all pixels during EndInit, so the returned image no longer needs the
            // stream afterwards.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        [Obsolete("创建图像现在统一走ImageByteHelper", true)]
        public static Image CreateWordGraphic(string text)
        {
            string actualPath = InstallerHelper.InstalledPath;
            if (string.IsNullOrWhiteSpace(actualPath)) return null;

            // Text with any character from Path.InvalidPathChars returns null here, before
            // Path.Combine would throw an ArgumentException on it.
            if (text.IndexOfAny(Path.InvalidPathChars) >= 0)
                return null;

            string imageFilePath = Path.Combine(InstallerHelper.InstalledPath, "icons", "funcs", $"{text}.png");
            if (File.Exists(imageFilePath))
                return Image.FromFile(imageFilePath);

            return null;
        }

        /// <summary>
        /// Only Bitmap instances are changed; any other Image type comes back untouched. Pixels are
        /// rewritten in place, so the returned object is the very bitmap the caller passed in.
        /// </summary>
        public static Image ConvertGrayImage(Image image)
        {
            if (!(image is Bitmap))
                return image;

            var bitmap = image as Bitmap;
            Bitmap mp = bitmap;
            for (int i = 0; i < mp.Width; i++)
            {
                for (int j = 0; j < mp.Height; j++)
                {
                    int r = mp.GetPixel(i, j).R;
                    int g = mp.GetPixel(i, j).G;
                    int b = mp.GetPixel(i, j).B;
                    int a = mp.GetPixel(i, j).A;

                    // This is a plain average with integer division, not a weighted luminance:
                    // r=200, g=100, b=30 gives 330/3 = 110. Alpha is carried over unchanged, so
                    // transparent areas stay transparent.
                    int average = (g + r + b) / 3; //计算三个数值的平均数 
                    mp.SetPixel(i, j, System.Drawing.Color.FromArgb(a, average, average, average)); //将计算后的平均数再次赋值回去，作为该像素点当前的RGB值 
                }
            }
            return bitmap;
        }



        [Obsolete("创建图像现在统一走ImageByteHelper", true)]
        public static Image CreateWordGraphicFromPath(string text)
        {
            return Image.FromFile(text);
        }

        [Obsolete("创建图像现在统一走ImageByteHelper", true)]
        public static ImageSource CreateWordImageSource(string text)
        {

            string actualPath = InstallerHelper.InstalledPath;
            if (string.IsNullOrWhiteSpace(actualPath)) return null;

            // This calls the private two-argument overload, not the obsolete one-argument method.
            // A PNG in icons/funcs takes priority over any match in pptofficial.
            ImageSource imageSource = CreateWordGraphic(text, actualPath);
            if (imageSource == null)
                imageSource = CreatePPTOfficialIcon(text, actualPath);
            return imageSource;


        }


        private static ImageSource CreateWordGraphic(string text, string actualPath)
        {
            string imageFilePath = Path.Combine(actualPath, "icons", "funcs", $"{text}.png");
            if (!File.Exists(imageFilePath))
                return null;
            return new BitmapImage(new Uri(imageFilePath));
        }



        private static ImageSource CreatePPTOfficialIcon(string text, string actualPath)
        {
            // A text without a button code in PowerPointOfficialBar stops here, so the pptofficial
            // folder is searched only for names that map to a button.
            string buttonCode = PowerPointOfficialBar.Default.GetButtonCode(text);
            if (string.IsNullOrWhiteSpace(buttonCode)) return null;

            string imageDirPath = Path.Combine(actualPath, "icons", "pptofficial");
            if (!Directory.Exists(imageDirPath))
                return null;
            var files = Directory.GetFiles(imageDirPath);
            foreach (string filePath in files)
            {
                string file = Path.GetFileNameWithoutExtension(filePath);
                file = GetSafeFileName(file);

                // This is a substring match, and the first hit in Directory.GetFiles order wins;
                // for example, text "Copy" also matches a file named "CopyFormat".
                if (file.Contains(text))
                {
                    return new BitmapImage(new Uri(filePath));
                }
            }
            return null;
        }

        /// <summary>
        /// Removes every zero-width space (U+200B), so a file name containing one still matches the
        /// plain text.
        /// </summary>
        private static string GetSafeFileName(string origin)
        {
            // \u200B 需要过滤掉 原因不详
            var builder = new System.Text.StringBuilder();
            foreach (var ch in origin)
            {
                if (ch != '\u200B')
                    builder.Append(ch);
            }
            return builder.ToString();
        }



        public static Image GetImage(Stream stream)
        {
            using (Image image = Image.FromStream(stream))
            {
                // The thumbnail is a fixed 32x32, so a non-square source is stretched. The API
                // requires an abort callback; this one always returns true.
                return image.GetThumbnailImage(32, 32, delegate () { return true; }, IntPtr.Zero);
            }
        }
    }
}
