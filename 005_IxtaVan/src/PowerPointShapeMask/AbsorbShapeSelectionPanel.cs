/*
 * Shows an overlay of selectable points on the current slide's shapes so the user can pick a start
 * point on the first shape and an end point on another shape. Points of the first shape become
 * hero items, and clicking one moves the start marker. Clicking a non-hero point marks it as the
 * end, and clicking that same point again stores both canvas positions and closes the dialog with
 * true.
 */
using IxtaVan.Core;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UI.Mask;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Office.Interop.PowerPoint;
using MonitorSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static IxtaVan.Core.Visitor;

namespace PowerPointShapeMask;

internal class AbsorbShapeSelectionPanel : ShapePointMaskPanel
{
   /// <summary>
   /// StartPoint and EndPoint are assigned only on the confirming second click.
   /// </summary>
   public Vector StartPoint;
   public Vector EndPoint;
   public AbsortShapePowerPointMaskItem heroItem;
   public AbsortShapePowerPointMaskItem endItem;

   public AbsorbShapeSelectionPanel(IEnumerable<Shape> shapes) : base(shapes)
   {
      var rd = new ResourceDictionary() { Source = new Uri(@"pack://application:,,,/IxtaVan.Desktop;component/UI/Mask/AbsorbShapePowerPointMask.xaml") };
      Resources = rd;
      ItemStyle = Resources[@"PrimaryItemStyle"] as Style;
   }

   #region SID 访问者模式实装
   /// <summary>
   /// Returns early when there is no monitor info or no shapes. Otherwise each shape's collected
   /// points become items, and heroShapeIndex is 0 only while the first shape is handled.
   /// </summary>
   public override void OnSIDLoaded()
   {

      if (_monitorInfo is null) return;
      RunMacroForPresentation(m =>
      {
         maskConnector = MonitorExtensionMethods.ToSessionMask(_monitorInfo, m.Application);
      });

      var shapesOfCurrentSlide = ToShapeMappings(shapes);
      shapesOfCurrentSlide = shapesOfCurrentSlide.ToArray();

      if (shapesOfCurrentSlide.Count() == 0) return;

      int heroShapeIndex = 0;
      foreach (var shape in shapesOfCurrentSlide)
      {

         foreach (var item in GetAnchorPoints(shape))
         {
            var newItem = this.CreatePointItem<AbsortShapePowerPointMaskItem>(item);
            newItem.IsHero = heroShapeIndex == 0;
            newItem.OnSelected += Item_OnSelected;
         }

         heroShapeIndex++;
      }

      // Preselects the ninth point item, the first shape's centre (AnchorType.Center), as the
      // start point.
      heroItem = pointItems[8] as AbsortShapePowerPointMaskItem;
      heroItem.StateEnum = BaseSelectShapePointPowerMaskItemEnum.IsStart;
   }

   private void Item_OnSelected(object? sender, EventArgs e)
   {

      if (sender is not AbsortShapePowerPointMaskItem s) return;

      if (s.IsHero)
      {
         if (heroItem != null) heroItem.StateEnum = BaseSelectShapePointPowerMaskItemEnum.IsNormal;
         heroItem = s;
         heroItem.StateEnum = BaseSelectShapePointPowerMaskItemEnum.IsStart;
      }
      else
      {
         // Only a repeat click on the current end item confirms the choice.
         if (endItem == s)
         {
            var item = this.heroItem;
            StartPoint = new Vector(item.OriginPoint.CanvasPoint.X, item.OriginPoint.CanvasPoint.Y);
            var end = this.endItem;
            EndPoint = new Vector(end.OriginPoint.CanvasPoint.X, end.OriginPoint.CanvasPoint.Y);
            WindowService.CloseDialog(this, true);
         }
         else
         {
            if (endItem != null) endItem.StateEnum = BaseSelectShapePointPowerMaskItemEnum.IsNormal;
            endItem = s;
            s.StateEnum = BaseSelectShapePointPowerMaskItemEnum.IsEnd;
         }
      }
   }
   #endregion
}
