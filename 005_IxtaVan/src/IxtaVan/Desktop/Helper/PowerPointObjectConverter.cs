/*
 * Copies a PowerPoint Guides collection into a List by walking its one-based indices from 1 to
 * Count, so callers can enumerate the guides with foreach or LINQ.
 */
using Microsoft.Office.Interop.PowerPoint;

using System.Collections.Generic;

namespace IxtaVan.Desktop.Helper
{
    public static class PowerPointObjectConverter
    {
        public static IEnumerable<Guide> GetItems(this Guides guides)
        {
            List<Guide> result = new List<Guide>();
            int totlaCount = guides.Count;
            for (int i = 1; i <= totlaCount; i++)
                result.Add(guides._Index(i) as Guide);
            return result;
        }
    }
}
