/*
 * Tells a drag from a click by recording the press point in Begin and then checking, on each Move,
 * whether the pointer has strayed farther than Threshold from that point.
 */
using System.Linq;
using System.Windows;

namespace Gestures.Drag
{
    /// <summary>
    /// Tracks whether the pointer has moved farther than a threshold since a press began.
    /// </summary>
    class DragDetector
    {
        #region ATTR.

        private Point startPoint;

        private bool hasMoved;

        /// <summary>
        /// Whether the pointer has moved beyond the threshold.
        /// </summary>
        public bool HasMoved => hasMoved;

        /// <summary>
        /// True while the left button is held and the pointer has moved past the threshold (a drag).
        /// </summary>
        public bool IsMousePressed() => hasMoved && System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed;

        /// <summary>
        /// Minimum distance to move.
        /// </summary>
        public double Threshold = 2;
        #endregion

        #region CONSTRUCTORS.

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DragDetector()
        {
        }

        /// <summary>
        /// Constructor that sets the movement threshold.
        /// </summary>
        public DragDetector(double threshold)
        {
            Threshold = threshold;
        }
        #endregion

        #region METHODS.

        /// <summary>
        /// Starts tracking from the given point.
        /// </summary>
        public void Begin(Point point)
        {
            #region METHODS.

            startPoint = point;
            // Clears the flag for each new press, so one drag does not carry over to the next.
            hasMoved = false;

            #endregion
        }

        /// <summary>
        /// Records a pointer position and marks the movement once the threshold is exceeded.
        /// </summary>
        public void Move(Point point)
        {
            #region METHODS.

            // Once set, the flag stays true until the next Begin, even if the pointer returns to
            // the start.
            if (hasMoved) { return; }
            // Uses straight-line distance. From (0,0) to (1,2) the length is about 2.24, which
            // exceeds the default 2 and counts as moved.
            hasMoved = (startPoint - point).Length > Threshold;

            #endregion
        }
        #endregion
    }
}
