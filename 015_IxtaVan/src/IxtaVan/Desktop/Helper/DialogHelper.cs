/*
 * Reads dialog and page options from attributes on a type, and falls back to defaults when the
 * attribute is absent.
 */
using System;
using System.Reflection;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Attributes;

namespace IxtaVan.Desktop.Helper
{
    /// <summary>
    /// 对话框帮助类
    /// </summary>
    public static class DialogHelper
    {
        /// <summary>
        /// 获取页面期望的最小窗口
        /// </summary>
        /// <param name="type">页面类型</param>
        public static double? GetMinWidth(Type type)
        {
            var attr = type.GetCustomAttribute<PageMinWidthSize>();

            // Null when the type has no PageMinWidthSize attribute.
            return attr?.Value;
        }

        /// <summary>
        /// 获取类型名称的ID
        /// </summary>
        /// <param name="type">对话框类型</param>
        public static string GetDialogId(Type type)
        {
            // The ID starts with the number of entries from ScreenHelper.GetScreens as two digits,
            // e.g. 2 screens and a type named SettingsDialog give 02-SettingsDialog. A non-empty
            // DialogIDAttribute.ID replaces the type name after the prefix, so the same dialog
            // gets a different ID under a different monitor count.
            var num = ScreenHelper.GetScreens().Length;
            var attr = type.GetCustomAttribute<DialogIDAttribute>();
            if (attr is null || string.IsNullOrWhiteSpace(attr.ID))
            {
                //在屏幕数值尾部添加前缀
                return $"{num:00}-{type.Name}";
            }
            else
            {
                return $"{num:00}-{attr.ID}";
            }
        }

        /// <summary>
        /// 是否为模态框
        /// </summary>
        /// <param name="type">对话框类型</param>
        public static bool IsMode(Type type)
        {
            var attr = type.GetCustomAttribute<DialogIDAttribute>();
            // Without DialogIDAttribute a dialog is non-modal, and IsUnique and IsTopmost below
            // likewise default to false.
            if (attr is null) return false;

            return attr.IsMode;
        }

        /// <summary>
        /// 是否为唯一对话框
        /// </summary>
        /// <param name="type">对话框类型</param>
        public static bool IsUnique(Type type)
        {
            var attr = type.GetCustomAttribute<DialogIDAttribute>();
            if (attr is null) return false;

            return attr.IsUnique;
        }

        /// <summary>
        /// 是否置顶
        /// </summary>
        /// <param name="type">对话框类型</param>
        public static bool IsTopmost(Type type)
        {
            var attr = type.GetCustomAttribute<DialogIDAttribute>();

            if (attr == null)
            {
                return false;
            }

            return attr.IsTopmost;
        }
    }
}
