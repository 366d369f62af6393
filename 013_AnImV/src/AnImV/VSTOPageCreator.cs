/*
 * Shows the add-in's pages as PowerPoint task panes: one pane per page type and presentation, so a
 * ribbon button can ask whether its pane is open for the active presentation and close it again.
 * A pane opens at the width the user last gave that page type (kept in hardware.db).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using AnImV.Controls;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Interfaces;
using IxtaVan.Core.Model;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Models;
using Microsoft.Office.Tools;

namespace AnImV
{
    public class VSTOPageCreator : IPageCreator
    {
        private readonly List<(Type Type, PresURL Pres, CustomTaskPane Pane)> _panes = new List<(Type, PresURL, CustomTaskPane)>();

        public void Create(FrameworkElement frameworkElement)
        {
            Type type = frameworkElement.GetType();
            // Read before the pane is added: adding it resizes the container, which saves its size.
            int width = LoadWidth(type);
            var container = new WPFContainer(frameworkElement);
            var pane = Globals.ThisAddIn.CustomTaskPanes.Add(container, type.GetCustomAttribute<DialogTitleAttribute>()?.Title ?? "Dorlatra");
            container.CustomTaskPane = pane;
            if (width > 0)
                pane.Width = width;
            pane.Visible = true;
            _panes.Add((type, PresURL.CreatePresURL(), pane));
        }

        /// <summary>A pane the user has closed (hidden) doesn't count as open.</summary>
        public bool IsExist(Type type, object parseUrl)
        {
            return Find(type, parseUrl) is { } pane && pane.Visible;
        }

        public bool IsContain(Type type, object parseUrl)
        {
            return Find(type, parseUrl) != null;
        }

        public void Remove(Type type, object parseUrl)
        {
            var pane = Find(type, parseUrl);
            if (pane == null)
                return;
            _panes.RemoveAll(p => p.Pane == pane);
            // The container is disposed too, so the page hears that its pane closed (IOnClosed).
            var container = pane.Control;
            Globals.ThisAddIn.CustomTaskPanes.Remove(pane);
            container.Dispose();
        }

        /// <summary>Shows the pane already made for the type and presentation, if there is one.</summary>
        public bool TryCreate(Type type, object parseUrl)
        {
            var pane = Find(type, parseUrl);
            if (pane == null)
                return false;
            pane.Visible = true;
            return true;
        }

        private CustomTaskPane Find(Type type, object parseUrl)
        {
            return _panes.Find(p => p.Type == type && p.Pres.Equals(parseUrl)).Pane;
        }

        public static void SaveWidth(Type type, int width)
        {
            Access.Hardware(db => db.GetCollection<WindowPageInfo>().Upsert(new WindowPageInfo { Id = PaneId(type), Width = width }));
        }

        private static int LoadWidth(Type type)
        {
            int width = 0;
            Access.Hardware(db => width = db.GetCollection<WindowPageInfo>().FindById(PaneId(type))?.Width ?? 0);
            return width;
        }

        private static string PaneId(Type type)
        {
            return "pane-" + type.FullName;
        }
    }
}
