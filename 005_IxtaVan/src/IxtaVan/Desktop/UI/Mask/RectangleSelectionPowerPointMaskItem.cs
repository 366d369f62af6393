/*
 * Mask item type that adds no members to BasePowerPointMaskItem.
 */
namespace IxtaVan.Desktop.UI.Mask;


public class RectangleSelectionPowerPointMaskItem : BasePowerPointMaskItem
{
}
