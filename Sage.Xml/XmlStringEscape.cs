using System.Text;

namespace Sage.Xml
{
    /// <summary>
    /// Escapes text for use inside XML element content or attribute values (either quote), and back.
    /// </summary>
    public static class XmlStringEscape
    {
        public static string Escape(string value)
        {
            if (value == null)
            {
                return null;
            }
            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '&': escaped.Append("&amp;"); break;
                    case '<': escaped.Append("&lt;"); break;
                    case '>': escaped.Append("&gt;"); break;
                    case '"': escaped.Append("&quot;"); break;
                    case '\'': escaped.Append("&apos;"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }

        public static string UnEscape(string value)
        {
            if (value == null)
            {
                return null;
            }
            // &amp; goes last so that an escaped entity such as "&amp;lt;" comes back as "&lt;".
            return value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"")
                        .Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
