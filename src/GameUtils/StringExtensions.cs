namespace GameUtils
{
    public static class StringExtensions
    {
        /// <summary>
        /// The part after the last separator, e.g. "x_red".LatterPart("_") is "red"; the whole
        /// string when there is no separator.
        /// </summary>
        public static string LatterPart(this string text, string separator)
        {
            int index = text.LastIndexOf(separator);
            return index < 0 ? text : text.Substring(index + separator.Length);
        }
    }
}
