/*
 * Holds one shared, lazily built list that pairs each grid layout value with its display label.
 * Callers read it through Instance; entries keep the order written in the factory below.
 */
using IxtaVan.Core;
using IxtaVan.Desktop.Animation.Anyi.Effects;
using System;
using System.Collections.Generic;

namespace IxtaVan.Desktop.UI.Providers;

public class DefaultGridContainerLayoutProvider
{
   /// <summary>
   /// Settable and mutable, so any change made through Instance is seen by every later caller of
   /// the shared object.
   /// </summary>
   public List<DefaultGridContainerLayoutItem> Items { get; set; } = new();

   public static DefaultGridContainerLayoutProvider Instance => _lazy.Value;
   /// <summary>
   /// Lazy in its default mode runs this factory once, even if several threads touch Instance first
   /// at the same time.
   /// </summary>
   private static Lazy<DefaultGridContainerLayoutProvider> _lazy
      = new Lazy<DefaultGridContainerLayoutProvider>(() =>
      {
         return new DefaultGridContainerLayoutProvider()
         {
            Items = new()
            {
               new DefaultGridContainerLayoutItem(GridContainerLayoutEnum.SingleAnimation,"单动画"),
               new DefaultGridContainerLayoutItem(GridContainerLayoutEnum.M3x3Matrix,"3x3矩阵"),
               new DefaultGridContainerLayoutItem(GridContainerLayoutEnum.M5x5Matrix,"5x5矩阵"),
               new DefaultGridContainerLayoutItem(GridContainerLayoutEnum.M3HorizontalMatrix,"水平3格"),
               new DefaultGridContainerLayoutItem(GridContainerLayoutEnum.M5HorizontalMatrix,"水平5格"),
               new DefaultGridContainerLayoutItem(GridContainerLayoutEnum.List,"列表"),
            }
         };
      });
}
