/*
 * Reads window settings for a dialog type from its attributes. The minimum width comes from
 * PageMinWidthSize; the modal, unique and topmost flags come from DialogIDAttribute. Each value is
 * null or false when its attribute is absent. Dialog IDs include the current screen count, so the
 * same type gets a different ID when the number of screens changes.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using IxtaVan.Core.Attributes;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Attributes;

namespace IxtaVan.Desktop.Helper
{
    public static class DialogHelper
    {
        public static double? GetMinWidth(Type type)
        {
            PageMinWidthSize customValue = type.GetCustomAttribute<PageMinWidthSize>();
            if (customValue == null) return null;
            return customValue.Value;
        }
        public static string GetDialogId(Type type)
        {
            // For example, two screens and a type named SettingsDialog give "02-SettingsDialog";
            // the {0:00} format pads counts below 10 to two digits.
            var screenCount = ScreenHelper.GetScreens().Length;

            DialogIDAttribute customValue = type.GetCustomAttribute<DialogIDAttribute>();
            if (customValue != null && !string.IsNullOrWhiteSpace(customValue.ID))
                return string.Format("{0:00}-{1}", screenCount, customValue.ID);
            else return string.Format("{0:00}-{1}", screenCount, type.Name);
        }

        public static bool IsMode(Type type)
        {
            // IsMode, IsUnique and IsTopmost each read a fresh DialogIDAttribute, and each returns
            // false when the type has none.
            DialogIDAttribute customValue = type.GetCustomAttribute<DialogIDAttribute>();
            if (customValue == null) return false;
            return customValue.IsMode;
        }

        public static bool IsUnique(Type type)
        {
            DialogIDAttribute customValue = type.GetCustomAttribute<DialogIDAttribute>();
            if (customValue == null) return false;
            return customValue.IsUnique;
        }

        public static bool IsTopmost(Type type)
        {
            DialogIDAttribute customValue = type.GetCustomAttribute<DialogIDAttribute>();
            if (customValue == null) return false;
            return customValue.IsTopmost;
        }
    }
}
