/*
 * Makes the string keys of the records kept in the local databases.
 */
using System;

namespace IxtaVan.Desktop.Helper
{
    public static class DatabaseHelper
    {
        /// <summary>
        /// A new unique id (32 hex digits).
        /// </summary>
        public static string CreateUID()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
