/*
 * Splits a string into tokens separated by any character of a delimiter set by moving a cursor
 * forward through the text. Callers alternate HasMoreTokens and NextToken, or call CountTokens to
 * count the tokens left without moving the cursor. The two private scanners, skipDelimiters and
 * scanToken, do all the character work. maxDelimChar lets them reject most characters with one
 * comparison instead of searching the delimiter string.
 */
namespace Legal.ToukiJouhouService.DataModel
{
    using System;

    internal class StringTokenizer
    {
        // Fields
        private int currentPosition;
        private string delimiters;
        private bool delimsChanged;
        private int maxPosition;
        /// <summary>
        /// This is the highest code unit in delimiters. A character above it cannot be a delimiter,
        /// so the IndexOf search is skipped; with the default set this is the space, so every
        /// letter or digit is rejected by one comparison.
        /// </summary>
        private char maxDelimChar;
        /// <summary>
        /// Holds the position found by HasMoreTokens, which the next NextToken reuses so delimiters
        /// are not skipped twice; -1 means nothing is cached.
        /// </summary>
        private int newPosition;
        private bool retDelims;
        private string str;

        // Methods
        public StringTokenizer(string str, string delim, bool returnDelims)
        {
            this.currentPosition = 0;
            this.newPosition = -1;
            this.delimsChanged = false;
            this.str = str;
            this.maxPosition = str.Length;
            this.delimiters = delim;
            this.retDelims = returnDelims;
            this.setMaxDelimChar();
        }

        private int skipDelimiters(int startPos)
        {
            if (this.delimiters == null)
            {
                throw new ArgumentNullException();
            }
            int position = startPos;
            // When delimiters are returned as tokens nothing is skipped, so the start position
            // comes back unchanged.
            while (!this.retDelims && (position < this.maxPosition))
            {
                char c = this.str[position];
                if ((c > this.maxDelimChar) || (this.delimiters.IndexOf(c) < 0))
                {
                    break;
                }
                position++;
            }
            return position;
        }

        private int scanToken(int startPos)
        {
            int position = startPos;
            while (position < this.maxPosition)
            {
                char c = this.str[position];
                if ((c <= this.maxDelimChar) && (this.delimiters.IndexOf(c) >= 0))
                {
                    break;
                }
                position++;
            }
            // An empty scan means the token starts on a delimiter, and with retDelims that one
            // delimiter becomes a token of its own: "a,b" with ',' yields "a", ",", "b".
            if (this.retDelims && (startPos == position))
            {
                char ch2 = this.str[position];
                if ((ch2 <= this.maxDelimChar) && (this.delimiters.IndexOf(ch2) >= 0))
                {
                    position++;
                }
            }
            return position;
        }

        private void setMaxDelimChar()
        {
            if (this.delimiters == null)
            {
                this.maxDelimChar = '\0';
            }
            else
            {
                char ch = '\0';
                for (int i = 0; i < this.delimiters.Length; i++)
                {
                    char ch2 = this.delimiters[i];
                    if (ch < ch2)
                    {
                        ch = ch2;
                    }
                }
                this.maxDelimChar = ch;
            }
        }

        public StringTokenizer(string str, string delim) : this(str, delim, false)
        {
        }

        public StringTokenizer(string str) : this(str, " \t\n\r\f", false)
        {
        }

        public int CountTokens()
        {
            int tokens = 0;
            // Works on a local copy of the cursor, so counting does not consume tokens.
            int startPos = this.currentPosition;
            while (startPos < this.maxPosition)
            {
                startPos = this.skipDelimiters(startPos);
                if (startPos >= this.maxPosition)
                {
                    return tokens;
                }
                startPos = this.scanToken(startPos);
                tokens++;
            }
            return tokens;
        }

        public bool HasMoreTokens()
        {
            this.newPosition = this.skipDelimiters(this.currentPosition);
            return (this.newPosition < this.maxPosition);
        }

        public string NextToken()
        {
            // The cached position is stale if NextToken(string) changed the delimiters after
            // HasMoreTokens, so in that case the skip is redone.
            this.currentPosition = ((this.newPosition >= 0) && !this.delimsChanged) ? this.newPosition : this.skipDelimiters(this.currentPosition);
            this.delimsChanged = false;
            this.newPosition = -1;
            if (this.currentPosition >= this.maxPosition)
            {
                // This is reached when only delimiters or nothing remain, so callers should check
                // HasMoreTokens first.
                throw new Exception();
            }
            int start = this.currentPosition;
            this.currentPosition = this.scanToken(this.currentPosition);
            return this.str.Substring(start, this.currentPosition - start);
        }

        public string NextToken(string delim)
        {
            // The new delimiter set stays in force for all later calls, not only this one.
            this.delimiters = delim;
            this.delimsChanged = true;
            this.setMaxDelimChar();
            return this.NextToken();
        }
    }
}
