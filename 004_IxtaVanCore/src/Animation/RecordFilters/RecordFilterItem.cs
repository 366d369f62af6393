/*
 * Declares an internal class that has no members.
 */
namespace IxtaVan.Core.Animation.RecordFilters
{
    class RecordFilterItem
    {
    }
}
