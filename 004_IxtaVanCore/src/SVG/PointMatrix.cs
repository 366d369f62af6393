/*
 * Holds a set of 2D points and maps each one into a frame centred on their bounding box and
 * rotated by Angle. SetPoints must run before any point is read, because it stores the array,
 * works out the centre and rebuilds the rotation matrix. Setting Angle rebuilds the matrix, and
 * GetTranslatePoint moves a point so the centre is the origin and then rotates it.
 */
using System.Linq;
using System.Numerics;
using System.Windows.Media;


namespace IxtaVan.Core.SVG
{
    public class PointMatrix
    {
        private double _angle;
        /// <summary>
        /// Identity matrix rotated by Angle degrees.
        /// </summary>
        private Matrix _martix;



        public Vector2[] Points { get; private set; }

        public Vector2 Center { get; private set; }

        public double Angle
        {
            get => _angle;
            set
            {
                _angle = value;
                UpdateMatrix();
            }
        }

        public int Count => Points.Length;

        public PointMatrix()
        {
        }

        public void SetPoints(Vector2[] points)
        {
            Points = points;
            var left = points.Min(p => p.X);
            var right = points.Max(p => p.X);
            var top = points.Min(p => p.Y);
            var bottom = points.Max(p => p.Y);
            // This is the centre of the axis-aligned bounding box, not the mean of the points:
            // (0,0), (4,0) and (0,2) give (2,1). An empty array makes Min throw.
            Center = new Vector2((left + right) / 2f, (top + bottom) / 2f);
            UpdateMatrix();
        }

        private void UpdateMatrix()
        {
            // The matrix starts from identity each time, so setting Angle twice does not add the
            // two rotations together.
            _martix = new Matrix(1, 0, 0, 1, 0, 0);
            _martix.Rotate(Angle);
        }


        public Vector2 GetTranslatePoint(int index)
        {
            Vector2 point = Points[index] - Center;
            System.Windows.Point result = _martix.Transform(new System.Windows.Point() { X = point.X, Y = point.Y });
            return new Vector2((float)result.X, (float)result.Y);
        }
    }
}
