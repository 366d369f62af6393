/*
 * Mask subclass whose constructor only creates a plain Border and keeps it in a private field.
 */
namespace IxtaVan.Desktop.UI.Mask;

using System.Windows;
using System.Windows.Controls;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Forms;

public class BlurScreenShotPowerPointMask : BasePowerPointMask
{
    private Border _border;

    public BlurScreenShotPowerPointMask()
    {
        _border = new Border();
    }
}
