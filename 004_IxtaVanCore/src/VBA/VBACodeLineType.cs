/*
 * Classifies a VBA code line as a kind of sub declaration, a comment, or other.
 */
namespace IxtaVan.Core.VBA;

public enum VBACodeLineType
{
    PrivateSub,
    PublicSub,
    PublicSubWithZeroPara,
    PublicSubWithOnePara,
    Other,
    Comment,
}
