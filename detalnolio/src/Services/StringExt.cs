/*
 * Extension that cuts a string to at most maxLength characters, returning null and empty strings
 * unchanged.
 */
namespace de.talnolio.Services
{
    public static class StringExt
    {
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
