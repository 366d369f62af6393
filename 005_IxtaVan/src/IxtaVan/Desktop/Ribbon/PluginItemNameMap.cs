/*
 * A string-to-string dictionary with no members beyond Dictionary's own.
 */
using System.Collections.Generic;

namespace IxtaVan.Desktop.Ribbon;
public class PluginItemNameMap : Dictionary<string, string>
{
}
