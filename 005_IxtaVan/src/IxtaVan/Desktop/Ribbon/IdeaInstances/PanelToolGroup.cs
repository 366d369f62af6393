/*
 * Hidden ribbon commands that act on the current PowerPoint selection or slide. Each command
 * passes a lambda to Visitor.RunMacroForShape or Visitor.RunMacroForSlide, which supplies the
 * selected ShapeRange, the SlideRange and the Application. Several commands treat the first
 * selected shape as the reference whose size, name or position drives the rest. Typed values come
 * from InputTextPage.CreateInputBox, where Cancel ends the command without changes. The circular
 * layout copies the first shape by copy and paste and then places every shape through the two
 * AroundShape overloads.
 */
using IxtaVan.Core;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [Label("窗格工具", "更多")]
    [Order(550)]
    [ID("PanelToolGroup")]
    public class PanelToolGroup
    {
        [ID("ShapeSizeSync"), Order(0), IsHidden]
        [Label("fanbal图形尺寸同步", "fanbal隐藏功能之图形尺寸同步。")]
        public void ShapeSizeSync()
        {
            // The first shape in the range supplies the size, and every later shape gets that
            // exact width and height. With a single selected shape nothing changes.
            Visitor.RunMacroForShape(args =>
            {
                var shapes = args.ShapeRange;
                var targetShape = shapes.First();

                var width = targetShape.Width;
                var height = targetShape.Height;

                foreach (var shape in shapes.Skip(1))
                {
                    shape.Width = width;
                    shape.Height = height;
                }
            });
        }

        [ID("ShapeRename"), Order(1), IsHidden]
        [Label("fanbal图形重命名", "fanbal图形重命名。")]
        public void ShapeRename()
        {
            Visitor.RunMacroForShape(args =>
            {
                var shapes = args.ShapeRange;
                var targetShape = shapes.First();

                var name = targetShape.Name;
                // The first shape's current name is the default text. On OK, every selected shape,
                // the first included, gets the same entered name. On Cancel no name changes.
                InputTextResult res = InputTextPage.CreateInputBox("请输入新的名称", "请输入新的图形名称", name);
                if (res.IsOK)
                {
                    foreach (var shape in shapes)
                    {
                        shape.Name = res.Content;
                    }
                }
            });
        }

        [ID("VerticalAbsorb"), Order(2), IsHidden]
        [Label("fanbal垂直吸附", "fanbal纵向吸附。")]
        public void VerticalAbsorb()
        {
            Visitor.RunMacroForShape(args =>
            {
                // Shapes are sorted top to bottom and the topmost stays put. Each following shape
                // is left-aligned with its predecessor and placed directly under it, using
                // positions already updated earlier in the loop. Example: a first shape at Top 10
                // with Height 40 puts the second at Top 50, and a second shape of Height 20 puts
                // the third at Top 70.
                var shapes = args.ShapeRange.OrderBy(i => i.Top).ToArray();
                for (int i = 1; i < shapes.Length; i++)
                {
                    var leftShape = shapes[i - 1];
                    var rightShape = shapes[i];
                    rightShape.Left = leftShape.Left;
                    rightShape.Top = leftShape.Top + leftShape.Height;
                }
            });
        }

        [ID("HorizontalAbsorb"), Order(3), IsHidden]
        [Label("fanbal水平吸附", "fanbal水平吸附。")]
        public void HorizontalAbsorb()
        {
            Visitor.RunMacroForShape(args =>
            {
                // Sorted left to right with the leftmost fixed, each next shape takes the previous
                // shape's Top and starts at its right edge. Example: Left 20 with Width 30 moves
                // the next shape to Left 50.
                var shapes = args.ShapeRange.OrderBy(i => i.Left).ToArray();
                for (int i = 1; i < shapes.Length; i++)
                {
                    var leftShape = shapes[i - 1];
                    var rightShape = shapes[i];
                    rightShape.Left = leftShape.Left+ leftShape.Width;
                    rightShape.Top = leftShape.Top;
                }
            });
        }

        [ID("RadiusCorner"), Order(4), IsHidden]
        [Label("fanbal圆角设置", "fanbal圆角设置。")]
        public void RadiusCorner()
        {
            Visitor.RunMacroForShape(args =>
            {
                // A cancelled box or text that is not a number ends the command silently, with no
                // shape changed.
                var res = InputTextPage.CreateInputBox("圆角", "圆角", "0");
                if (!res.IsOK)
                    return;

                var isOk = double.TryParse(res.Content, out var result);
                if (!isOk)
                    return;

                var shapes = args.ShapeRange;
                foreach (var shape in shapes)
                {
                    // Only rounded rectangles are changed, and any other shape in the selection is
                    // skipped.
                    if (shape.Type != MsoShapeType.msoAutoShape)
                        continue;
                    if (shape.AutoShapeType != MsoAutoShapeType.msoShapeRoundedRectangle)
                        continue;
                    // The value written is the entered number divided by the shorter side.
                    // Example: 10 on a 200 by 50 shape gives 10 / 50 = 0.2 in adjustment 1.
                    var line = Math.Min(shape.Width, shape.Height);
                    var v =result / line;
                    shape.Adjustments[1] = (float)v;
                }
            });
        }

        [Label("fanbal超链接块", "fanbal超链接块。")]
        [ID("CreateHlinkBlock"), Order(5), IsHidden]
        public void CreateSlideHyperLink()
        {
            Visitor.RunMacroForSlide(args =>
            {
                var slide = args.SlideRange.First();
                var shapes = slide.Shapes;
                // A 100 by 100 rectangle is added at Left -100, which places it just left of the
                // slide's visible area, on the first slide of the range.
                var shape = shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, -100, 0, 100, 100);

                var actionSetting = shape.ActionSettings[PpMouseActivation.ppMouseClick] as ActionSetting;

                // The click hyperlink's SubAddress is built from this slide's own SlideID, so the
                // block links to the slide it sits on.
                actionSetting.Hyperlink.SubAddress = string.Format("{0},1,AutoSlide", slide.SlideID);
            });
        }

        [Label("fanbal六齿齿轮", "fanbal六齿齿轮。")]
        [ID("SixTeethGear"), Order(6), IsHidden]
        public void SixTeethGear()
        {
            // Adds a 100-point six-tooth gear at the top-left corner of the first slide in the
            // range.
            Visitor.RunMacroForSlide(args =>
            {
                var slide = args.SlideRange.First();
                var shapes = slide.Shapes;
                shapes.AddShape(MsoAutoShapeType.msoShapeGear6, 0, 0, 100, 100);
            });
        }

        [Label("fanbal九齿齿轮", "fanbal九齿齿轮。")]
        [ID("NineTeethGear"), Order(7), IsHidden]
        public void NineTeethGear()
        {
            // Same as the six-tooth gear, but with nine teeth.
            Visitor.RunMacroForSlide(args =>
            {
                var slide = args.SlideRange.First();
                var shapes = slide.Shapes;
                shapes.AddShape(MsoAutoShapeType.msoShapeGear9, 0, 0, 100, 100);
            });
        }

        [Label("fanbal文本转换成矢量", "fanbal文本转换成矢量。")]
        [ID("TextBoxTransfer"), Order(8), IsHidden]
        public void TextBoxTransfer()
        {
            Visitor.RunMacroForShape(args =>
            {
                var slide = args.SlideRange.First();
                var shapes = args.ShapeRange;
                // Only a text box as the first selected shape is processed. Any other first shape
                // ends the command unchanged.
                if (shapes.First().Type != MsoShapeType.msoTextBox)
                    return;
                var shape1 = shapes.First();
                // The selection is cleared and a tiny text box is added just off the top-left
                // corner. Select with msoFalse adds to the selection instead of replacing it, so
                // the text box is selected first and the tiny box second. A subtract merge keeps
                // the first-selected shape, so the result is a merged shape in place of the
                // original text box.
                args.Application.ActiveWindow.Selection.Unselect();
                var selectionRange = slide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, -0.1f, -0.1f, 0.5f, 0.5f);
                shape1.Select(MsoTriState.msoFalse);
                selectionRange.Select(MsoTriState.msoFalse);
                args.Application.ActiveWindow.Selection.ShapeRange.MergeShapes(MsoMergeCmd.msoMergeSubtract);
            });
        }

        [Label("fanbal圆形绕排", "fanbal圆形绕排")]
        [ID("CircleAround"), Order(9), IsHidden]
        public void CircleAround()
        {
            Visitor.RunMacroForShape(args =>
            {
                // Radius and count are asked for in turn. Cancel on either box ends quietly, while
                // text that is not a number, a radius of zero or less, or a count of 1 or less
                // throws.
                var res = InputTextPage.CreateInputBox("绕排半径", "绕排半径", "100");
                if (!res.IsOK)
                    return;
                var isOk = double.TryParse(res.Content, out var radius);
                if (!isOk)
                    throw new Exception($"半径 {res.Content} 不合法");
                if (radius <= 0)
                    throw new Exception("半径不能小于0");


                var res2 = InputTextPage.CreateInputBox("绕排个数", "绕排个数", "12");
                if (!res2.IsOK)
                    return;
                isOk = double.TryParse(res2.Content, out var count);
                if (!isOk)
                    throw new Exception($"个数 {res2.Content} 不合法");
                if (count <= 1)
                    throw new Exception("个数不能小于1");

                Slide slide = args.SlideRange.First();
                var shape = args.ShapeRange.First();

                Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
                List<Microsoft.Office.Interop.PowerPoint.Shape> list = new List<Microsoft.Office.Interop.PowerPoint.Shape>();

                // The circle is centred on the original shape's centre, and the original itself is
                // then moved onto the ring.
                var centerX = shape.Left + shape.Width / 2;
                var centerY = shape.Top + shape.Height / 2;

                // The original is put on the clipboard once. Each Paste returns a new range whose
                // item 1 is the new copy. Because count is a double, 3.5 runs the loop for i = 0,
                // 1 and 2, which gives 3 copies plus the original.
                shape.Copy();
                list.Add(shape);

                for (int i = 0; i < count - 1; i++)
                {
                    Microsoft.Office.Interop.PowerPoint.Shape shape1 = shapes.Paste()[1];
                    list.Add(shape1);
                }

                // Start angle 0 puts the original shape at the top of the ring.
                AroundShape(list, 0, (float)radius, centerX, centerY);
                list.Clear();
            });

        }

        [Label("fanbal摆正图形", "fanbal摆正图形")]
        [ID("ResetShapeSelectionFrame"), Order(9), IsHidden]
        public void ResetShapeSelectionFrame()
        {
            Visitor.RunMacroForShape(args =>
            {
                Slide slide = args.SlideRange.First();
                // The shapes are copied into a list before the loop, because every pass changes
                // the selection.
                var shapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>(args.ShapeRange);

                foreach (var item in shapes)
                {
                    // msoTrue replaces the selection, so each pass works on one item alone.
                    item.Select(MsoTriState.msoTrue);

                    // A 2 by 2 square is centred on the item's centre, so it lies inside the
                    // item's bounds.
                    Shape shape= slide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, item.Left+item.Width/2-1, item.Top+item.Height/2-1, 2, 2);
                    
                        // PickUp and Apply copy the item's formatting onto the square.
                        item.PickUp();
                        shape.Apply();
                    shape.Select(MsoTriState.msoFalse);
                        // The square is added on top and then sent back one step at a time until
                        // it sits directly in front of the item.
                        while (shape.ZOrderPosition != item.ZOrderPosition + 1)
                        {
                            shape.ZOrder(MsoZOrderCmd.msoSendBackward);
                        }
                        var selection = args.Application.ActiveWindow.Selection;
                        var selectShapes = selection.ShapeRange;
                        // The item and the square are united, with the square as the primary shape
                        // whose formatting the result takes. This is why the item's formatting was
                        // applied to the square first.
                        selectShapes.MergeShapes(MsoMergeCmd.msoMergeUnion, shape);
                  
                
                }
            });
        }

        /// <summary>
        /// Spreads the shapes evenly around the circle: the step is 360 divided by the count, so 12
        /// shapes sit 30 degrees apart starting at startAngle. An empty sequence moves nothing.
        /// </summary>
        private static void AroundShape(IEnumerable<Microsoft.Office.Interop.PowerPoint.Shape> shapes1,
          float startAngle, float radius, float centerX, float centerY)
        {
            Microsoft.Office.Interop.PowerPoint.Shape[] shapeArray = shapes1.ToArray<Microsoft.Office.Interop.PowerPoint.Shape>();
            int length = shapeArray.Length;
            float num1 = 360f / (float)length;
            for (int index = 0; index < length; ++index)
            {
                float num2 = num1 * (float)index;
                AroundShape(shapeArray[index], num2 + startAngle, radius, centerX, centerY);
            }
        }

        /// <summary>
        /// Angles run clockwise from the top because 90 degrees is subtracted and slide Y grows
        /// downward. Angle 0 gives the offset (0, -radius), straight above the centre, and 90 gives
        /// (radius, 0), to the right. The shape is then centred on that point.
        /// </summary>
        private static void AroundShape(Microsoft.Office.Interop.PowerPoint.Shape shape,
          float angle, float radius, float centerX, float centerY)
        {
            RectInfo rectInfo = new RectInfo(shape);
            double num1 = (double)radius * System.Math.Cos((double)angle * System.Math.PI / 180.0 - System.Math.PI / 2.0);
            double num2 = (double)radius * System.Math.Sin((double)angle * System.Math.PI / 180.0 - System.Math.PI / 2.0);
            float num3 = (float)((double)centerX + num1);
            float num4 = (float)((double)centerY + num2);
            shape.Left = num3 - shape.Width / 2f;
            shape.Top = num4 - shape.Height / 2f;
        }

        [Label("fanbal圆形排布PRO", "fanbal圆形排布PRO")]
        [IsLargeIcon, Order(10)]
        [ID("CircleAroundPRO")]
        public void ShapeSpinPro()
        {
        }
    }
}
