/*
 * Scales or crops an image into a thumbnail with System.Drawing, either from a file to a file or
 * from an Image to a byte array. Both overloads size the output the same way. ThumbnailMode
 * decides which of the target width and height is kept and whether a centred part of the source is
 * cut out. The chosen source rectangle is then drawn onto a new bitmap with bicubic interpolation.
 * The result keeps the source's format, with JPEG sources re-encoded at quality 100.
 * TryMaskThumbnail wraps the file version with fixed sizes and logs failures instead of throwing
 * them.
 */
using IxtaVan.Core;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Threading.Tasks;
using Color = System.Drawing.Color;

namespace IxtaVan.Desktop.Helper
{
    /// <summary>
    /// 图片缩略图帮助类
    /// </summary>
    public static class ThumbnailHelper
    {
        ///<param name="originalImagePath">源图路径（物理路径）</param>
        ///<param name="thumbnailPath">缩略图路径（物理路径）</param>
        ///<param name="width">缩略图宽度</param>
        ///<param name="height">缩略图高度</param>
        ///<param name="mode">生成缩略图的方式</param>    
        public static void MakeThumbnail(string originalImagePath, string thumbnailPath, int width, int height, ThumbnailMode mode)
        {
            // Declared before the try so that both the load-failure path and the final cleanup can
            // dispose it.
            Image originalImage = null;
            ImageFormat format = null;
            try
            {
                originalImage = Image.FromFile(originalImagePath);
                format = originalImage.RawFormat;
            }
            catch (Exception ex)
            {
                originalImage?.Dispose();
                // A load failure is rethrown with the source path added to the message.
                throw new Exception($@"压缩图片:{originalImagePath}失败！{System.Environment.NewLine}{ex.Message}");
            }
            // ow and oh are the output size; x, y, owidth and oheight describe the source
            // rectangle, which starts as the whole image.
            int ow = width;
            int oh = height;
            int x = 0;
            int y = 0;
            int owidth = originalImage.Width;
            int oheight = originalImage.Height;
            switch (mode)
            {
                case ThumbnailMode.Width: //指定宽，高按比例缩放
                    // Example: an 800x600 source with width 240 gives oh = 600*240/800 = 180;
                    // multiplying before dividing keeps integer precision.
                    oh = originalImage.Height * width / originalImage.Width;
                    break;
                case ThumbnailMode.Height:
                    // Example: an 800x600 source with height 100 gives ow = 800*100/600 = 133,
                    // with the fraction truncated.
                    ow = originalImage.Width * height / originalImage.Height;
                    break;
                case ThumbnailMode.Cut: //指定高宽裁减（不变形）
                    // A source wider than the target ratio is cut at both sides; for example
                    // 1000x300 into 240x100 gives 3.33 > 2.4, so owidth = 300*240/100 = 720 and x
                    // = (1000-720)/2 = 140.
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)ow / (double)oh)
                    {
                        oheight = originalImage.Height;
                        owidth = originalImage.Height * ow / oh;
                        y = 0;
                        x = (originalImage.Width - owidth) / 2;
                    }
                    else
                    {
                        owidth = originalImage.Width;
                        oheight = originalImage.Width * height / ow;
                        x = 0;
                        y = (originalImage.Height - oheight) / 2;
                    }
                    break;
                // For None, the output is exactly width by height and the whole source is
                // stretched into it.
                default:
                    break;
            }
            Image bitmap = null;
            Graphics picture = null;
            try
            {
            //新建一个bmp图片
            bitmap = new Bitmap(ow, oh);
            //新建一个画板
            picture = Graphics.FromImage(bitmap);
            //设置高质量差值法                        
            picture.InterpolationMode = InterpolationMode.HighQualityBicubic;
            //设置高质量，低速绘制            
            picture.SmoothingMode = SmoothingMode.HighQuality;
            picture.CompositingQuality = CompositingQuality.HighQuality;
            //透明底色            
            picture.Clear(Color.Transparent);
            // Draws the chosen source rectangle, measured in pixels, scaled onto the full output
            // bitmap.
            picture.DrawImage(originalImage, new Rectangle(0, 0, ow, oh), new Rectangle(x, y, owidth, oheight),
                GraphicsUnit.Pixel);
                //以jpg格式保存缩略图
                EncoderParameters pararms = new EncoderParameters();
                long[] quality = new long[1];
                quality[0] = 100;
                // The single Quality parameter of 100 is used only by the JPEG encoder branch.
                EncoderParameter param = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                pararms.Param[0] = param;

                ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo jpegICI = null;
                for (int i = 0; i < arrayICI.Length; i++)
                {
                    // The JPEG encoder is found by its FormatDescription text.
                    if (arrayICI[i].FormatDescription.Equals("JPEG"))
                    {
                        jpegICI = arrayICI[i];
                        break;
                    }
                }

                // JPEG sources go through the explicit encoder; any other source is saved in its
                // own RawFormat with default settings.
                if (jpegICI != null && object.Equals(format, ImageFormat.Jpeg))
                {
                    bitmap.Save(thumbnailPath, jpegICI, pararms);
                }
                else
                {
                    bitmap.Save(thumbnailPath, format);
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // The source, the bitmap and the Graphics are disposed whether saving succeeded or
                // threw.
                originalImage?.Dispose();
                bitmap?.Dispose();
                picture?.Dispose();
            }
        }


