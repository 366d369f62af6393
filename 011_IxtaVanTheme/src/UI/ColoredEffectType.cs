/*
 * A native animation effect paired with the brush that colours it in effect pickers.
 */
using IxtaVan.Core.Animation;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;

public class ColoredEffectType
{
    public NativeAnimType AnimType { get; set; }

    public SolidColorBrush Brush { get; set; }

    public override string ToString() => AnimType.Name;
}
