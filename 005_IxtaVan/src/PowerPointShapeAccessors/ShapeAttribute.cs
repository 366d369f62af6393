/*
 * The shape attributes an accessor can read or write; each ShapeAccessor subclass names its own
 * through its Type tag, and ShapePropertyRegistry keys its handler tables by them.
 */
namespace ShapeProperties {
    internal enum ShapeAttribute {
        Width,
        Height,
        Left,
        Top,
        CenterX,
        CenterY,
        Rotation,
        Text,
        Adjustment1,
        Adjustment2,
        Adjustment3,
        Adjustment4,
        PictureOffsetX,
        PictureOffsetY,
    }
}
