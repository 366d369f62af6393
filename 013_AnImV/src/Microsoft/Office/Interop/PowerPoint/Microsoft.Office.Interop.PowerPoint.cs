/*
 * Declares a minimal type-equivalent view of a PowerPoint document window that exposes only its
 * read-only Caption, which is also its default member.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;
    using Office;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using VariantType = System.Runtime.InteropServices.VarEnum;
    /// <summary>

    /// The interface DocumentWindow.

    /// </summary>

    [ComImport()]

    [Guid("91493457-5A91-11CF-8700-00AA0060263B")]

    [DefaultMember("Caption")]

    [TypeIdentifier()]
    public interface DocumentWindow
    {
        /// <returns>Returns System.String</returns>

        [DispId(0)]
        string Caption
        {
            // The caption comes back from COM as a BSTR and is marshalled into a managed string.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
