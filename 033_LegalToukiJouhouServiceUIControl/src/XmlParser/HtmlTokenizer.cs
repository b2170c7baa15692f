/*
 * Walks a string with one cursor, turning each NextToken call into one token: a start or end tag
 * with its attributes, or one character of text. A '<' with no tag name after it is read as text,
 * and setting Source resets the cursor. Callers loop until EOF and read Type, Chr, TagName and
 * GetAttribute for the token just read.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Legal.ToukiJouhouService.UI.Controls.XmlParser
{
    /// <summary>
    /// Reads an HTML fragment one token at a time: a tag (with its attributes) or one character of
    /// text, character references decoded. Comments are skipped.
    /// </summary>
    public class HtmlTokenizer
    {
        public enum TokenType
        {
            None,
            Text,
            Tag,
            EndTag
        }

        private string _source = string.Empty;
        private int _pos;
        private TokenType _type = TokenType.None;
        private char _chr;
        private string _tagName;
        /// <summary>
        /// Attribute names are compared without regard to case, so CLASS and class are the same
        /// key.
        /// </summary>
        private Dictionary<string, string> _attrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Source
        {
            get { return this._source; }
            set
            {
                // Null is stored as empty, so EOF is true at once and NextToken leaves Type as
                // None.
                this._source = value ?? string.Empty;
                this._pos = 0;
                this._type = TokenType.None;
            }
        }

        public bool EOF
        {
            get { return this._pos >= this._source.Length; }
        }

        public TokenType Type
        {
            get { return this._type; }
        }

        /// <summary>
        /// The character of a Text token.
        /// </summary>
        public char Chr
        {
            get { return this._chr; }
        }

        /// <summary>
        /// The name of a Tag or EndTag token.
        /// </summary>
        public string TagName
        {
            get { return this._tagName; }
        }

        /// <summary>
        /// The value of an attribute of the current tag, or null when it has none.
        /// </summary>
        public string GetAttribute(string name)
        {
            string value;
            if (this._type == TokenType.Tag && this._attrs.TryGetValue(name, out value))
                return value;
            return null;
        }

        public void NextToken()
        {
            // Reset first, so a call at EOF leaves Type as None and no tag name.
            this._type = TokenType.None;
            this._tagName = null;
            this._attrs.Clear();
            while (!this.EOF)
            {
                char c = this._source[this._pos];
                if (c == '<')
                {
                    // A comment with no closing marker runs to the end of the source, and the loop
                    // then ends with Type None.
                    if (string.CompareOrdinal(this._source, this._pos, "<!--", 0, 4) == 0)
                    {
                        int end = this._source.IndexOf("-->", this._pos + 4, StringComparison.Ordinal);
                        this._pos = end < 0 ? this._source.Length : end + 3;
                        continue;
                    }
                    // A '<' that ReadTag rejects, as in a < b, falls through and is returned as a
                    // text character.
                    if (ReadTag())
                        return;
                }
                ReadText();
                return;
            }
        }

        private void ReadText()
        {
            char c = this._source[this._pos++];
            if (c == '&')
            {
                // A reference must end with ';' within 10 characters after the '&'. For &amp; the
                // text &amp; decodes to '&' and the cursor moves past the ';'.
                int semi = this._source.IndexOf(';', this._pos);
                if (semi > this._pos && semi - this._pos <= 10)
                {
                    string decoded = System.Net.WebUtility.HtmlDecode(this._source.Substring(this._pos - 1, semi - this._pos + 2));
                    // A decode is used only when it yields exactly one character. An unknown name,
                    // or a character that decodes to two chars, leaves '&' as the token, and
                    // reading resumes right after it.
                    if (decoded.Length == 1)
                    {
                        c = decoded[0];
                        this._pos = semi + 1;
                    }
                }
            }
            this._chr = c;
            this._type = TokenType.Text;
        }

        /// <summary>
        /// Reads a tag at the current '&lt;'; false (nothing read) when no tag name follows it.
        /// </summary>
        private bool ReadTag()
        {
            int p = this._pos + 1;
            // A '/' right after '<' marks an end tag. Its attributes are parsed but then
            // discarded.
            bool end = p < this._source.Length && this._source[p] == '/';
            if (end)
                p++;
            int nameStart = p;
            // Letters, digits and '!' form the name, so <!DOCTYPE yields !DOCTYPE. A name such as
            // my-tag stops at the '-', and the rest is read as an attribute.
            while (p < this._source.Length && (char.IsLetterOrDigit(this._source[p]) || this._source[p] == '!'))
                p++;
            if (p == nameStart)
                return false;
            this._tagName = this._source.Substring(nameStart, p - nameStart);

            while (p < this._source.Length && this._source[p] != '>')
            {
                if (char.IsWhiteSpace(this._source[p]) || this._source[p] == '/')
                {
                    p++;
                    continue;
                }
                int an = p;
                while (p < this._source.Length && !char.IsWhiteSpace(this._source[p])
                    && this._source[p] != '=' && this._source[p] != '>')
                    p++;
                string attrName = this._source.Substring(an, p - an);
                string attrValue = string.Empty;
                while (p < this._source.Length && char.IsWhiteSpace(this._source[p]))
                    p++;
                if (p < this._source.Length && this._source[p] == '=')
                {
                    p++;
                    while (p < this._source.Length && char.IsWhiteSpace(this._source[p]))
                        p++;
                    // A quoted value runs to the matching quote and may contain spaces and '>'.
                    // With no closing quote it runs to the end of the source.
                    if (p < this._source.Length && (this._source[p] == '"' || this._source[p] == '\''))
                    {
                        char q = this._source[p++];
                        int close = this._source.IndexOf(q, p);
                        if (close < 0)
                            close = this._source.Length;
                        attrValue = this._source.Substring(p, close - p);
                        p = Math.Min(close + 1, this._source.Length);
                    }
                    else
                    {
                        int vs = p;
                        while (p < this._source.Length && !char.IsWhiteSpace(this._source[p]) && this._source[p] != '>')
                            p++;
                        attrValue = this._source.Substring(vs, p - vs);
                    }
                }
                // The first occurrence of a repeated attribute wins; an attribute with no '=' gets
                // an empty value.
                if (attrName.Length > 0 && !this._attrs.ContainsKey(attrName))
                    this._attrs[attrName] = System.Net.WebUtility.HtmlDecode(attrValue);
            }
            // Moves past the '>'. A tag with no '>' consumes the rest of the source.
            this._pos = Math.Min(p + 1, this._source.Length);
            this._type = end ? TokenType.EndTag : TokenType.Tag;
            if (end)
                this._attrs.Clear();
            return true;
        }
    }
}
