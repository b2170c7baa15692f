// Stand-in for Spring.Http.Converters' IHttpMessageConverter: turns an object into a request body
// and a response body into an object, for the media types it supports.
using System;
using System.Collections.Generic;
using System.IO;

namespace Spring.Http.Converters
{
    public interface IHttpMessageConverter
    {
        IList<MediaType> SupportedMediaTypes { get; }

        /// <summary>
        /// Whether a body of that media type (null when unknown) can be read as the type.
        /// </summary>
        bool CanRead(Type type, MediaType mediaType);

        bool CanWrite(Type type, MediaType mediaType);

        object Read(Type type, Stream body);

        void Write(object content, Stream body);
    }
}
