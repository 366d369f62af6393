/*
 * Builds icon descriptors that point at SVG files packed into the desktop assembly, and exposes
 * one lazily created catalogue of them through Instance.
 */
using System;
using System.Collections.Generic;

namespace IxtaVan.Desktop.UI.Providers;

public class PackageIcon
{
   public Uri Uri { get; set; }
   public string ShortName { get; set; }

   /// <summary>
   /// The URI is the fixed pack folder plus the short name plus .svg, for example "Ring" gives
   /// .../EffectIcons/Ring.svg. Constructing the Uri does not load the file, so a missing SVG only
   /// shows up when the URI is later loaded.
   /// </summary>
   public PackageIcon(string shortName)
   {
      ShortName = shortName;
      var s = @"pack://application:,,,/IxtaVan.Desktop;component/Resources/Assets/EffectLibraryAssets/EffectIcons/";
      var uris = s + $"{shortName}.svg";
      Uri = new Uri(uris);
   }
}

public class DefaultIconProvider
{
   public List<PackageIcon> Icons { get; set; } = new();

   public static DefaultIconProvider Instance => _IconsLazy.Value;
   private static Lazy<DefaultIconProvider> _IconsLazy = new(() =>
   {

      // Catalogue order follows this list, and each name must match an SVG file name in the
      // EffectIcons folder exactly.
      List<PackageIcon> List = new List<PackageIcon>()
      {
         new PackageIcon("StarOutline"),
         new PackageIcon("LeftUpArrow"),
         new PackageIcon("UpArrow"),
         new PackageIcon("RightUpArrow"),
         new PackageIcon("StarPlus"),
         new PackageIcon("LeftArrow"),
         new PackageIcon("Ring"),
         new PackageIcon("RightArrow"),
         new PackageIcon("HoriArrow"),
         new PackageIcon("LeftDownArrow"),
         new PackageIcon("DownArrow"),
         new PackageIcon("RightDown"),
         new PackageIcon("VertArrow"),
         new PackageIcon("Circle"),
         new PackageIcon("Clock"),
         new PackageIcon("OClock"),
      };
      return new DefaultIconProvider() { Icons = List };
   });
}
