// Stand-in for the common part of Spring.Http.Converters' converters: a converter of one type
// for the media types in SupportedMediaTypes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Spring.Http.Converters
{
    public abstract class HttpMessageConverter<T> : IHttpMessageConverter
    {
        private readonly List<MediaType> _supportedMediaTypes;

        protected HttpMessageConverter(params MediaType[] supportedMediaTypes)
        {
            _supportedMediaTypes = new List<MediaType>(supportedMediaTypes);
        }

        public IList<MediaType> SupportedMediaTypes
        {
            get { return _supportedMediaTypes; }
        }

        public bool CanRead(Type type, MediaType mediaType)
        {
            return type.IsAssignableFrom(typeof(T)) && Supports(mediaType);
        }

        public bool CanWrite(Type type, MediaType mediaType)
        {
            return typeof(T).IsAssignableFrom(type) && Supports(mediaType);
        }

        public object Read(Type type, Stream body)
        {
            return ReadInternal(body);
        }

        public void Write(object content, Stream body)
        {
            WriteInternal((T)content, body);
        }

        protected abstract T ReadInternal(Stream body);

        protected abstract void WriteInternal(T content, Stream body);

        private bool Supports(MediaType mediaType)
        {
            return mediaType == null || _supportedMediaTypes.Any(m => m.Includes(mediaType));
        }
    }
}
