/*
 * Builds a mask panel that places nine anchor-point markers on each given slide shape. When
 * OnSIDLoaded runs after base setup, it needs monitor info, and it runs ConnectToPresentation
 * through the presentation macro to get a SessionMaskConnector. Each shape then becomes an
 * EmptyHolder that pairs a screen rectangle, translated by the connector, with the shape's own
 * canvas rectangle. GetAnchorPoints turns each pair into nine points, and each point becomes a
 * point item. The panel manages its visual children itself: plain framework children come first
 * and point items follow. ItemStyle flows into every point item.
 */
using ShapeGroups;
using IxtaVan.Core.Events;
using IxtaVan.Desktop.Model;
using IxtaVan.Desktop.OneScreen;
using IxtaVan.Desktop.Service;
using TorriTro.OneScreen;
using MonitorSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Office.Core;

using IxtaVan.Core.Interfaces;               
using Microsoft.Office.Interop.PowerPoint;       
using WpsShape = Microsoft.Office.Interop.PowerPoint.Shape;



namespace IxtaVan.Desktop.UI.Mask
{
    /// <summary>
    /// Mask used in PowerPoint mode that shows the anchor points of the given shapes.
    /// </summary>
    class ShapePointMaskPanel : IxtaVan.Desktop.UI.Mask.BasePowerPointMask
    {
        #region ATTR.

        // Store UIElement Items
        protected List<FrameworkElement>? frameworkChildren;

        // -> Store all point mask items
        protected List<IxtaVan.Desktop.UI.Mask.BaseSelectShapePointPowerMaskItem> pointItems;

        protected DocumentWindow? documentWindow;

        /// <summary>
        /// Held from construction and enumerated only on load, so the shapes are read when
        /// OnSIDLoaded runs, not when the panel is built.
        /// </summary>
        protected IEnumerable<WpsShape> shapes;

        /// <summary>
        /// Set only by ConnectToPresentation. ToShapeMapping dereferences it, so the connector must
        /// be obtained before any mapping is built.
        /// </summary>
        protected SessionMaskConnector? maskConnector;

        public static readonly DependencyProperty ItemStyleProperty = DependencyProperty.Register("ItemStyle", typeof(Style), typeof(ShapePointMaskPanel), 
            new PropertyMetadata(null));

        public Style ItemStyle
        {
            get => (Style)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        #endregion

        #region CONSTRUCTORS.

        public ShapePointMaskPanel(IEnumerable<WpsShape> shapes)
        {
            frameworkChildren = new List<FrameworkElement>();
            pointItems = new List<IxtaVan.Desktop.UI.Mask.BaseSelectShapePointPowerMaskItem>();

            this.shapes = shapes;
            // The Border becomes visual child 0 and is arranged to the panel's full size, behind
            // every point item.
            AddFrameworkChild(new System.Windows.Controls.Border());
        }
        #endregion

        #region METHODS.

        public override void OnSIDLoaded()
        {
            base.OnSIDLoaded();

            // Without monitor info no connector can be created, so the panel keeps only its
            // Border.
            if (_monitorInfo == null) return;

            IxtaVan.Core.Visitor.RunMacroForPresentation(ConnectToPresentation);

            // Stops here if the macro did not assign a connector, because mapping would otherwise
            // dereference null.
            if (maskConnector == null) return;

            var r = ToShapeMappings(shapes);

            foreach (var kv in r)
            {
                foreach (var item in GetAnchorPoints(kv))
                {
                    AddPointItem(item);
                }
            }
        }

        protected IxtaVan.Desktop.UI.Mask.ComplexPoint[] GetAnchorPoints(EmptyHolder mapping)
        {
            IxtaVan.Desktop.UI.Mask.ComplexPoint[] r = new IxtaVan.Desktop.UI.Mask.ComplexPoint[9];
            for (int kv = 0; kv < r.Length; kv++)
            {
                r[kv] = new IxtaVan.Desktop.UI.Mask.ComplexPoint();
                // The same index is cast to the anchor type for both rectangles, so
                // r[k].ScreenPoint and r[k].CanvasPoint always name the same anchor of the shape.
                r[kv].ScreenPoint = IxtaVan.Desktop.Model.ReferenceSystem.GetTransfrom(mapping.ScreenRect, (IxtaVan.Desktop.Model.ReferenceSystem.AnchorType)kv);
                r[kv].CanvasPoint = IxtaVan.Desktop.Model.ReferenceSystem.GetTransfrom(mapping.CanvasRect, (IxtaVan.Desktop.Model.ReferenceSystem.AnchorType)kv);
            }

            return r;
        }
        #endregion

        #region OVERRIDES.

        /// <summary>
        /// Reports both lists together so WPF enumerates the Border and every point marker.
        /// </summary>
        protected override int VisualChildrenCount => frameworkChildren!.Count + pointItems.Count;

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            // Indices run through framework children first, then point items. With one Border and
            // 18 markers, index 0 is the Border and index 5 is pointItems[4].
            if (index < frameworkChildren!.Count) return frameworkChildren[index];
            else return pointItems[index - frameworkChildren.Count];
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == ItemStyleProperty)
            {
                foreach (var item in pointItems)
                {
                    // Restyles markers that already exist; markers created later read ItemStyle in
                    // CreatePointItem.
                    item.Style = (e.NewValue as Style)!;
                }
            }

