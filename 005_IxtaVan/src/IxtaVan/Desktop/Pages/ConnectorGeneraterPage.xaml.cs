/*
 * Code-behind for a modeless connector dialog that links and arranges shapes on the current slide.
 * Each button handler first reads its settings on the UI side: the connector style from the
 * selected ConnetorItem in PART_ListBox, or the two margin numbers from the text boxes. It then
 * passes a lambda to Visitor.RunMacroForShape or RunMacroForSlideOrShape, which supplies the slide
 * range and the selected shape range. The lambdas hand those shapes to ConnectorHelper, or to
 * ConnectorTree for automatic layout. The page keeps no state of its own between clicks;
 * everything comes from the controls and the current selection.
 */
using IxtaVan.Core;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Model;
using IxtaVan.Desktop.Service;
using IxtaVan.Theme.UI;
using ConnectorTools;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TextBox = System.Windows.Controls.TextBox;

namespace IxtaVan.Desktop.Pages;


[DialogID(nameof(ConnectorGeneraterPage), IsTopmost = true, IsUnique = true, IsMode = false)]
[DialogTitle("连接符")]
public partial class ConnectorGeneraterPage : Page
{
    /// <summary>
    /// The owner window is looked up inside the Loaded handler rather than in the constructor, so
    /// the lookup runs once the page has been loaded into its host; the Closed handler is attached
    /// to that window at the same point.
    /// </summary>
    public ConnectorGeneraterPage()
    {

        this.Loaded += (c, d) =>
        {
            var window = WindowService.GetOwnerWindow(this);
            Visitor.RunMacroForPresentation(n =>
            {

            });

            window.Closed += (c, d) =>
            {
                Visitor.RunMacroForPresentation(n =>
                {

                });
            };
        };
        InitializeComponent();
    }


    /// <summary>
    /// Backs the Apply button. If no list item is selected it returns before touching the slide;
    /// otherwise it converts the item's two fields into the enum types ConnectorHelper takes and
    /// forwards them to the static star-pattern overload.
    /// </summary>
    private void OnAlign()
    {
        var OrientationTypeEnum = PART_ListBox.SelectedItem as ConnetorItem;
        if (OrientationTypeEnum == null)
            return;

        var post = (ConnectorOrientation)OrientationTypeEnum.OrientationTypeEnum;
        var connectorTypeEnum = (ConnectorType)OrientationTypeEnum.ConnectorTypeEnum;

        OnAlign(post, connectorTypeEnum);

    }

    /// <summary>
    /// The null check comes before isForce is read, so even the forced path needs a list item to be
    /// selected. With isForce set, the item's style is ignored and a chain of plain lines (Ignore,
    /// Line) is drawn instead.
    /// </summary>
    private void OnAdjust(bool isForce = false)
    {
        var OrientationTypeEnum = PART_ListBox.SelectedItem as ConnetorItem;
        if (OrientationTypeEnum == null)
            return;

        var post = (ConnectorOrientation)OrientationTypeEnum.OrientationTypeEnum;
        var connectorTypeEnum = (ConnectorType)OrientationTypeEnum.ConnectorTypeEnum;
        if (!isForce)
            ConnectNeighbors(post, connectorTypeEnum);
        else
            ConnectNeighbors(ConnectorOrientation.Ignore, ConnectorType.Line);

    }

    /// <summary>
    /// Runs the same star pattern as the static OnAlign overload: the first shape of the selection
    /// is linked to each of the others using the given orientation and connector type.
    /// </summary>
    private static void TurnTo(ConnectorOrientation post, ConnectorType connectorTypeEnum)
    {
        Visitor.RunMacroForShape(args =>
        {
            // With fewer than two selected shapes there is no pair to link, so the macro does
            // nothing.
            if (args.ShapeRange.Count() < 2)
                return;

            // New connectors go into the shape collection of the first slide in the range, and the
            // anchor is the first shape in selection order.
            var shapes = args.SlideRange.First().Shapes;
            var aigin = args.ShapeRange.First();
            foreach (var shape in args.ShapeRange.Skip(1))
            {
                var connector = ConnectorHelper.GetOrCreateConnector(shapes, aigin, shape, post, connectorTypeEnum);
                ConnectorHelper.ReplaceConnector(aigin, shape, connector, post, connectorTypeEnum);
            }
        });
    }