        /// <summary>
        /// Sizes the output like the file overload, but writes the bitmap to a temporary file and
        /// returns its bytes. The passed Image is disposed on return, so callers must not use it
        /// afterwards; null is returned if its format cannot be read.
        /// </summary>
        public static async Task<byte[]> MakeThumbnail(Image img_OriginalImage, int width, int height, ThumbnailMode mode)
        {
            ImageFormat format = null;
            try
            {
                format = img_OriginalImage.RawFormat;
            }
            catch (System.Exception)
            {
                return null;
            }
            int ow = width;
            int oh = height;
            int x = 0;
            int y = 0;
            int owidth = img_OriginalImage.Width;
            int oheight = img_OriginalImage.Height;
            switch (mode)
            {
                case ThumbnailMode.Width: //指定宽，高按比例缩放
                    oh = img_OriginalImage.Height * width / img_OriginalImage.Width;
                    break;
                case ThumbnailMode.Height:
                    ow = img_OriginalImage.Width * height / img_OriginalImage.Height;
                    break;
                case ThumbnailMode.Cut: //指定高宽裁减（不变形）
                    if ((double)img_OriginalImage.Width / (double)img_OriginalImage.Height > (double)ow / (double)oh)
                    {
                        oheight = img_OriginalImage.Height;
                        owidth = img_OriginalImage.Height * ow / oh;
                        y = 0;
                        x = (img_OriginalImage.Width - owidth) / 2;
                    }
                    else
                    {
                        owidth = img_OriginalImage.Width;
                        oheight = img_OriginalImage.Width * height / ow;
                        x = 0;
                        y = (img_OriginalImage.Height - oheight) / 2;
                    }
                    break;
                default:
                    break;
            }
            Image img_BitMap = null;
            Graphics gp = null;
            try
            {
            //新建一个bmp图片
            img_BitMap = new Bitmap(ow, oh);
            //新建一个画板
            gp = Graphics.FromImage(img_BitMap);
            //设置高质量差值法                        
            gp.InterpolationMode = InterpolationMode.HighQualityBicubic;
            //设置高质量，低速绘制            
            gp.SmoothingMode = SmoothingMode.HighQuality;
            gp.CompositingQuality = CompositingQuality.HighQuality;
            //透明底色            
            gp.Clear(Color.Transparent);
            gp.DrawImage(img_OriginalImage, new Rectangle(0, 0, ow, oh), new Rectangle(x, y, owidth, oheight),
                GraphicsUnit.Pixel);
                //以jpg格式保存缩略图
                EncoderParameters pararms = new EncoderParameters();
                long[] quality = new long[1];
                quality[0] = 100;
                EncoderParameter param = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                pararms.Param[0] = param;

                ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo jpegICI = null;
                for (int i = 0; i < arrayICI.Length; i++)
                {
                    if (arrayICI[i].FormatDescription.Equals("JPEG"))
                    {
                        jpegICI = arrayICI[i];
                        break;
                    }
                }

                // GetRandomFileName returns only a file name, so the temporary file is written to
                // the process's current directory.
                string thumbnailPath = System.IO.Path.GetRandomFileName();
                if (jpegICI != null && object.Equals(format, ImageFormat.Jpeg))
                {
                    img_BitMap.Save(thumbnailPath, jpegICI, pararms);
                }
                else
                {
                    img_BitMap.Save(thumbnailPath, format);
                }
                // The bytes are read between two 40 ms pauses; a failed delete is ignored, so the
                // result is still returned.
                await Task.Delay(40);
                byte[] result = System.IO.File.ReadAllBytes(thumbnailPath);
                await Task.Delay(40);
                try
                {
                    System.IO.File.Delete(thumbnailPath);
                }
                catch (Exception)
                {
                }
                return result;
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // The caller's image is disposed too, on success and on failure.
                img_OriginalImage?.Dispose();
                img_BitMap?.Dispose();
                gp?.Dispose();
            }
        }



        /// <summary>
        /// 尝试生成缩略图
        /// </summary>
        public static void TryMaskThumbnail(string originalImagePath, string thumbnailPath)
        {
            // A missing source file is skipped silently.
            if (!System.IO.File.Exists(originalImagePath))
            {
                return;
            }
            try
            {
                // In Width mode the height of 100 is ignored; a 480x360 source gives a 240x180
                // thumbnail.
                MakeThumbnail(originalImagePath, thumbnailPath, 240, 100, ThumbnailMode.Width);
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable image or an unwritable path, is logged as a
                // warning and not passed on.
                Logger.Warn($@"ThumbnailHelper.TryMaskThumbnail: {ex.Message}");
            }
        }

        /// <summary>
        /// 压缩方式
        /// </summary>
        public enum ThumbnailMode
        {
            /// <summary>
            /// 指定宽
            /// </summary>
            Width,

            /// <summary>
            /// 指定高
            /// </summary>
            Height,

            /// <summary>
            /// 裁剪
            /// </summary>
            Cut,

            /// <summary>
            /// 默认
            /// </summary>
            None
        }
    }
}
