/*
 * How EasingFunction applies a curve: as it is (In), mirrored (Out), or In for the first half and
 * Out for the second (InOut).
 */
namespace App.Animation {
    internal static partial class ShapeAnimator {
        public enum EasingMode2 {
            In,
            Out,
            InOut,
        }
    }
}
