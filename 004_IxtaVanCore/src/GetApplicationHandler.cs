/*
 * Delegate that supplies the PowerPoint Application instance on demand.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core;

public delegate Application GetApplicationHandler();
