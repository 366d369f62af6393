/*
 * Imports VBA source files from a folder into a VBA project and then adds a fixed set of
 * type-library references. It first takes a snapshot of the project's standard and class module
 * names. A file is imported only when its lowercased base name is not in that snapshot.
 */
using Microsoft.Vbe.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxtaVan.Core.VBA
{
    /// <summary>
    /// 拉取最新的宏代码
    /// </summary>
    public static class PowerVLoader
    {
        /// <summary>
        /// 从文件夹中导入
        /// </summary>
        /// <param name="vbproject"></param>
        /// <param name="srcPath"></param>
        public static void Load(VBProject vbproject, string srcPath)
        {
            // The snapshot is taken once before the loop, so it reflects only the modules present
            // at the start. Every file in the folder is passed on, whatever its extension.
            VBAProjectCache vbaProjectCache = VBAProjectAnalyzer.GetVBAProjectCache(vbproject);
            foreach (var file in Directory.GetFiles(srcPath))
            {
                LoadSingle(vbproject, vbaProjectCache, file);
            }
            LoadReferences(vbproject);
        }

        /// <summary>
        /// 导入单个文件
        /// </summary>
        /// <param name="vbproject"></param>
        /// <param name="cache"></param>
        /// <param name="srcFile"></param>
        public static void LoadSingle(VBProject vbproject, VBAProjectCache cache, string srcFile)
        {
            // The module name is the file name without its extension, lowercased to match the
            // cache. For example, "C:\src\Utils.bas" gives "utils" and is skipped when the cache
            // contains "utils".
            string modulename = Path.GetFileNameWithoutExtension(srcFile).ToLower();
            if (!cache.Contain(modulename))
            {
                vbproject.VBComponents.Import(srcFile);
            }
        }

        /// <summary>
        /// 加载版本引用
        /// </summary>
        /// <param name="vbproject"></param>
        public static void LoadReferences(VBProject vbproject)
        {
            // Each reference is tried in the order listed. AddReference swallows any exception and
            // returns null, so one failing reference does not stop the rest.
            HashSet<string> hashset = new HashSet<string>();
            AddReference(hashset, vbproject, "{0D452EE1-E08F-101A-852E-02608C4D0BB4}", 2, 0);
            AddReference(hashset, vbproject, "{B691E011-1797-432E-907A-4D8C69339129}", 6, 1);
            AddReference(hashset, vbproject, "{420B2830-E718-11CF-893D-00A0C9054228}", 1, 0);
            AddReference(hashset, vbproject, "{F5078F18-C551-11D3-89B9-0000F81FE221}", 3, 0);
            AddReference(hashset, vbproject, "{3F4DACA7-160D-11D2-A8E9-00104B365C9F}", 1, 0);
            AddReference(hashset, vbproject, "{0002E157-0000-0000-C000-000000000046}", 5, 3);
        }

        static Reference AddReference(HashSet<string> hashset, VBProject vbproject, string guid, int major, int minor)
        {
            try
            {
                if (hashset.Contains(guid))
                {
                    return null;
                }
                else
                {
                    return vbproject.References.AddFromGuid(guid, major, minor);
                }

            }
            catch
            {
                return null;
            }
        }
    }
}
