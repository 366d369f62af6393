/*
 * Declares local COM definitions for the Office ribbon. They cover reading a clicked control's
 * Tag, supplying ribbon XML through GetCustomUI, redrawing the whole ribbon or a single control,
 * and the regular and large control sizes.
 */
namespace Microsoft.Office.Core
{
    using System.Runtime.InteropServices;
    using VariantType = System.Runtime.InteropServices.VarEnum;

    /// <summary>
    /// ComImport with a fixed Guid and TypeIdentifier makes this interface type-equivalent to the
    /// Office definition, so the Guid and DispIds must not change.
    /// </summary>
    [ComImport()]
    [Guid("000C0395-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface IRibbonControl
    {

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Tag { get; }
    }

    [ComImport()]
    [Guid("000C0396-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface IRibbonExtensibility
    {

        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCustomUI([In(), MarshalAs(UnmanagedType.BStr)] string RibbonID);
    }

    [ComImport()]
    [Guid("000C03A7-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface IRibbonUI
    {

        [DispId(1)]
        void Invalidate();

        [DispId(2)]
        void InvalidateControl([In(), MarshalAs(UnmanagedType.BStr)] string ControlID);
    }

    /// <summary>
    /// The numeric values must match the Office type library, because COM passes the enum as a
    /// number.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.RibbonControlSize")]
    public enum RibbonControlSize
    {

        RibbonControlSizeRegular = 0,

        RibbonControlSizeLarge = 1,
    }
}
