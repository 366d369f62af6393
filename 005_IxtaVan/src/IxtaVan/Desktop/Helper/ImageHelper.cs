/*
 * Converts between image bytes, files, WPF ImageSources and GDI+ Images. Both CreateImageSource
 * overloads decode through BitmapImage at a width chosen from ImageQuality, load all pixels up
 * front, and freeze the result. ExtractBytes tries to recover the original bytes from a
 * BitmapImage, either by rewinding its stream or by rereading its file. On the GDI+ side, the
 * class makes 55-pixel thumbnails, oval crops and letterboxed resizes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IxtaVan.Desktop.Helper
{
    public static class ImageHelper
    {

        public static ImageSource CreateImageSource(byte[] bytes, ImageQuality quality = ImageQuality.Standard)
        {
            if (bytes == null) return null;
            BitmapImage img = new BitmapImage();
            MemoryStream ms = new MemoryStream(bytes);
            img.BeginInit();
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.StreamSource = ms;

            //DecodePixelHeight属性，它可以设置解码后的高度。当我们设置DecodePixelWidth、DecodePixelHeight后，图像会按照新的大小进行等比例解码，新图的大小一定符合设置的宽度或高度。
            //如果你只指定了其中之一,那么还会保持图片的原始长宽比不变，另外一边的尺寸就被忽略了。
            //如果你两种都指定了，有可能解出来的图片大小和两个值提供给你的都不一样，系统解出来的图片总是反映自己得保持原长宽比，
            //然后会选择一个最适合你给定宽高的尺寸，就是不管是要让新图片变整还是变胖都会以能装下的最大为
            //根据我目前的看法，此参数的主要目的在于减小内存，而并不在于缩放
            //值越小在加载和缩放大图片时，越快 ，但生成的图片质量越低 当DecodePixelHeight=0时，不缩放 最佳显示不自行缩放
            int decodePixelWidth = 160;
            // Only the width is set, so the height follows the source aspect ratio; Standard
            // decodes a 1920x1080 image to 480x270. Max sets 0, which decodes at full size, and
            // any value not listed keeps the default of 160.
            switch (quality)
            {
                case ImageQuality.VeryLow:
                    decodePixelWidth = 80;
                    break;
                case ImageQuality.Low:
                    decodePixelWidth = 160;
                    break;
                case ImageQuality.Standard:
                    decodePixelWidth = 480;
                    break;
                case ImageQuality.High:
                    decodePixelWidth = 960;
                    break;
                case ImageQuality.Max:
                    decodePixelWidth = 0;
                    break;
            }
            img.DecodePixelWidth = decodePixelWidth;
            img.EndInit();
            // Freeze makes the image read-only and usable from other threads. With OnLoad the
            // pixels are already decoded, so closing ms afterwards does not affect the image.
            img.Freeze();
            ms.Close();
            return img;
        }

        public static Image CreateImage(byte[] bytes)
        {
            var ms = new MemoryStream(bytes);
            var img = Image.FromStream(ms);
            // The thumbnail is a fixed 55x55, so non-square sources are stretched. It is a new
            // Image, so disposing img and the stream afterwards leaves it intact.
            var image = img.GetThumbnailImage(55, 55, null, new IntPtr());
            ms.Close();
            ms.Dispose();
            img.Dispose();

            return image;
        }

        /// <summary>
        /// 将图片裁剪成一个圆形的
        /// </summary>
        public static Image CreateRoundImage(byte[] bytes)
        {
            var ms = new MemoryStream(bytes);
            Bitmap image = new Bitmap(ms);
            ms.Close();
            ms.Dispose();

            //先创建画布
            Bitmap bergimage = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(bergimage))
            {
                //创建一个园路径
                GraphicsPath path = new GraphicsPath();
                // The ellipse fills the whole bitmap, so a non-square image becomes an oval rather
                // than a circle; unlike ImageBytesHelper.CreateRoundImageBytes, this method does
                // not crop to a square first.
                path.AddEllipse(new Rectangle(0, 0, image.Width, image.Height));
                g.SetClip(path);
                g.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            image.Dispose();
            return bergimage;

        }

        /// <summary>
        /// Returns true when pf is one of seven listed formats: the 1, 4 and 8 bpp indexed formats,
        /// plus Undefined, DontCare, Format16bppArgb1555 and Format16bppGrayScale.
        /// </summary>
        private static bool IsIndexedPixelFormat(System.Drawing.Imaging.PixelFormat pf)
        {
            System.Drawing.Imaging.PixelFormat[] indexedFormats =
            {
            System.Drawing.Imaging.PixelFormat.Format1bppIndexed,
            System.Drawing.Imaging.PixelFormat.Format4bppIndexed,
            System.Drawing.Imaging.PixelFormat.Format8bppIndexed,
            System.Drawing.Imaging.PixelFormat.Undefined,
            System.Drawing.Imaging.PixelFormat.DontCare,
            System.Drawing.Imaging.PixelFormat.Format16bppArgb1555,
            System.Drawing.Imaging.PixelFormat.Format16bppGrayScale
            };
            return indexedFormats.Any(x => x.Equals(pf));
        }

        /// <summary>
        /// A blank or missing path returns null instead of letting BitmapImage throw. This switch
        /// has no VeryLow case, so VeryLow decodes at the 160 default here, the same as Low.
        /// </summary>
        public static ImageSource CreateImageSource(string uri, ImageQuality quality = ImageQuality.Standard)
        {
            if (string.IsNullOrWhiteSpace(uri)) return null;
            if (!File.Exists(uri)) return null;
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.UriSource = new Uri(Path.GetFullPath(uri));
            int decodePixelWidth = 160;
            switch (quality)
            {
                case ImageQuality.Low:
                    decodePixelWidth = 160;
                    break;
                case ImageQuality.Standard:
                    decodePixelWidth = 480;
                    break;
                case ImageQuality.High:
                    decodePixelWidth = 960;
                    break;
                case ImageQuality.Max:
                    decodePixelWidth = 0;
                    break;
            }
            img.DecodePixelWidth = decodePixelWidth;
            img.EndInit();
            img.Freeze();
            return img;
        }

        public static ImageBrush CreateImageBrush(byte[] bytes)
        {
            return CreateImageBrush(CreateImageSource(bytes));
        }
        public static ImageBrush CreateImageBrush(ImageSource imageSource)
        {
            return new ImageBrush(imageSource);
        }

        public static byte[] ExtractBytes(ImageSource imageSource)
        {
            if (imageSource == null) return null;
            if (imageSource is BitmapImage)
            {
                return BitmapImageToByteArray(imageSource as BitmapImage);
            }
            return null;
        }

        /// <summary>
        /// Prefers the decoding stream: it rewinds the stream to 0 and reads Length bytes. If there
        /// is no stream or it is empty, it reads the file at UriSource.LocalPath instead. Any
        /// exception is swallowed and yields null.
        /// </summary>
        public static byte[] BitmapImageToByteArray(BitmapImage bmp)
        {
            byte[] byteArray = null;
            try
            {
                Stream stream = bmp.StreamSource;
                if (stream is MemoryStream && !stream.CanRead)
                {
                    return ((MemoryStream)stream).ToArray();
                }
                if (stream != null && stream.Length > 0)
                {
                    stream.Position = 0;
                    // Disposing the BinaryReader also closes the underlying StreamSource.
                    using (BinaryReader br = new BinaryReader(stream))
                    {
                        byteArray = br.ReadBytes((int)stream.Length);
                    }
                }
                else if (bmp.UriSource != null)
                {
                    return File.ReadAllBytes(bmp.UriSource.LocalPath);
                }
            }
            catch (Exception) { }

            return byteArray;
        }

        /// <summary>
        /// Fits the image inside destWidth x destHeight while keeping its aspect ratio, never
        /// enlarges it, and centers it on a transparent canvas of exactly that size. Note that the
        /// height parameter comes before the width.
        /// </summary>
        public static Image ZoomImage(Image bitmap, int destHeight, int destWidth)
        {
            try
            {
                Image sourImage = bitmap;
                int width = 0, height = 0;
                //按比例缩放             
                int sourWidth = sourImage.Width;
                int sourHeight = sourImage.Height;
                if (sourHeight > destHeight || sourWidth > destWidth)
                {
                    // Compares aspect ratios by cross-multiplying, which avoids floating point; a
                    // source wider than the target is fitted to the width. For example, 400x200
                    // into 100x100: 400*100 > 200*100, so width = 100 and height = 100*200/400 =
                    // 50, drawn at y = 25.
                    if ((sourWidth * destHeight) > (sourHeight * destWidth))
                    {
                        width = destWidth;
                        height = (destWidth * sourHeight) / sourWidth;
                    }
                    else
                    {
                        height = destHeight;
                        width = (sourWidth * destHeight) / sourHeight;
                    }
                }
                else
                {
                    width = sourWidth;
                    height = sourHeight;
                }
                Bitmap destBitmap = new Bitmap(destWidth, destHeight);
                Graphics graphics = Graphics.FromImage(destBitmap);
                graphics.Clear(System.Drawing.Color.Transparent);
                //设置画布的描绘质量         
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(sourImage, new Rectangle((destWidth - width) / 2, (destHeight - height) / 2, width, height), 0, 0, sourImage.Width, sourImage.Height, GraphicsUnit.Pixel);
                graphics.Dispose();
                var encoderParameters = new System.Drawing.Imaging.EncoderParameters();
                var qualityParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                encoderParameters.Param[0] = qualityParam;
                // The source image is disposed on success, so callers must not use the passed
                // image afterwards; if an exception occurs, the catch returns that same image
                // instead.
                sourImage.Dispose();
                return destBitmap;
            }
            catch (Exception)
            {
                return bitmap;
            }
        }
    }
}