    /// <summary>
    /// Star pattern: for a selection A, B, C, each of B and C is paired with A. Each pair is passed
    /// to GetOrCreateConnector, and the returned connector then goes to ReplaceConnector with the
    /// same orientation and type.
    /// </summary>
    private static void OnAlign(ConnectorOrientation post, ConnectorType connectorTypeEnum)
    {
        Visitor.RunMacroForShape(args =>
        {
            if (args.ShapeRange.Count() < 2)
                return;

            var shapes = args.SlideRange.First().Shapes;
            var aigin = args.ShapeRange.First();
            foreach (var shape in args.ShapeRange.Skip(1))
            {
                var connector = ConnectorHelper.GetOrCreateConnector(shapes, aigin, shape, post, connectorTypeEnum);
                ConnectorHelper.ReplaceConnector(aigin, shape, connector, post, connectorTypeEnum);
            }
        });
    }

    /// <summary>
    /// Chain pattern: each shape is linked only to the next one in selection order, so shapes
    /// 0,1,2,3 give the pairs (0,1), (1,2) and (2,3): n-1 connectors, and no link back from the
    /// last shape to the first.
    /// </summary>
    private static void ConnectNeighbors(ConnectorOrientation post, ConnectorType connectorTypeEnum)
    {
        Visitor.RunMacroForShape(args =>
        {
            if (args.ShapeRange.Count() < 2)
                return;

            var slide = args.CurrentSlide;
            // The selection is copied to an array so it can be indexed with i and i+1; connectors
            // added to slide.Shapes during the loop do not change this array.
            var shapes =  args.ShapeRange.ToArray();
            int n = shapes.Length;
            for (int i= 0; i < n-1; i++)
            {
                var connector = ConnectorHelper.GetOrCreateConnector(slide.Shapes, shapes[i], shapes[i+1], post, connectorTypeEnum);
                ConnectorHelper.ReplaceConnector(shapes[i], shapes[i + 1], connector, post, connectorTypeEnum);
            }
        });
    }


