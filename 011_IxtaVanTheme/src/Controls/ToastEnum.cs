/*
 * The two kinds of toast: an information message and an error.
 */
namespace IxtaVan.Theme.Controls
{
    public enum ToastEnum
    {
        Info,
        Error,
    }
}
