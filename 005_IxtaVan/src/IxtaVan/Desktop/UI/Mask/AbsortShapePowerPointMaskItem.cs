/*
 * A mask point item that reports itself selected on every left click and overrides mouse-enter
 * with an empty handler.
 */
using IxtaVan.Desktop.Service;
using System.Windows;
using System.Windows.Input;

namespace IxtaVan.Desktop.UI.Mask;

public class AbsortShapePowerPointMaskItem : BaseSelectShapePointPowerMaskItem
{
   /// <summary>
   /// 是否英雄
   /// </summary>
   public bool IsHero = false;
   protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
   {
      // Selection is raised before the base handler runs.
      RaiseOnSelected();
      base.OnMouseLeftButtonDown(e);
   }


   protected override void OnMouseEnter(MouseEventArgs e)
   {
   }

}
