/*
 * Opens page content in new windows for the page-creation interface and keeps no record of what it
 * opened. Every lookup reports false and removal does nothing, so callers cannot find or close
 * these windows through this class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Core.Interfaces;
using IxtaVan.Desktop.Controls;

namespace IxtaVan.Desktop.Service
{
    /// <summary>
    /// Define a PageCreator to work with FrameSimulator.
    /// </summary>
    public class DesktopPageCreator : IPageCreator
    {
        /// <summary>
        /// Determines whether the parseUrl is contained by this instance.
        /// </summary>
        public bool IsContain(Type type, object parseUrl)
        {
            // Always false, so a caller never treats a URL as already held here.
            return false;
        }

        /// <summary>
        /// For external creation, the external program is responsible for maintaining the reference.
        /// </summary>
        public void Create(FrameworkElement frameworkElement)
        {
            #region METHODS.

            // A Page and a UserControl are each wrapped in a new AWindow and shown at once. Any
            // other element is ignored without error.
            if (frameworkElement is Page)
            {
                var page = frameworkElement as Page;
                AWindow window = new AWindow(page!);
                window.Show();
            }
            else if (frameworkElement is UserControl)
            {
                var userControl = frameworkElement as UserControl;
                AWindow window = new AWindow(userControl!);
                // Only UserControl windows are made resizable; Page windows keep AWindow's default
                // resize mode.
                window.ResizeMode = ResizeMode.CanResize;
                window.Show();
            }

            #endregion
        }

        /// <summary>
        /// Determine whether the page with the specified parseUrl exists.
        /// </summary>
        public bool IsExist(Type type, object parseUrl) { return false; }

        /// <summary>
        /// Remove the specified instance reference.
        /// </summary>
        public void Remove(Type type, object parseUrl)
        {
        }

        /// <summary>
        /// Attempt to create and fill the instance.
        /// </summary>
        public bool TryCreate(Type type, object parseUrl)
        {
            return false;
        }
    }
}
