/*
 * Loads every *.dll in one or more folders with Assembly.LoadFrom. The multi-folder overload
 * yields assemblies lazily and skips folders that do not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;

namespace IxtaVan.Desktop.Helper
{
    public class MEFHelper
    {
        /// <summary>
        /// Returns null for a missing folder but an empty list for a folder with no DLLs. Any file
        /// that throws while loading is skipped silently.
        /// </summary>
        public static IEnumerable<Assembly> GetAssemblies(string path)
        {
            if (!Directory.Exists(path))
                return null;
            List<Assembly> assemblies = new List<Assembly>();
            foreach (var filePath in Directory.GetFiles(path, "*.dll"))
            {
                try
                {
                    Assembly moduleAssembly = Assembly.LoadFrom(filePath);
                    assemblies.Add(moduleAssembly);
                }
                catch (Exception) { }
            }
            return assemblies;
        }

        /// <summary>
        /// Returns true as soon as the folder holds at least one *.dll, because the loop returns on
        /// its first element.
        /// </summary>
        public static bool Exist(string path)
        {
            // 判断几宿主加载时，是否存在依赖的dll
            // 若不存在不加载
            if (Directory.Exists(path))
            {
                var files = Directory.GetFiles(path, "*.dll");
                foreach (var file in files)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An iterator: a folder is scanned only when enumeration reaches it, and all of that
        /// folder's assemblies are loaded before the first one is yielded.
        /// </summary>
        public static IEnumerable<Assembly> GetAssemblies(IEnumerable<string> paths)
        {
            if (paths == null)
                yield break;

            foreach (var path in paths)
            {
                var assemblies = GetAssemblies(path);
                if (assemblies == null)
                    continue;

                foreach (var assembly in assemblies)
                    yield return assembly;
            }
        }
    }
}
