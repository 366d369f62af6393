/*
 * Marks a record class whose changes must be saved at once.
 */
namespace IxtaVan.Storage.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Class,
                    AllowMultiple = false)]
    public class JustTimeSaveAttribute : System.Attribute
    {
    }
}
