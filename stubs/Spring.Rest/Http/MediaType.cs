// Stand-in for Spring.Http's MediaType: a content type such as application/xml, where "*"
// stands for any type or subtype.
using System;

namespace Spring.Http
{
    public class MediaType
    {
        public MediaType(string type, string subtype)
        {
            Type = type;
            Subtype = subtype;
        }

        public string Type { get; private set; }

        public string Subtype { get; private set; }

        /// <summary>
        /// The media type of a Content-Type header value, without its parameters; null for an
        /// empty or malformed value.
        /// </summary>
        public static MediaType Parse(string contentType)
        {
            if (string.IsNullOrEmpty(contentType))
            {
                return null;
            }
            string[] parts = contentType.Split(';')[0].Trim().Split('/');
            return parts.Length == 2 ? new MediaType(parts[0].Trim(), parts[1].Trim()) : null;
        }

        /// <summary>
        /// Whether this type covers the other: equal, or "*" in place of the other's type or
        /// subtype.
        /// </summary>
        public bool Includes(MediaType other)
        {
            return (Type == "*" || string.Equals(Type, other.Type, StringComparison.OrdinalIgnoreCase))
                && (Subtype == "*" || string.Equals(Subtype, other.Subtype, StringComparison.OrdinalIgnoreCase));
        }

        public override string ToString()
        {
            return Type + "/" + Subtype;
        }
    }
}
