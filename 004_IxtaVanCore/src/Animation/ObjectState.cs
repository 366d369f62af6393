/*
 * Holds a shape's current position, size, rotation, scale, visibility and opacity as public
 * fields, alongside its starting bounds and the slide canvas size. The full constructor sets the
 * origin values and starts the current ones equal to them.
 */
namespace IxtaVan.Core.Animation
{
    public class ObjectState
    {
        public double X;
        public double Y;
        public double Rotation;
        public double ScaleX;
        public double ScaleY;
        public double Width;
        public double Height;
        public bool Visibility;
        public double Opacity; //0 到 1

        public double OriginWidth;
        public double OriginHeight;
        public double OriginLeft;
        public double OriginTop;
        public double CanvasWidth;
        public double CanvasHeight;

        public ObjectState() { }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="width">初始的宽度</param>
        /// <param name="height">初始的高度</param>
        /// <param name="left">初始的左偏移</param>
        /// <param name="top">初始的上边偏移</param>
        /// <param name="canvasWidth">幻灯片画布的宽度</param>
        /// <param name="canvasHeight">幻灯片画布的高度</param>
        public ObjectState(
            double width,
            double height,
            double left,
            double top,
            double canvasWidth,
            double canvasHeight
        )
        {
            OriginWidth = width;
            OriginHeight = height;
            OriginLeft = left;
            OriginTop = top;
            CanvasWidth = canvasWidth;
            CanvasHeight = canvasHeight;

            // Only size and position are seeded here; Rotation, ScaleX, ScaleY and Opacity stay 0
            // and Visibility stays false until they are set.
            Width = width;
            Height = height;
            X = left;
            Y = top;
        }
    }
}
