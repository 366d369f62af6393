/*
 * Picks icon bytes for a plugin member and always returns something. It tries provider bytes
 * first, then the command's IconPath file, then a name lookup by command ID and then by member
 * name, and finally the embedded default image.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Properties;
using System.IO;

namespace IxtaVan.Desktop.Helper
{
    public class MemberHelper
    {
        [System.Obsolete("不在使用GetIconPath", true)]
        public static string GetIconPath(IMember member)
        {
            if (member is ICommandItem cmd)
            {
                return cmd.IconPath;
            }
            return null;
        }

        /// <summary>
        /// Unlike ImageBytesHelper.GetWordGraphicBytesCache, nothing is cached here, so every call
        /// may read from disk.
        /// </summary>
        public static byte[] GetIconBytes(IMember member)
        {
            var result = InternalGetIconBytes(member);
            if (result == null) return ImageBytesHelper.DefaultImage.Value;
            return result;
        }

        private static byte[] InternalGetIconBytes(IMember member)
        {
            byte[] result = null;
            if (member is IImageBytesProvider provider)
            {
                result = provider.ImageSourceBytes;
            }

            if (result != null)
                return result;

            if (member is ICommandItem cmd)
            {
                // File.Exists returns false for a null or empty IconPath, so no exception is
                // raised here.
                if (File.Exists(cmd.IconPath)) result = File.ReadAllBytes(cmd.IconPath);
                if (result == null) result = ImageBytesHelper.GetImageBytesByName(cmd.ID);
            }
            // Runs for any member still without bytes, including a command whose ID lookup failed,
            // so a command is tried by ID first and then by Name.
            if (result == null) result = ImageBytesHelper.GetImageBytesByName(member.Name);

            return result;
        }
    }
}
