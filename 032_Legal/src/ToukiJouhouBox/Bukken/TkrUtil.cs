using System.Text;

namespace Legal.ToukiJouhouBox.Bukken
{
    internal static class TkrUtil
    {
        /// <summary>
        /// Only whitespace is removed, so names that differ only in spacing compare equal.
        /// </summary>
        public static string GetRegularSimei(string name)
        {
            return GetNoWhitespaceString(name);
        }

        public static string GetNoWhitespaceString(string value)
        {
            StringBuilder builder = new StringBuilder();

            if (!string.IsNullOrEmpty(value))
            {
                foreach (char entry in value)
                {
                    if (!char.IsWhiteSpace(entry))
                    {
                        builder.Append(entry);
                    }
                }
            }

            return builder.ToString();
        }
    }

}
