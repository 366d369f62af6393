/*
 * Stores a pack's embedded resources and resolves a PackResource to bytes or to a WPF image.
 * PackageRID looks up AnyiResourceItems by URL, LocalPath reads from disk, and RawData uses the
 * bytes held in the resource. Any other type, such as the PresetID used for icons, resolves to
 * null.
 */
using IxtaVan.Desktop.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IxtaVan.Desktop.Animation.Anyi
{
    public class AnyiResources
    {
        public List<AnyiResourceItem> AnyiResourceItems { get; set; } = new List<AnyiResourceItem>();
       
        public byte[] GetData(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;
            // The lookup is an exact, case-sensitive string match, and when URLs are duplicated
            // the first item wins.
            var item = AnyiResourceItems.FirstOrDefault(i => i.PackURL == url);
            if (item == null)
                return null;
            return item.Data;
        }

        public byte[] GetData(PackResource packResource)
        {
            if (packResource == null)
                return null;
            switch (packResource.Type)
            {
                case PackUrlEnum.PackageRID:
                    return GetData(packResource.URL);
                case PackUrlEnum.LocalPath:
                    // The whole file is read again on every call.
                    try { return File.ReadAllBytes(packResource.URL); }
                    catch (IOException) { return null; }
                    catch (UnauthorizedAccessException) { return null; }
                case PackUrlEnum.RawData:
                    return packResource.Raw;
            }
            return null;  // 资源错误时，不抛异常，不影响绘制。
        }

        public ImageSource GetImage(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;
            var bytes = GetData(url);
            if (bytes == null)
                return null;
            // The bytes are decoded through ImageHelper at high quality; a blank URL or a missing
            // item returns null before this step.
            var src = ImageHelper.CreateImageSource(bytes, ImageQuality.High);
            return src;
        }

        public ImageSource GetImage(PackResource packResource)
        {
            if (packResource == null)
                return null;
            switch (packResource.Type)
            {
                case PackUrlEnum.PackageRID:
                    return GetImage(packResource.URL);
                case PackUrlEnum.LocalPath:
                    // The URL is passed straight to the Uri constructor, so LocalPath values must
                    // be absolute paths or full URIs.
                    try { return new BitmapImage(new Uri(packResource.URL)); }
                    catch (IOException) { return null; }
                case PackUrlEnum.RawData:
                    return ImageHelper.CreateImageSource(packResource.Raw, ImageQuality.High);
            }
            // PresetID and any other type yield null here as well.
            return null;
        }
    }
}
