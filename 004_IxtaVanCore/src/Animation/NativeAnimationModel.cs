/*
 * Enumerations that classify animations as custom or native, and native animations by abstract
 * type.
 */
namespace IxtaVan.Core.Animation;

public enum CustomAnimationType
{
    Custom,
    Native,
}

public enum NativeAnimAbstractType
{
    Enter,
    Exit,
    Emphass,
    Path,
    Emphasis = Emphass,
    Entrance = Enter,
}
