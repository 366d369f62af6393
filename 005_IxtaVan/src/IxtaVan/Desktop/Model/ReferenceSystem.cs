/*
 * Stores layout settings as tags on PowerPoint shapes (anchor index and margin), reads and
 * replaces slide guides, and moves or resizes shapes into cells of a GridMatrix built from guide
 * positions plus the master slide size. Guide positions flow through AlignEntry into a GridMatrix,
 * then AlignInGridMatrix and AlignShape, which hit-test each shape and call AlignCore for the new
 * rectangle before writing it back to the shape. The GetTransfrom family turns an anchor fraction
 * on a rotated rectangle into slide coordinates, and GetTransfromReverse turns a slide point back
 * into fractions. AlignEffect copies easing timings from reference effects onto other effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Desktop.Model;

/// <summary>
/// Stateless apart from the tempMargin backing value; every other setting lives in shape tags, so
/// the helpers can be called in any order on any slide.
/// </summary>
public static class ReferenceSystem
{
    /// <summary>
    /// Tag names: a shape counts as a reference item when the tag named here has a non-empty value;
    /// REF_LINE holds either REF_LINE_HORI or REF_LINE_VERT.
    /// </summary>
    public const string REF_SHAPE = "ANIM_REF_SHAPE";
    public const string REF_LINE = "ANIM_REF_LINE";
    public const string REF_LINE_HORI = "ANIM_HORI";
    public const string REF_LINE_VERT = "ANIM_VERT";
    public const string REF_MARGIN = "REF_MARGIN";
    public const string REF_FIXEDPOINT = "REF_FIXEDPOINT";
    /// <summary>
    /// The getter clamps stored negatives to 0, so setting -3 reads back as 0.
    /// </summary>
    [Obsolete($"将布局信息刻入图形中是更好的方法，请不要使用单一的布局了！")]
    public static int TempMargin { get => Math.Max(tempMargin, 0); set => tempMargin = value; }
    /// <summary>
    /// Defaults to 5, the same fallback GetMargin uses for untagged shapes.
    /// </summary>
    static int tempMargin { get; set; } = 5;

    /// <summary>
    /// Selects which end of the shape sequence FindShapeByTag starts scanning from.
    /// </summary>
    public enum FindShapeByTagOrderType { FromTop, FromBottom }

    /// <summary>
    /// WARN: 我们不再通过图形语义来实现参考的功能了
    /// 现在使用标签式的机制来决定参考时考虑到此图形
    /// </summary>
    [Obsolete($"现在已经无法创建参考图形，参考图形的机制已经极为过时了！", true)]
    public static Shape GetOrCreateReferencePointShape(Slide slide)
    {
        var shapes = slide.Shapes;
        IEnumerable<Shape> _shapes = slide.Shapes.OfType<Shape>();
        // Any existing tagged shape is reused, so a second call does not add a second oval.
        var _result = FindShapeByTag(_shapes, REF_SHAPE, FindShapeByTagOrderType.FromTop);
        if (_result == null)
        {
            _result = CreateReferenceShape(shapes,
                slide.Master.Width, slide.Master.Height);
        }
        return _result;
    }

    [Obsolete($"现在已经无法创建参考图形，参考图形的机制已经极为过时了！", true)]
    static Shape CreateReferenceShape(Shapes shapes, float slideWidth, float slideHeight)
    {
        // The oval is 50 points across and offset by half that, so its center sits on the middle
        // of the master slide.
        float _radius = 50;
        float _cx = slideWidth / 2;
        float _cy = slideHeight / 2;
        var x = _cx - _radius / 2;
        var y = _cy - _radius / 2;
        var p = shapes.AddShape(Microsoft.Office.Core.MsoAutoShapeType.msoShapeOval, x, y, _radius, _radius);
        p.Fill.Solid();
        p.Fill.ForeColor.RGB = 255;
        p.Line.Weight = 5;
        p.Line.ForeColor.RGB = 155 + (100 << 8); // BGR
        p.Tags.Add(REF_SHAPE, "TRUE");
        // The current TempMargin is written as the oval's text.
        p.TextEffect.Text = TempMargin.ToString();
        return p;
    }

    /// <summary>
    /// 查找带有"参考线"标记的图形集合
    /// </summary>
    static IEnumerable<Shape> FindShapeWithTag(IEnumerable<Shape> shapes, string tag)
    {
        // The result is built eagerly into a list, so tags are read once at call time rather than
        // on each later enumeration.
        var _result = new List<Shape>();
        foreach (var shp in shapes)
        {
            var _flag = shp.Tags[tag];
            if (_flag is { Length: > 0 })
            {
                _result.Add(shp);
            }
        }
        return _result;
    }

    static IEnumerable<Shape> FindShapeByTag(IEnumerable<Shape> shapes, string tagName, string content)
    {
        var _result = new List<Shape>();
        foreach (var shp in shapes)
        {
            var _currentTag = shp.Tags[tagName];
            // Only shapes whose tag is non-empty are compared, and the comparison with content is
            // exact and case-sensitive.
            if (HasTagCore(shp, tagName))
            {
                if (_currentTag.Equals(content))
                    _result.Add(shp);
            }
        }
        return _result;
    }

    static bool HasTagCore(Shape shape, string tag)
    {
        // A tag counts as present only when its value is non-null and has at least one character.
        var _flag = shape.Tags[tag];
        return _flag is { Length: > 0 };
    }

    static bool HasTag(Shape shape, string tag, out string tagContent)
    {
        // The out value is set even when the method returns false, so callers can read it either
        // way.
        tagContent = shape.Tags[tag];
        return tagContent is { Length: > 0 };
    }

    /// <summary>
    /// 通过某种排序方式查找带有"参考线"标记的图形，我们规定，一个Shape只能带有0或1个参考线标签
    /// 如果没有找到则返回Null
    /// </summary>
    static Shape FindShapeByTag(IEnumerable<Shape> shapes, string tagName, FindShapeByTagOrderType orderType)
    {
        Shape _finalResult = null;

        IEnumerable<Shape> _map;
        // FromTop walks the sequence from its last element backwards and FromBottom from its
        // first; Reverse buffers the whole sequence before the scan starts.
        switch (orderType)
        {
            case FindShapeByTagOrderType.FromTop:
                _map = shapes.Reverse();
                break;
            case FindShapeByTagOrderType.FromBottom:
                _map = shapes;
                break;
            default:
                _map = shapes;
                break;
        }

        // The first shape with a non-empty tag wins, which relies on the rule that a shape carries
        // at most one reference-line tag; null is returned when none match.
        foreach (var shp in _map)
        {
            var _currentTag = shp.Tags[tagName];
            if (HasTagCore(shp, tagName))
            {
                _finalResult = shp;
                break;
            }
        }

        return _finalResult;
    }

    /// <summary>
    /// 获得所有不带有“参考线“的图形
    /// </summary>
    public static IEnumerable<Shape> GetShapesIngoreTag(IEnumerable<Shape> shapes, string tag)
    {
        // The filter is lazy, so tags are read only when the caller enumerates the result.
        return shapes.Where(shp => !HasTagCore(shp, tag));
    }

    public static IEnumerable<Shape> GetShapesIngoreCertainTags(IEnumerable<Shape> shapes, params string[] tags)
    {
        // Each tag wraps another Where filter, so a shape is kept only if it lacks every tag; with
        // no tags the input is returned unchanged.
        IEnumerable<Shape> _result = shapes;
        foreach (var tag in tags)
        {
            _result = GetShapesIngoreTag(_result, tag);
        }
        return _result;
    }

    /// <summary>
    /// 获得所有不带有参考代码的图形
    /// </summary>
    public static IEnumerable<Shape> GetShapesIngoreRefTags(IEnumerable<Shape> shapes)
    {
        // Excludes both the old reference oval and shape-based guide lines.
        return GetShapesIngoreCertainTags(shapes, REF_SHAPE, REF_LINE);
    }

    #region shape

    /// <summary>
    /// The numeric values equal the indexes GetRelativePos understands, so an anchor survives a
    /// round trip through an int stored in a tag.
    /// </summary>
    public enum AnchorType
    {
        Center = 8,
        LeftTop = 0,
        Top = 1,
        RightTop = 2,
        Right = 3,
        RightBottom = 4,
        Bottom = 5,
        LeftBottom = 6,
        Left = 7
    }

    /// <summary>
    /// 返回由"相对位置"确定的原点枚举类型
    /// </summary>
    public static AnchorType GetAnchorType(Shape shape)
    {
        const string ANCHORTYPE_TAG = "RECT_ANCHORTYPE";
        var _value = shape.Tags[ANCHORTYPE_TAG];
        // A missing or unparsable tag falls back to LeftTop; any parsed integer is cast as is, and
        // values outside 0 to 8 make GetRelativePos report (0, 0).
        if (int.TryParse(_value, out int _result))
            return ((AnchorType)_result);
        else
            return AnchorType.LeftTop;
    }

    /// <summary>
    /// 设置由"相对位置"确定的原点枚举类型
    /// </summary>
    public static void SetAnchorType(Shape shape, AnchorType value)
    {
        const string ANCHORTYPE_TAG = "RECT_ANCHORTYPE";
        var _value = (int)value;
        // The anchor is stored as its integer text, which is the form GetAnchorType parses back.
        shape.Tags.Add(ANCHORTYPE_TAG, _value.ToString());
    }

    /// <summary>
    /// 获得由参考线确定的图形的边距
    /// </summary>
    public static float GetMargin(Shape shape)
    {
        const string MARGIN_TAG = "RECT_MARGIN";
        var _value = shape.Tags[MARGIN_TAG];
        // A missing or unparsable tag yields a default margin of 5 points.
        if (float.TryParse(_value, out float _result))
            return _result;
        else
            return 5f;
    }

    /// <summary>
    /// 设置由参考线确定的图形的边距
    /// </summary>
    public static void SetMargin(Shape shape, float value)
    {
        const string MARGIN_TAG = "RECT_MARGIN";
        // The value is rounded to four decimals before it is stored, so 2.123456 is saved as
        // 2.1235.
        var _value = (float)Math.Round(value, 4);
        shape.Tags.Add(MARGIN_TAG, _value.ToString());
    }

    #endregion

    /// <summary>
    /// 生成参考线
    /// </summary>
    [Obsolete($"不允许使用图形创建参考线", true)]
    public static Shape CreateGuideLine(
        Shapes shapes,
        float position,
        float length,
        GuideLineOrientation orientation)
    {
        Shape _result = null;
        // A horizontal line runs from x 0 to length at y = position, and a vertical one from y 0
        // to length at x = position; any other orientation returns null.
        switch (orientation)
        {
            case GuideLineOrientation.Horizontal:
                _result = shapes.AddLine(0, position, length, position);
                _result.Tags.Add(REF_LINE, REF_LINE_HORI);
                break;
            case GuideLineOrientation.Vertical:
                _result = shapes.AddLine(position, 0, position, length);
                _result.Tags.Add(REF_LINE, REF_LINE_VERT);
                break;
        }
        return _result;
    }

    [Obsolete($"不允许使用图形创建参考线", true)]
    public static IEnumerable<Shape> CreateGuideLines(Shapes shapes,
        float centerX,
        float centerY,
        float width,
        float height)
    {
        var _result = new List<Shape>();
        // 对前端屏幕的潜在支持, 现在是垂直线和水平线同时创建的
        _result.Add(CreateGuideLine(shapes, centerX, height, GuideLineOrientation.Vertical));
        _result.Add(CreateGuideLine(shapes, centerY, width, GuideLineOrientation.Horizontal));
        return _result;
    }

    /// <summary>
    /// 获得参考线
    /// </summary>
    [Obsolete($"不允许使用图形创建参考线", true)]
    public static IEnumerable<Shape> GetGuideLines(IEnumerable<Shape> shapes, GuideLineOrientation orientation)
    {
        switch (orientation)
        {
            case GuideLineOrientation.Horizontal:
                // Matching lines are ordered by Top for horizontal and by Left for vertical,
                // giving top-to-bottom and left-to-right order; an unknown orientation returns
                // null.
                return shapes.Where(shp => ReferenceSystem.HasTag(shp, ReferenceSystem.REF_LINE, out var tagContent)
                    && tagContent.Equals(ReferenceSystem.REF_LINE_HORI)).OrderBy(GetTop);
            case GuideLineOrientation.Vertical:
                return shapes.Where(shp => ReferenceSystem.HasTag(shp, ReferenceSystem.REF_LINE, out var tagContent)
                    && tagContent.Equals(ReferenceSystem.REF_LINE_VERT)).OrderBy(GetLeft);
        }
        return null;
    }

    /// <summary>
    /// 获得系统参考线, 但是现在似乎没有什么用，我们直接使用网格矩阵即可
    /// </summary>
    public static IEnumerable<float> GetSystemGuideLines(IEnumerable<Guide> guides, GuideLineOrientation orientation)
    {
        switch (orientation)
        {
            case GuideLineOrientation.Horizontal:
                // Only the guide positions are returned, lazily and in the collection's own order,
                // without sorting.
                return guides.Where(gd =>
                        gd.Orientation == PpGuideOrientation.ppHorizontalGuide)
                    .Select(gd => gd.Position);
            case GuideLineOrientation.Vertical:
                return guides.Where(gd => gd.Orientation == PpGuideOrientation.ppVerticalGuide)
                    .Select(gd => gd.Position);
        }
        return null;
    }

    #region shape

    static float GetLeft(Shape c)
    {
        return c.Left;
    }

    static float GetTop(Shape c)
    {
        return c.Top;
    }

    #endregion

    /// <summary>
    /// 图层上已有的参考线与传入的值相互叠加为网格式系统
    /// 其中传入的长度与宽度都是Point
    /// 参考线创建是进行赋值
    /// </summary>
    public static void AddGuidelineLayout(Guides guides,
        IEnumerable<float> horiDefs, IEnumerable<float> vertDefs)
    {
        // 转换
        var _guides = new List<Guide>(IxtaVan.Desktop.Helper.PowerPointObjectConverter.GetItems(guides));
        // Guides are appended next to the existing ones, so calling this twice with the same
        // positions creates duplicate guides.
        foreach (var item in horiDefs)
        {
            guides.Add(PpGuideOrientation.ppHorizontalGuide, item);
        }
        foreach (var item in vertDefs)
        {
            guides.Add(PpGuideOrientation.ppVerticalGuide, item);
        }
    }

    /// <summary>
    /// 用注入的参考线覆盖已有的参考线
    /// </summary>
    public static void ApplyGuidelineLayout(Guides guides,
        IEnumerable<float> horiDefs, IEnumerable<float> vertDefs)
    {
        // 转换
        var _guides = new List<Guide>(IxtaVan.Desktop.Helper.PowerPointObjectConverter.GetItems(guides));
        // The guides are copied into a list first, so the delete loop does not iterate over the
        // live collection it is shrinking.
        foreach (var item in _guides) // 清楚现有参考线
        {
            item.Delete();
        }

        foreach (var item in horiDefs) // 创建新的参考线
        {
            guides.Add(PpGuideOrientation.ppHorizontalGuide, item);
        }
        foreach (var item in vertDefs)
        {
            guides.Add(PpGuideOrientation.ppVerticalGuide, item);
        }
    }

    /// <summary>
    /// 现在已经非常过时了，使用操作网格矩阵来代替
    /// </summary>
    public static void InGridMatrixOperate(Slide slide, IEnumerable<float> horiDefs, IEnumerable<float> vertDefs, System.Action<GridMatrix> action)
    {
        // The grid spans the master slide's width and height, and the action receives it
        // synchronously.
        var _gridMatrix = new GridMatrix(horiDefs, vertDefs, slide.Master.Width, slide.Master.Height);
        action.Invoke(_gridMatrix);
    }

    /// <summary>
    /// A value type: each assignment copies it, which AlignInGridMatrix relies on to change the
    /// margin per shape without touching the caller's copy.
    /// </summary>
    public struct AlignmentArguments
    {
        public AlignmentOrientation Orientation;
        public AlignmentType Type;
        public FillMode FillMode;
        public float Margin;
    }

    public enum AlignmentOrientation
    {
        Horizontal,
        Vertical,
        Both,
    }

    public enum AlignmentType
    {
        Start,
        End,
        Center
    }

    /// <inheritdoc cref="AlignEntry"/>
    public enum FillMode
    {
        /// <summary>
        /// 不执行大小缩放
        /// </summary>
        Nochange,
        Uniform,
        Stretch,
    }

    public enum GuideLineOrientation
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// 在左上角通过注入参考线对齐，注入两个集合横向和纵向的长度与大小
    /// </summary>
    /// <param name="orientation">横向或者纵向对齐</param>
    /// <param name="type">起始端点，居中，终止端点</param>
    /// <param name="fillMode">大小匹配模式</param>
    /// <param name="margin">边距、内边距， 默认为0</param>
    public static void AlignEntry(Slide slide,
        IEnumerable<float> horiDefs, IEnumerable<float> vertDefs,
        IEnumerable<Shape> targetShapes,
        AlignmentArguments alignArgs)
    {
        var _gridMatrix = new GridMatrix(horiDefs, vertDefs, slide.Master.Width, slide.Master.Height);
        // 已经适配了方向，不要因为问题就反复检查
        AlignInGridMatrix(_gridMatrix, targetShapes, alignArgs);
    }

    /// <summary>
    /// 对齐的核心方法
    /// </summary>
    static IxtaVan.Core.Model.RectInfo AlignCore(
        IxtaVan.Core.Model.RectInfo source,
        IxtaVan.Core.Model.RectInfo target,
        AlignmentArguments alignArgs)
    {
        // Margin is applied on every side of the target cell, and only Left and Top move during
        // alignment; the size changes only through the fill mode.
        float _margin = alignArgs.Margin;
        FillMode _fillMode = alignArgs.FillMode;
        AlignmentOrientation _orientation = alignArgs.Orientation;
        AlignmentType _alignType = alignArgs.Type;
        // 只有左侧和上侧的位置可以被修改
        var _x = source.Left;
        var _y = source.Top;
        var _width = source.Width;
        var _height = source.Height;

        // 这是创建的矩形
        var _sw = target.Width - 2 * _margin;
        // The usable box is the target shrunk by the margin on each side: a 120 by 120 cell with
        // margin 10 gives a 100 by 100 box.
        var _sh = target.Height - 2 * _margin;

        // 首先考虑处理横向或者纵向，或者不处理
        // 等比缩放
        switch (_fillMode)
        {
            case FillMode.Nochange:
                break;
            case FillMode.Uniform:
                var xRatio = _width / _sw;
                var yRatio = _height / _sh;
                // Dividing by the larger of the two ratios fits the shape inside the box while
                // keeping its aspect: 200 by 100 into 100 by 100 gives ratios 2 and 1, so the
                // result is 100 by 50; a smaller shape is scaled up the same way.
                var ratio = Math.Max(xRatio, yRatio);
                _width /= ratio;
                _height /= ratio;
                break;
            case FillMode.Stretch:
                // Stretch fills the margin box exactly and ignores the source aspect.
                _width = _sw;
                _height = _sh;
                break;
        }

        switch (_orientation)
        {
            // Horizontal sets only x and keeps the source Top; Vertical further down sets only y
            // and keeps the source Left.
            case AlignmentOrientation.Horizontal:
                switch (_alignType)
                {
                    case AlignmentType.Start:
                        _x = target.Left + _margin;
                        break;
                    case AlignmentType.End:
                        _x = target.Right - _margin - _width;
                        break;
                    // Center alignment places the shape's middle on the target's middle, so the
                    // margin only affects it through the fill-mode size.
                    case AlignmentType.Center:
                        _x = target.CenterX - _width / 2;
                        break;
                }
                break;
            case AlignmentOrientation.Vertical:
                switch (_alignType)
                {
                    case AlignmentType.Start: // 上
                        _y = target.Top + _margin;
                        break;
                    case AlignmentType.End: // 下
                        _y = target.Bottom - _height - _margin;
                        break;
                    case AlignmentType.Center:
                        _y = target.CenterY - _height / 2;
                        break;
                }
                break;
            case AlignmentOrientation.Both:
                // Both applies the same start, end or center rule to x and y together.
                switch (_alignType)
                {
                    case AlignmentType.Start:
                        _x = target.Left + _margin;
                        _y = target.Top + _margin;
                        break;
                    case AlignmentType.End:
                        _x = target.Right - _margin - _width;
                        _y = target.Bottom - _height - _margin;
                        break;
                    case AlignmentType.Center:
                        _x = target.CenterX - _width / 2;
                        _y = target.CenterY - _height / 2;
                        break;
                }
                break;
        }
        // Rotation is carried over from the source, so a rotated shape keeps its angle after
        // alignment.
        var _result = new IxtaVan.Core.Model.RectInfo()
        {
            Left = _x,
            Top = _y,
            Height = _height,
            Width = _width,
            Rotation = source.Rotation,
        };
        return _result;
    }

    /// <summary>
    /// 获得目标图形同参考矩阵的位置关系
    /// </summary>
    public static GridMatrix.GridRange GetShapePosition(GridMatrix gridMatrix, Shape shape)
    {
        // The shape's own unrotated rectangle is hit-tested, not its rotated bounds.
        var _sourceRect = new IxtaVan.Core.Model.RectInfo(shape);
        return gridMatrix.HitTest(_sourceRect);
    }

    /// <summary>
    /// 将当前图形调整至指定位置，GridMatrix是基于参考线生成的网格矩阵
    /// </summary>
    /// <param name="rowId">左上角的行</param>
    /// <param name="colunmId">左上角的列</param>
    /// <param name="rowSpan">跨度为1 to Row - colunmId</param>
    /// <param name="colnumSpan">跨度为1 to Column - rowId</param>
    /// <param name="alignArgs">对齐时针对图形内容的方法</param>
    public static void SetShapePosition(GridMatrix gridMatrix, Shape shape,
        int rowId, int colunmId,
        int rowSpan, int colnumSpan,
        AlignmentArguments alignArgs)
    {
        // The node supplies the top-left corner of the starting cell; spans are inclusive counts,
        // so column 2 with a span of 3 measures columns 2 through 4.
        var _node = gridMatrix.GetNode(rowId, colunmId);
        var _width = gridMatrix.GetWidth(colunmId, colunmId + colnumSpan - 1);
        var _height = gridMatrix.GetHeight(rowId, rowId + rowSpan - 1);
        var _sourcePos = new IxtaVan.Core.Model.RectInfo(shape);
        var _targetPos = new IxtaVan.Core.Model.RectInfo()
        {
            Left = _node.Left,
            Width = _width,
            Top = _node.Top,
            Height = _height,
        };
        var _newPos = AlignCore(_sourcePos, _targetPos, alignArgs);
        // Position is written last, so the computed Left and Top are the values left on the shape
        // even if a size change moved it.
        shape.Width = _newPos.Width;
        shape.Height = _newPos.Height;
        shape.Left = _newPos.Left;
        shape.Top = _newPos.Top;
    }

    static void AlignInGridMatrix(GridMatrix gridMatrix,
        IEnumerable<Shape> shapes, AlignmentArguments alignArgs)
    {
        foreach (var shp in shapes)
        {
            // Each shape's own stored margin (default 5) replaces the passed Margin, and because
            // the struct is copied the next shape starts from the caller's values again.
            var _originArgs = alignArgs;
            _originArgs.Margin = GetMargin(shp);
            AlignShape(gridMatrix, shp, _originArgs);
        }
    }

    /// <summary>
    /// 将图形对齐到网格表中的位置，当前的图形的外边缘会被当作参考
    /// </summary>
    static void AlignShape(GridMatrix gridMatrix,
        Shape shape, AlignmentArguments alignArgs)
    {
        // Uniform mode works on the rectangle returned by GetBounds, so a rotated shape is fitted
        // by its outer box rather than its unrotated size.
        if (alignArgs.FillMode == FillMode.Uniform)
        {
            var _sourceRect = new IxtaVan.Core.Model.RectInfo(shape);
            var _enclosingRect = _sourceRect.GetBounds();
            var _gridRange = gridMatrix.HitTest(_enclosingRect);
            // The target rectangle is built straight from the GridRange start and end values
            // returned by HitTest.
            var _targetRange = new IxtaVan.Core.Model.RectInfo()
            {
                Left = _gridRange.ColumnStart,
                Width = _gridRange.ColumnEnd - _gridRange.ColumnStart,
                Top = _gridRange.RowStart,
                Height = _gridRange.RowEnd - _gridRange.RowStart
            };

            var _alignResult = AlignCore(_enclosingRect, _targetRange, alignArgs);

            // Only the center of the aligned bounds is kept; the final size comes from scaling the
            // unrotated rectangle below.
            var _centerX = _alignResult.CenterX; 
            var _centerY = _alignResult.CenterY;

            // 做等比缩放
            var _widthRatio = _alignResult.Width / _enclosingRect.Width;
            var _heightRatio = _alignResult.Height / _enclosingRect.Height;

            // 考虑等比
            var _ratio = Math.Min(_widthRatio, _heightRatio);

            var _rectWidth = _sourceRect.Width * _ratio;
            var _rectHeight = _sourceRect.Height * _ratio;

            var _x = _centerX - (_rectWidth / 2);
            var _y = _centerY - (_rectHeight / 2);

            shape.Width = _rectWidth;
            shape.Height = _rectHeight;
            shape.Left = _x;
            shape.Top = _y;
        }
        else
        {
            // Other fill modes align the unrotated rectangle directly and write the AlignCore
            // result back unchanged.
            var _sourceRect = new IxtaVan.Core.Model.RectInfo(shape);
            var _gridRange = gridMatrix.HitTest(_sourceRect);
            var _targetRange = new IxtaVan.Core.Model.RectInfo()
            {
                Left = _gridRange.ColumnStart,
                Width = _gridRange.ColumnEnd - _gridRange.ColumnStart,
                Top = _gridRange.RowStart,
                Height = _gridRange.RowEnd - _gridRange.RowStart
            };

            var _alignResult = AlignCore(_sourceRect, _targetRange, alignArgs);

            shape.Width = _alignResult.Width;
            shape.Height = _alignResult.Height;
            shape.Left = _alignResult.Left;
            shape.Top = _alignResult.Top;
        }

        // Stretch clears the rotation after sizing, so the shape ends up axis-aligned and filling
        // its cell.
        if (alignArgs.FillMode == FillMode.Stretch)
        {
            shape.Rotation = 0;
        }
    }

    /// <summary>
    /// point为图形边的中点或四个角, shape的源点(501, 501), 目标点(0, 0),
    /// 规定PowerPoint累的转换行为为中心点的转换
    /// </summary>
    public static System.Windows.Vector GetClosestDistance(
        IEnumerable<System.Windows.Vector> points,
        System.Windows.Vector source)
    {
        // Starts from the largest double, so the first point always wins the first comparison.
        double _distance = double.MaxValue;
        System.Windows.Vector _result = source;
        foreach (System.Windows.Vector point in points)
        {
            var _temp = (point - source).Length;
            // The strict comparison keeps the earliest of equally near points; an empty sequence
            // returns source itself.
            if (_temp < _distance)
            {
                _distance = _temp;
                _result = point;
            }
        }
        return _result;
    }

    #region 旋转跟随磁吸

    /// <summary>
    /// 规定PowerPoint中图形的旋转会经过中心点 (跟随磁吸)
    /// </summary>
    /// <param name="px">需要被吸附的图形的点的x位置</param>
    /// <param name="py">需要被吸附的图形的点的y位置</param>
    /// <param name="rx">吸附目标的x位置</param>
    /// <param name="ry">吸附目标的y位置</param>
    public static void GetTransfromReverse(IxtaVan.Core.Model.RectInfo rect, float px, float py,
        out float rx,
        out float ry)
    {
        rx = 0;
        ry = 0;
        var _centerX = rect.CenterX; var _centerY = rect.CenterY;
        // The offset is taken from the rectangle's center, because PowerPoint rotates a shape
        // about its center.
        var _nx = px - _centerX; var _ny = py - _centerY;
        // 计算模长 以判定是否距离过近
        var _len = (float)Math.Sqrt(_nx * _nx + _ny * _ny);
        // 半径为0，不存在向量，无法通过磁吸计算新坐标
        if (_len <= 0)
        {
            rx = _centerX;
            ry = _centerY;
        }
        else
        {
            // 求出方向向量
            var _unitX = _nx / _len; var _unitY = _ny / _len;
            var cosA = (float)Math.Cos(rect.Rotation * Math.PI / 180);
            var sinA = (float)Math.Sin(rect.Rotation * Math.PI / 180);
            // This rotates the offset by the negative of rect.Rotation, the inverse of the
            // rotation used in GetTransfrom, giving the point as it would lie on the unrotated
            // shape.
            var _ux = _unitX * cosA + _unitY * sinA; var _uy = -_unitX * sinA + _unitY * cosA;
            var _rlen = _len * _ux; var _dlen = _len * _uy;
            // The unrotated point is expressed as fractions of the rectangle, so the right-middle
            // point of an unrotated shape returns (1, 0.5).
            rx = (_centerX + _rlen - rect.Left) / rect.Width;
            ry = (_centerY + _dlen - rect.Top) / rect.Height;
        }
    }

    /// <summary>
    /// 参考线调整是自反的，这意味着调整了参考线之后需要相交的图形也会被传递更改
    /// </summary>
    public static void GetTransfrom(Shape shape, float px, float py,
        out float rx,
        out float ry)
    {
        // Wraps the shape in a RectInfo so every overload shares one calculation.
        GetTransfrom(new IxtaVan.Core.Model.RectInfo(shape), px, py, out rx, out ry);
    }

    public static void GetTransfrom(Shape shape, AnchorType anchorType, out System.Windows.Point point)
    {
        // The anchor is first turned into fractions of width and height, then rotated into slide
        // coordinates.
        GetRelativePos(anchorType, out var _px, out var _py);
        GetTransfrom(shape, _px, _py, out var _x, out var _y);
        point = new System.Windows.Point(_x, _y);
    }

    public static void GetTransfrom(IxtaVan.Core.Model.RectInfo rect, AnchorType anchorType, out System.Windows.Point point)
    {
        GetRelativePos(anchorType, out var _px, out var _py);
        GetTransfrom(rect, _px, _py, out var _x, out var _y);
        point = new System.Windows.Point(_x, _y);
    }

    public static void GetTransfrom(IxtaVan.Core.Model.RectInfo rect, AnchorType anchorType, out float rx, out float ry)
    {
        GetRelativePos(anchorType, out var _px, out var _py);
        GetTransfrom(rect, _px, _py, out rx, out ry);
    }

    /// <inheritdoc cref="GetTransfrom(Shape, float, float, out float, out float)"/>
    /// <param name="px">约束点的x参考值 [0, 1.0f]</param>
    /// <param name="py">约束点的y参考值 [0, 1.0f]</param>
    public static void GetTransfrom(IxtaVan.Core.Model.RectInfo rect, float px, float py,
        out float rx,
        out float ry)
    {
        rx = 0;
        ry = 0;
        var _centerX = rect.CenterX; var _centerY = rect.CenterY;
        // px and py are fractions of the unrotated rectangle, and the point is measured from the
        // center because rotation happens about it.
        var _nx = rect.Left + rect.Width * px - _centerX; var _ny = rect.Top + rect.Height * py - _centerY;
        // 计算模长 以判定是否距离过近
        var _len = Math.Sqrt(_nx * _nx + _ny * _ny);
        // 半径为0，不存在向量，无法通过磁吸计算新坐标
        if (_len <= 0)
        {
            rx = _centerX;
            ry = _centerY;
        }
        else
        {
            // 求出方向向量
            var _unitX = _nx / _len; var _unitY = _ny / _len;
            var cosA = Math.Cos(rect.Rotation * System.Math.PI / 180);
            var sinA = Math.Sin(rect.Rotation * System.Math.PI / 180);
            // A standard rotation by rect.Rotation degrees; with the y axis pointing down,
            // positive angles turn clockwise on screen.
            var _ux = _unitX * cosA - _unitY * sinA; var _uy = _unitX * sinA + _unitY * cosA;
            var _rlen = _len * _ux; var _dlen = _len * _uy;
            // Example: a 100 by 50 rectangle at left 0, top 0, center (50, 25), rotated 90 degrees
            // with px 1, py 0.5 has offset (50, 0), which becomes (0, 50), so the result is (50,
            // 75).
            rx = (float)(_centerX + _rlen);
            ry = (float)(_centerY + _dlen);
        }
    }

    /// <summary>
    /// 图形的拉伸也是通过图形的中心位置进行的，计算距离
    /// </summary>
    public static System.Windows.Vector GetTransfrom(IxtaVan.Core.Model.RectInfo rect, AnchorType anchorType)
    {
        // The same point as an out parameter, returned as a Vector so it can be subtracted from
        // other points.
        GetTransfrom(rect, anchorType, out System.Windows.Point _result);
        return new System.Windows.Vector(_result.X, _result.Y);
    }

    /// <inheritdoc cref="GetTransfrom(IxtaVan.Core.Model.RectInfo, float, float, out float, out float)"/>
    public static System.Windows.Vector GetTransfrom(IxtaVan.Core.Model.RectInfo rect, float px, float py)
    {
        GetTransfrom(rect, px, py, out var _rx, out var _ry);
        return new System.Windows.Vector(_rx, _ry);
    }

    #endregion

    /// <summary>
    /// 左上0, 上1, 右上2, 右3, 右下4, 下5, 左下6, 左7, 中心8
    /// </summary>
    public static void GetRelativePos(int index, out float px, out float py)
    {
        // Both outputs start at 0, so an index outside 0 to 8 gives the same (0, 0) as the
        // left-top corner.
        px = 0; py = 0;
        if (index == 0)
        {
            px = 0.0f; py = 0.0f;
        }
        else if (index == 1)
        {
            px = 0.5f; py = 0f;
        }
        else if (index == 2)
        {
            px = 1.0f; py = 0.0f;
        }
        else if (index == 3)
        {
            px = 1.0f; py = 0.5f;
        }
        else if (index == 4)
        {
            px = 1; py = 1;
        }
        else if (index == 5)
        {
            px = 0.5f; py = 1.0f;
        }
        else if (index == 6)
        {
            px = 0; py = 1;
        }
        else if (index == 7)
        {
            px = 0; py = 0.5f;
        }
        else if (index == 8)
        {
            px = 0.5f; py = 0.5f;
        }
    }

    public static void GetRelativePos(AnchorType anchorType, out float px, out float py)
    {
        // Relies on the AnchorType values matching the index table above.
        var _index = (int)anchorType;
        GetRelativePos(_index, out px, out py);
    }

    /// <summary>
    /// 对齐动画效果，对齐时不对内容进行调整
    /// 方向，速度，类型
    /// 被对齐的图形, 对齐的目标
    /// 对齐的动画集合，单一Shape可以有多个动画
    /// </summary>
    public static void AlignEffectsCore(List<Microsoft.Office.Interop.PowerPoint.Effect> refEffectList, IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> targetEffects)
    {
        var _index = 0;
        // refEffectList must not be empty when targets exist, because the modulo by zero throws
        // DivideByZeroException.
        var _len = refEffectList.Count;
        foreach (var effect in targetEffects)
        {
            // References are reused in a cycle: with 2 references and 3 targets, the targets take
            // references 0, 1 and then 0 again; only Accelerate, Decelerate and BounceEndIntensity
            // are copied.
            effect.Timing.Accelerate = refEffectList[_index % _len].Timing.Accelerate;
            effect.Timing.Decelerate = refEffectList[_index % _len].Timing.Decelerate;
            effect.Timing.BounceEndIntensity = refEffectList[_index % _len].Timing.BounceEndIntensity;
            _index++;
        }
    }

    /// <summary>
    /// 对齐时也会处理动画的缓动关系
    /// </summary>
    public static void AlignEffect(IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> refEffects, IEnumerable<IxtaVan.Core.Model.ShapeEffectsPair> effects)
    {
        // The references are collected into a list once, so they can be indexed and are not
        // re-enumerated for every pair.
        var _refEffectList = new List<Microsoft.Office.Interop.PowerPoint.Effect>(refEffects);
        foreach (var item in effects)
        {
            // Each pair restarts the cycle at the first reference, so every shape's first effect
            // copies the first reference effect.
            AlignEffectsCore(_refEffectList, item.Effects);
        }
    }

}
