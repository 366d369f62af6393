/*
 * Wraps each animatable shape attribute in its own accessor subclass, so a caller can read or
 * write any attribute through the same GetValue/SetValue pair and tell the accessors apart by
 * their Type tag. Plain accessors map straight onto one Shape property. The centre accessors
 * derive a midpoint from position and size, and when set they move only Left or Top. The
 * adjustment accessors share index checks in an abstract base, and the picture offset accessors
 * first test whether the shape holds a picture. Values travel as object and are converted on write
 * by the C# dynamic binder, so a value with no implicit conversion to the target property's type
 * throws at the assignment.
 */
#pragma warning disable
namespace PowerPointShapeAccessors {
    internal abstract class ShapeAccessor {
        /// <summary>
        /// Counts a shape as a picture if it is a linked or embedded picture, or if its fill is a
        /// picture, such as a rectangle filled with an image. Fill is read only after both type
        /// checks fail.
        /// </summary>
        private static bool IsPicture(Microsoft.Office.Interop.PowerPoint.Shape c) {
            if (c.Type == Microsoft.Office.Core.MsoShapeType.msoLinkedPicture) return true;
            else if (c.Type == Microsoft.Office.Core.MsoShapeType.msoPicture) return true;
            else if (c.Fill.Type == Microsoft.Office.Core.MsoFillType.msoFillPicture) return true;
            else return false;
        }
        /// <summary>
        /// Tag naming which shape attribute this accessor handles, so a caller holding several
        /// accessors can pick the right one.
        /// </summary>
        public abstract ShapeProperties.ShapeAttribute Type {
            get;
        }
        /// <summary>
        /// Returns the attribute's current value boxed as object. SetValue takes the same kind of
        /// value back and writes it to the shape.
        /// </summary>
        public abstract object GetValue(Microsoft.Office.Interop.PowerPoint.Shape p0);
        public abstract void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value);
        public class WidthAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Width;
                }
            }
            /// <summary>
            /// Returns the shape's Width boxed. The setter below converts the incoming object
            /// through dynamic binding before assigning it.
            /// </summary>
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                return c.Width;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.Shape c = shape;
                c.Width = (dynamic)value;
            }
        }
        public class HeightAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Height;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                return c.Height;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.Shape c = shape;
                c.Height = (dynamic)value;
            }
        }
        public class LeftAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Left;
                }
            }
            /// <summary>
            /// Left is the horizontal position of the shape's bounding box. CenterXAccessor builds
            /// on it.
            /// </summary>
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                return c.Left;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.Shape c = shape;
                c.Left = (dynamic)value;
            }
        }
        public class TopAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Top;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                return c.Top;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.Shape c = shape;
                c.Top = (dynamic)value;
            }
        }
        public class CenterXAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.CenterX;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                // Midpoint of the bounding box: Left 100 and Width 50 give 125.
                return (c.Left + (c.Width / 2));
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.Shape c = shape;
                // Moves the shape without resizing it: setting 125 on a shape 50 wide puts Left at
                // 100. The width is read at the moment of the call, so setting the centre after a
                // resize uses the new width.
                c.Left = ((dynamic)value - (shape.Width / 2));
            }
        }
        public class CenterYAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.CenterY;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                // Vertical midpoint: Top 40 and Height 20 give 50.
                return (c.Top + (c.Height / 2));
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.Shape c = shape;
                // Shifts Top so that the current height is centred on the value: 50 with Height 20
                // sets Top to 40.
                c.Top = ((dynamic)value - (shape.Height / 2));
            }
        }
        public class RotationAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Rotation;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                // Rotation is read and written as is, with no normalisation of the angle.
                return c.Rotation;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.Shape c = shape;
                c.Rotation = (dynamic)value;
            }
        }
        public class TextAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Text;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                // Reads the text through TextEffect rather than a text frame. The setter writes to
                // the same TextEffect object.
                return c.TextEffect.Text;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                Microsoft.Office.Interop.PowerPoint.TextEffectFormat c = shape.TextEffect;
                c.Text = (dynamic)value;
            }
        }
        /// <summary>
        /// Shared logic for adjustment handles. Each subclass supplies only the handle index, which
        /// is 1-based to match the Office Adjustments collection.
        /// </summary>
        public abstract class AdjustmentAccessor : ShapeAccessor {
            [System.Runtime.CompilerServices.SpecialName()]
            protected abstract int AdjustmentIndex();
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                // Missing handles read as zero. A shape with 2 adjustments asked for index 3
                // returns 0 as a boxed int, whereas an existing handle returns the collection's
                // own value.
                if ((c.Adjustments.Count < AdjustmentIndex())) return 0;
                return c.Adjustments[AdjustmentIndex()];
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                // A write to a handle the shape lacks is dropped without error, which matches the
                // zero-on-read rule above.
                if ((shape.Adjustments.Count >= AdjustmentIndex())) {
                    Microsoft.Office.Interop.PowerPoint.Adjustments d = shape.Adjustments;
                    // The index is fetched again here, after the Count check, and then used to
                    // assign the converted value.
                    int e = AdjustmentIndex();
                    d[e] = (dynamic)value;
                }
            }
        }
        /// <summary>
        /// Binds the Adjustment1 tag to handle index 1. The Second, Third and Fourth accessors
        /// follow the same pattern with indexes 2 to 4.
        /// </summary>
        public class FirstAdjustmentAccessor : ShapeAccessor.AdjustmentAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Adjustment1;
                }
            }
            [System.Runtime.CompilerServices.SpecialName()]
            protected override int AdjustmentIndex() {
                return 1;
            }
        }
        /// <summary>
        /// Adjustment2 maps to handle 2 and reads as zero on shapes with fewer than two handles.
        /// </summary>
        public class SecondAdjustmentAccessor : ShapeAccessor.AdjustmentAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Adjustment2;
                }
            }
            [System.Runtime.CompilerServices.SpecialName()]
            protected override int AdjustmentIndex() {
                return 2;
            }
        }
        /// <summary>
        /// Adjustment3 maps to handle 3.
        /// </summary>
        public class ThirdAdjustmentAccessor : ShapeAccessor.AdjustmentAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Adjustment3;
                }
            }
            [System.Runtime.CompilerServices.SpecialName()]
            protected override int AdjustmentIndex() {
                return 3;
            }
        }
        /// <summary>
        /// Adjustment4 maps to handle 4, the highest handle this file exposes.
        /// </summary>
        public class FourthAdjustmentAccessor : ShapeAccessor.AdjustmentAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.Adjustment4;
                }
            }
            [System.Runtime.CompilerServices.SpecialName()]
            protected override int AdjustmentIndex() {
                return 4;
            }
        }
        public class PictureOffsetXAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.PictureOffsetX;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                // Non-picture shapes read as a boxed int 0, so PictureFormat is never touched on
                // them.
                if ((ShapeAccessor.IsPicture(c) == false)) return 0;
                // Horizontal offset of the picture inside its crop frame, read from the Crop
                // object.
                return c.PictureFormat.Crop.PictureOffsetX;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                // Writes to non-picture shapes are ignored, so the same accessor can be applied
                // across mixed shapes.
                if ((ShapeAccessor.IsPicture(shape) == false)) return;
                // Takes the Crop object from PictureFormat and sets the offset on it.
                Microsoft.Office.Core.Crop d = shape.PictureFormat.Crop;
                d.PictureOffsetX = (dynamic)value;
            }
        }
        public class PictureOffsetYAccessor : ShapeAccessor {
            public override ShapeProperties.ShapeAttribute Type {
                get {
                    return ShapeProperties.ShapeAttribute.PictureOffsetY;
                }
            }
            public override object GetValue(Microsoft.Office.Interop.PowerPoint.Shape c) {
                // Same picture guard as the X accessor: any non-picture shape yields a boxed int
                // 0.
                if ((ShapeAccessor.IsPicture(c) == false)) return 0;
                return c.PictureFormat.Crop.PictureOffsetY;
            }
            public override void SetValue(Microsoft.Office.Interop.PowerPoint.Shape shape, object value) {
                // The setter returns early for non-pictures before it reaches PictureFormat.
                if ((ShapeAccessor.IsPicture(shape) == false)) return;
                Microsoft.Office.Core.Crop d = shape.PictureFormat.Crop;
                // Vertical counterpart of PictureOffsetX, converted through dynamic binding like
                // every other setter.
                d.PictureOffsetY = (dynamic)value;
            }
        }
    }
}