    /// <summary>
    /// Passes the whole slide shape collection and the first selected shape to
    /// DistributeSiblingShapes; the inner-margin text box is not read here.
    /// </summary>
    private void OnAdjustInnerMargin(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var aigin = args.ShapeRange.First();
            ConnectorHelper.DistributeSiblingShapes(shapes, aigin);
        });
    }

    /// <summary>
    /// Makes the same call as OnAlignLeft, AlignSiblingShapes with AdjustAlignment.Start.
    /// </summary>
    private void OnAdjustLayerMargin(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var aigin = args.ShapeRange.First();
            ConnectorHelper.AlignSiblingShapes(shapes, aigin, AdjustAlignment.Start);
        });
    }

    /// <summary>
    /// Passes AdjustTree as a method group, so the layout runs with whatever arguments the macro
    /// runner supplies.
    /// </summary>
    private void OnAdjustTree(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(AdjustTree);
    }

    /// <summary>
    /// The three sibling-alignment handlers differ only in the AdjustAlignment value: Start, Center
    /// or End.
    /// </summary>
    private void OnAlignLeft(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var aigin = args.ShapeRange.First();
            ConnectorHelper.AlignSiblingShapes(shapes, aigin, AdjustAlignment.Start);
        });
    }

    private void OnAlignCenter(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var aigin = args.ShapeRange.First();
            ConnectorHelper.AlignSiblingShapes(shapes, aigin, AdjustAlignment.Center);
        });
    }

    private void OnAlignRight(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var aigin = args.ShapeRange.First();
            ConnectorHelper.AlignSiblingShapes(shapes, aigin, AdjustAlignment.End);
        });
    }

    /// <summary>
    /// Hands the whole selection, not just its first shape, to SelectConnectedShapes along with the
    /// slide's shapes.
    /// </summary>
    private void OnSelectCurrent(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            ConnectorHelper.SelectConnectedShapes(shapes, args.ShapeRange);
        });
    }

    /// <summary>
    /// Like OnSelectCurrent, this uses the full selection, but calls DeleteConnectedShapes.
    /// </summary>
    private void OnDelete(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            ConnectorHelper.DeleteConnectedShapes(shapes, args.ShapeRange);
        });
    }

    /// <summary>
    /// Both margins are parsed before the macro starts; if either text box does not hold an
    /// integer such as the default 20 or 35, nothing is moved.
    /// </summary>
    private void OnMoveFront(object sender, RoutedEventArgs e)
    {
        if (!int.TryParse(PART_InnerMarginTextBox.Text, out var innerMargin) || !int.TryParse(PART_LayerMarginTextBox.Text, out var layerMargin))
            return;
        var alignment = AdjustAlignment.Start;
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            // The anchor is the first element returned by FilterConnectors for the selection; if
            // that result is empty, FirstOrDefault gives null and nothing is moved.
            var aigin = ConnectorHelper.FilterConnectors(args.ShapeRange).FirstOrDefault();
            if (aigin == null)
                return;

            ConnectorHelper.MoveTreeToFront(shapes, aigin, innerMargin, layerMargin, alignment);
        });
    }

    /// <summary>
    /// Same setup as OnMoveFront, with the tree passed to MoveTreeToBack.
    /// </summary>
    private void OnMoveBack(object sender, RoutedEventArgs e)
    {
        if (!int.TryParse(PART_InnerMarginTextBox.Text, out var innerMargin) || !int.TryParse(PART_LayerMarginTextBox.Text, out var layerMargin))
            return;
        var alignment = AdjustAlignment.Start;
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var aigin = ConnectorHelper.FilterConnectors(args.ShapeRange).FirstOrDefault();
            if (aigin == null)
                return;

            ConnectorHelper.MoveTreeToBack(shapes, aigin, innerMargin, layerMargin, alignment);
        });
    }

    /// <summary>
    /// Same setup as OnMoveFront, with the tree passed to MoveTreeOpposite.
    /// </summary>
    private void OnMoveOpposite(object sender, RoutedEventArgs e)
    {
        if (!int.TryParse(PART_InnerMarginTextBox.Text, out var innerMargin) || !int.TryParse(PART_LayerMarginTextBox.Text, out var layerMargin))
            return;
        var alignment = AdjustAlignment.Start;
        Visitor.RunMacroForShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var aigin = ConnectorHelper.FilterConnectors(args.ShapeRange).FirstOrDefault();
            if (aigin == null)
                return;

            ConnectorHelper.MoveTreeOpposite(shapes, aigin, innerMargin, layerMargin, alignment);
        });
    }

    /// <summary>
    /// Two callbacks are given. The first uses only the slide range and passes null for nodes; the
    /// second works on the shape selection.
    /// </summary>
    private void OnAppendChild(object sender, RoutedEventArgs e)
    {
        var item = PART_ListBox.SelectedItem as ConnetorItem;
        if (item == null)
            return;

        var post = (ConnectorOrientation)item.OrientationTypeEnum;
        var connectorTypeEnum = (ConnectorType)item.ConnectorTypeEnum;
        var alignment = AdjustAlignment.Start;
        Visitor.RunMacroForSlideOrShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            ConnectorHelper.AlignConnectors(shapes, null, post, connectorTypeEnum, alignment);
        }, args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var nodes = ConnectorHelper.ExcludeConnectors(args.ShapeRange).ToArray();
            // This test counts the whole selection, not the filtered nodes, so with two or more
            // shapes selected the call is skipped.
            if (args.ShapeRange.Count() <= 1)
                ConnectorHelper.AlignConnectors(shapes, nodes, post, connectorTypeEnum, alignment);
        });
    }

    private void OnAppendBrother(object sender, RoutedEventArgs e)
    {
        var item = PART_ListBox.SelectedItem as ConnetorItem;
        if (item == null)
            return;

        var post = (ConnectorOrientation)item.OrientationTypeEnum;
        var connectorTypeEnum = (ConnectorType)item.ConnectorTypeEnum;
        var alignment = AdjustAlignment.Start;
        Visitor.RunMacroForSlideOrShape(args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            ConnectorHelper.AlignConnectors(shapes, null, post, connectorTypeEnum, alignment);
        }, args =>
        {
            var shapes = args.SlideRange.First().Shapes;
            var nodes = ConnectorHelper.ExcludeConnectors(args.ShapeRange).ToArray();
            // Exactly one node inserts a connected shape next to it. Zero nodes falls back to
            // AlignConnectors with an empty array, not null as in the slide callback. Two or more
            // nodes do nothing.
            int count = nodes.Count();
            if (count == 1)
                ConnectorHelper.InsertConnectedShape(shapes, nodes.First(), post, connectorTypeEnum, alignment);
            else if (count == 0)
                ConnectorHelper.AlignConnectors(shapes, nodes, post, connectorTypeEnum, alignment);
        });
    }

    private void AdjustTree(BaseMacroArguments args)
    {
        // The tree is rooted at the first selected shape within the first slide's shapes; if
        // IsValid is false, a warning is logged and the layout stops.
        var tree = new Model.ConnectorTree(args.SlideRange.First().Shapes, args.ShapeRange.First());
        if (!tree.IsValid)
        {
            Logger.Warn("ConnectorGeneraterPage.OnAlign: 选中的该连接符不合法。");
            return;
        }

        // These defaults match the text boxes' initial values but are always overwritten when
        // parsing succeeds. If either parse throws, the method returns, so a layout never runs
        // with one parsed margin and one default margin.
        int innerMargin = 20;
        int layerMargin = 35;

        try
        {
            innerMargin = int.Parse(PART_InnerMarginTextBox.Text);
            layerMargin = int.Parse(PART_LayerMarginTextBox.Text);
        }
        catch (Exception)
        {
            Logger.Warn("ConnectorGeneraterPage.OnAlign: 文本转换出现异常导致自动排版无法进行。");
            return;
        }

        // The four steps run in this order on one tree: BuildTree, DepartArea, Adjust with the
        // margins and Start alignment, then AdjustShape.
        tree.BuildTree();
        tree.DepartArea();
        tree.Adjust(innerMargin, layerMargin, AdjustAlignment.Start);
        tree.AdjustShape();

    }
    private void OnAdjust(object sender, RoutedEventArgs e)
    {
        OnAdjust(false);
    }


    /// <summary>
    /// Wired to the PART_AddLineFromCenterButton button; it draws the forced chain of plain lines.
    /// </summary>
    private void Button_Click_3(object sender, RoutedEventArgs e)
    {
        OnAdjust(true);
    }

    /// <summary>
    /// Star of plain lines from the first selected shape. For shapes A, B, C, D the loop gives i =
    /// 0..2, linking A–B, A–C and A–D. The list item must be selected, but its style is not used.
    /// </summary>
    private void Button_Click_PART_AddLineFromCenterCircleButton(object sender, RoutedEventArgs e)
    {
        var item = PART_ListBox.SelectedItem as ConnetorItem;
        if (item == null)
            return;

        Visitor.RunMacroForShape(args =>
        {
            if (args.ShapeRange.Count() < 2)
                return;

            var slide = args.CurrentSlide;
            var shapes = new List<Shape>(args.ShapeRange);


            int n = shapes.Count;
            if (n < 2)
                return;

            shapes.Add(shapes.First());
            for (int i = 0; i < n - 1; i++)
            {
                var connector = ConnectorHelper.GetOrCreateConnector(slide.Shapes, shapes[0], shapes[i + 1], ConnectorOrientation.Ignore, ConnectorType.Line);
                ConnectorHelper.ReplaceConnector(shapes[0], shapes[i + 1], connector, ConnectorOrientation.Ignore, ConnectorType.Line);
            }
        });
    }




    /// <summary>
    /// Links every unordered pair exactly once because j starts at i+1: four shapes give six
    /// connectors, n(n-1)/2.
    /// </summary>
    private void Button_Click_NoLoop_PART_AddLineFromCenterNetButton(object sender, RoutedEventArgs e)
    {
        var item = PART_ListBox.SelectedItem as ConnetorItem;
        if (item == null)
            return;

        Visitor.RunMacroForShape(args =>
        {
            if (args.ShapeRange.Count() < 2)
                return;
            var slide = args.CurrentSlide;

            var shapes = new List<Shape>(args.ShapeRange);
            int n = shapes.Count;
            if (n < 2)
                return;

            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if(i!=j)
                    {
                        var c = ConnectorHelper.GetOrCreateConnector(slide.Shapes, shapes[i], shapes[j], ConnectorOrientation.Ignore, ConnectorType.Line);
                        ConnectorHelper.ReplaceConnector(shapes[i], shapes[j], c, ConnectorOrientation.Ignore, ConnectorType.Line);

                        // After each connector is placed, both endpoints are brought to the front
                        // so the shapes sit above the lines. Because the last pair handled is
                        // (n-2, n-1), the later shapes in the selection end up on top.
                        shapes[i].ZOrder( Microsoft.Office.Core.MsoZOrderCmd.msoBringToFront);
                        shapes[j].ZOrder( Microsoft.Office.Core.MsoZOrderCmd.msoBringToFront);
                    }
                }
            }

        });
    }

    /// <summary>
    /// Applies the star pattern using the orientation and connector type of the selected list item.
    /// </summary>
    private void Button_Click_ApplyMode(object sender, RoutedEventArgs e)
    {
        OnAlign();
    }
}
