/*
 * Writes a PowerV add-in: the .pptm that holds the macros is copied to the .ppam path, its main
 * part is marked as an add-in, and the custom tab (tab, groups, buttons calling their macros) is
 * added as the package's ribbon part (customUI/customUI14.xml).
 */
#nullable disable

using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using IxtaVan.Desktop.PowerV.RibbonPane;

namespace IxtaVan.Desktop.PowerV.PPAM
{
    public static class AddInExporter
    {
        private const string CustomUIPath = "customUI/customUI14.xml";
        private const string CustomUIRelType = "http://schemas.microsoft.com/office/2007/relationships/ui/extensibility";
        private const string MacroPresentationType = "application/vnd.ms-powerpoint.presentation.macroEnabled.main+xml";
        private const string AddInType = "application/vnd.ms-powerpoint.addin.macroEnabled.main+xml";
        private static readonly XNamespace CustomUINs = "http://schemas.microsoft.com/office/2009/07/customui";
        private static readonly XNamespace RelNs = "http://schemas.openxmlformats.org/package/2006/relationships";
        private static readonly XNamespace TypesNs = "http://schemas.openxmlformats.org/package/2006/content-types";

        public static void ExportFromPPTM(string ppamPath, AddIn addIn, string pptmPath)
        {
            if (!File.Exists(pptmPath)) throw new FileNotFoundException("PPTM项目不存在", pptmPath);
            File.Copy(pptmPath, ppamPath, true);
            using var zip = ZipFile.Open(ppamPath, ZipArchiveMode.Update);

            Rewrite(zip, "[Content_Types].xml", doc =>
            {
                foreach (var o in doc.Root.Elements(TypesNs + "Override").Where(o => (string)o.Attribute("ContentType") == MacroPresentationType))
                    o.SetAttributeValue("ContentType", AddInType);
                if (!doc.Root.Elements(TypesNs + "Default").Any(d => string.Equals((string)d.Attribute("Extension"), "xml", StringComparison.OrdinalIgnoreCase)))
                    doc.Root.Add(new XElement(TypesNs + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")));
            });
            Rewrite(zip, "_rels/.rels", doc =>
            {
                if (doc.Root.Elements(RelNs + "Relationship").Any(r => (string)r.Attribute("Type") == CustomUIRelType)) return;
                doc.Root.Add(new XElement(RelNs + "Relationship", new XAttribute("Id", "rIdPowerV"),
                    new XAttribute("Type", CustomUIRelType), new XAttribute("Target", CustomUIPath)));
            });
            zip.GetEntry(CustomUIPath)?.Delete();
            using var ui = zip.CreateEntry(CustomUIPath).Open();
            CreateCustomUI(addIn).Save(ui);
        }

        /// <summary>The ribbon XML of the add-in's tab.</summary>
        public static XDocument CreateCustomUI(AddIn addIn)
        {
            var tab = addIn.Tab ?? new Tab();
            return new XDocument(new XElement(CustomUINs + "customUI",
                new XElement(CustomUINs + "ribbon", new XElement(CustomUINs + "tabs",
                    new XElement(CustomUINs + "tab", new XAttribute("id", tab.ID ?? "NEWTAB"), new XAttribute("label", tab.Name ?? ""),
                        tab.Groups.Select(g => new XElement(CustomUINs + "group", new XAttribute("id", g.ID), new XAttribute("label", g.Name ?? ""),
                            g.Buttons.Select(b => new XElement(CustomUINs + "button",
                                new XAttribute("id", b.ID), new XAttribute("label", b.Name ?? ""),
                                new XAttribute("size", b.IsLargeIcon ? "large" : "normal"),
                                new XAttribute("imageMso", string.IsNullOrEmpty(b.Image) ? "HappyFace" : b.Image),
                                string.IsNullOrEmpty(b.Macro) ? null : new XAttribute("onAction", b.Macro))))))))));
        }

        private static void Rewrite(ZipArchive zip, string name, Action<XDocument> change)
        {
            var entry = zip.GetEntry(name) ?? throw new InvalidDataException($"{name} 不存在");
            XDocument doc;
            using (var s = entry.Open()) doc = XDocument.Load(s);
            change(doc);
            entry.Delete();
            using var o = zip.CreateEntry(name).Open();
            doc.Save(o);
        }
    }
}
