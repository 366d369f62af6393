/*
 * Supplies raw icon bytes by name through a process-wide cache, and can crop image bytes to a
 * round PNG. GetWordGraphicBytesCache checks the cache first. On a miss, GetImageBytesByName tries
 * icons/funcs/<text>.png, then the first icons/pptofficial file whose name, minus zero-width
 * spaces, contains the text. When neither is found, the embedded default image is stored instead.
 * Every lookup needs InstallerHelper.InstalledPath to name an existing folder.
 */
using IxtaVan.Desktop.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace IxtaVan.Desktop.Helper
{
    public class ImageBytesHelper
    {
        /// <summary>
        /// Lazy, so the embedded resource is read only on the first miss; all later misses share
        /// that one array instance.
        /// </summary>
        internal static Lazy<byte[]> DefaultImage = new Lazy<byte[]>(() => Properties.Resources.otherimage_png);
        /// <summary>
        /// 虽然也是缓存，但为确保Key的正确性，还是由各方自己确定
        /// </summary>
        static ConcurrentDictionary<string, byte[]> cacheDictionary = new ConcurrentDictionary<string, byte[]>();
        public static byte[] GetBytes(string path)
        {
            if (!File.Exists(path))
                return null;
            byte[] bytes = File.ReadAllBytes(path);
            return bytes;
        }

        /// <summary>
        /// Misses are cached as the default image, so a file added later under the same name is not
        /// seen by later calls for that name in this process.
        /// </summary>
        public static byte[] GetWordGraphicBytesCache(string text)
        {
            if (cacheDictionary.TryGetValue(text, out var bytes))
            {
                return bytes;
            }
            bytes = GetImageBytesByName(text);
            if (bytes == null)
                bytes = DefaultImage.Value;
            // If two threads race on the same text, TryAdd keeps whichever value was stored first;
            // both callers still get valid bytes.
            cacheDictionary.TryAdd(text, bytes);
            return bytes;
        }

        internal static byte[] GetImageBytesByName(string text)
        {
            string actualPath = InstallerHelper.InstalledPath;
            var bytes = CreateWordGraphicBytes(text, actualPath);
            if (bytes != null)
                return bytes;
            bytes = CreatePPTOfficialIcon(text, actualPath);
            if (bytes != null)
                return bytes;
            return null;
        }

        private static byte[] CreateWordGraphicBytes(string text, string actualPath)
        {
            if (IsInvalidFileName(text)) return null;
            // This also covers an empty InstalledPath, since Directory.Exists returns false for an
            // empty string.
            if (!Directory.Exists(actualPath)) return null;

            string imagePath = Path.Combine(actualPath, "icons", "funcs", $"{text}.png");
            if (!File.Exists(imagePath))
                return null;

            return GetBytes(imagePath);
        }



        private static byte[] CreatePPTOfficialIcon(string text, string actualPath)
        {
            if (IsInvalidFileName(text)) return null;
            if (!Directory.Exists(actualPath)) return null;


            string imageDirPath = Path.Combine(actualPath, "icons", "pptofficial");
            if (!Directory.Exists(imageDirPath)) return null;
            // Unlike the IconsPackHelper version, there is no button-code check here: any file
            // whose name contains the text matches.
            var files = Directory.GetFiles(imageDirPath);
            foreach (string filePath in files)
            {
                string file = Path.GetFileNameWithoutExtension(filePath);
                file = GetSafeFileName(file);

                if (file.Contains(text))
                    return GetBytes(filePath);
            }
            return null;
        }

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

        private static bool IsInvalidFileName(string text)
        {
            return text.IndexOfAny(Path.InvalidPathChars) >= 0;
        }
        /// <summary>
        /// Cuts the largest centered circle out of the image. The canvas is a square of side
        /// min(width, height), and the image is offset so its center sits on the canvas center. For
        /// example, a 100x60 image gives a 60x60 canvas with x = 30 - 50 = -20 and y = 0, so 20
        /// pixels are dropped on each side. Everything outside the circle stays transparent, and
        /// the result is encoded as PNG bytes.
        /// </summary>
        public static byte[] CreateRoundImageBytes(byte[] bytes)
        {
            var ms = new MemoryStream(bytes);
            Bitmap image = new Bitmap(ms);

            int diameter = Math.Min(image.Width, image.Height);
            //先创建画布
            Bitmap bergimage = new Bitmap(diameter, diameter);
            using (Graphics g = Graphics.FromImage(bergimage))
            {
                //创建一个园路径
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(new Rectangle(0, 0, diameter, diameter));
                g.SetClip(path);
                int x = (diameter / 2) - (image.Width / 2);
                int y = (diameter / 2) - (image.Height / 2);
                g.DrawImage(image, x, y, image.Width, image.Height);
            }
            image.Dispose();
            ms.Close();
            ms.Dispose();
            ms = null;

            ms = new MemoryStream();
            bergimage.Save(ms, ImageFormat.Png);

            var result = ms.ToArray();
            ms.Dispose();
            ms = null;

            bergimage.Dispose();
            bergimage = null;
            return result;
        }
    }
}