            base.OnPropertyChanged(e);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var item in frameworkChildren!)
            {
                item.Arrange(new Rect(finalSize));
            }
            foreach (var item in pointItems)
            {
                // Centres each marker on its X and Y. A 10-wide marker at X = 100 is placed from
                // 95 to 105.
                item.Arrange(new Rect(item.X - (item.Width / 2d), item.Y - (item.Height / 2d), item.Width, item.Height));
            }
            return base.ArrangeOverride(finalSize);
        }
        #endregion

        #region PowerHelper.

        private EmptyHolder CreateMapping(WpsShape shape, SessionMaskConnector connector)
        {
            EmptyHolder kv = new EmptyHolder();
            IxtaVan.Core.Model.RectInfo l = new IxtaVan.Core.Model.RectInfo(shape);
            // Only the first rectangle is translated by the connector. The second, built from the
            // same shape, stays in the shape's own coordinates.
            l = connector.TranslateToPhysicR(l);
            IxtaVan.Core.Model.RectInfo s = new IxtaVan.Core.Model.RectInfo(shape);
            kv.ScreenRect = l;
            kv.CanvasRect = s;
            return kv;
        }

        protected IEnumerable<EmptyHolder> ToShapeMappings(IEnumerable<WpsShape> pptShapes)
        {
            // ToArray builds every mapping immediately, while maskConnector is known to be set.
            EmptyHolder[] mappings = pptShapes.Select(ToShapeMapping).ToArray();
            return mappings;
        }
        #endregion

        #region BindHelper.
        protected void AddFrameworkChild(FrameworkElement element)
        {
            frameworkChildren.Add(element);
            // Adding to the list feeds VisualChildrenCount and GetVisualChild, and AddVisualChild
            // lets WPF parent the element. Both steps are needed for it to render.
            AddVisualChild(element);
        }

        protected TItem CreatePointItem<TItem>(IxtaVan.Desktop.UI.Mask.ComplexPoint point) where TItem : IxtaVan.Desktop.UI.Mask.BaseSelectShapePointPowerMaskItem, new()
        {
            TItem item = new TItem();
            item.Style = (Style)ItemStyle!;
            item.SetPos(point);
            // The order in pointItems sets the order in which markers follow the framework
            // children visually.
            pointItems.Add(item);
            AddVisualChild(item);
            return item;
        }

        private IxtaVan.Desktop.UI.Mask.BaseSelectShapePointPowerMaskItem AddPointItem(IxtaVan.Desktop.UI.Mask.ComplexPoint point)
        {
            return CreatePointItem<IxtaVan.Desktop.UI.Mask.BaseSelectShapePointPowerMaskItem>(point);
        }
        #endregion

        private void ConnectToPresentation(IxtaVan.Core.PPTNative.BaseMacroArguments args)
        {
            maskConnector = MonitorExtensionMethods.ToSessionMask(_monitorInfo!, args.Application);
        }

        private EmptyHolder ToShapeMapping(WpsShape shape) => CreateMapping(shape, maskConnector!);
    }
}
