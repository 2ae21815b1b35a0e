/*
 * Reads a text column so that a database null, an empty value or the text "null" all come back as
 * an empty string.
 */
using System.Data;

namespace Telmelia.BIM.ELLELIA.Database
{
    public static class DataReaderExtensions
    {
        public static string GetNullableString(this IDataReader dataReader, int ordinal)
        {
            string value = dataReader.IsDBNull(ordinal) ? null : dataReader.GetString(ordinal);
            // The comparison ignores case, so "NULL" also maps to the empty string. A null is
            // never returned.
            if (string.IsNullOrEmpty(value) || value.ToLowerInvariant() == "null")
            {
                return string.Empty;
            }
            return value;
        }
    }
}
