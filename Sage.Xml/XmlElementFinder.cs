using System;

namespace Sage.Xml
{
    /// <summary>
    /// Finds elements by name in an XML string without parsing the whole text, so the content of an
    /// element may itself be any markup (even a document with its own declaration).
    /// </summary>
    public class XmlElementFinder
    {
        private readonly string _xml;

        public XmlElementFinder(string xml)
        {
            _xml = xml ?? string.Empty;
        }

        /// <summary>
        /// Returns the content between the first &lt;name&gt; start tag and its matching end tag, as
        /// written (nested elements of the same name are skipped over); null when there is no such
        /// element, empty for &lt;name/&gt;.
        /// </summary>
        public string InnerText(string name)
        {
            int depth = 0;
            int contentStart = -1;
            int pos = 0;
            while ((pos = _xml.IndexOf('<', pos)) >= 0)
            {
                int tagEnd = _xml.IndexOf('>', pos);
                if (tagEnd < 0)
                {
                    break;
                }
                bool closing = pos + 1 < _xml.Length && _xml[pos + 1] == '/';
                if (IsTag(pos + (closing ? 2 : 1), name))
                {
                    bool empty = !closing && _xml[tagEnd - 1] == '/';
                    if (closing)
                    {
                        if (--depth == 0)
                        {
                            return _xml.Substring(contentStart, pos - contentStart);
                        }
                    }
                    else if (empty)
                    {
                        if (depth == 0)
                        {
                            return string.Empty;
                        }
                    }
                    else if (depth++ == 0)
                    {
                        contentStart = tagEnd + 1;
                    }
                }
                pos = tagEnd + 1;
            }
            return null;
        }

        private bool IsTag(int nameStart, string name)
        {
            if (string.CompareOrdinal(_xml, nameStart, name, 0, name.Length) != 0)
            {
                return false;
            }
            int after = nameStart + name.Length;
            return after < _xml.Length && (_xml[after] == '>' || _xml[after] == '/' || Char.IsWhiteSpace(_xml[after]));
        }
    }
}
