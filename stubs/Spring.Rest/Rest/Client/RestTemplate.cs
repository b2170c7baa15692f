// Stand-in for Spring.Rest.Client's RestTemplate: sends a request through HttpWebRequest, after
// the request interceptors, with the body written by the first message converter that can write
// it, and reads the response body with the first converter that can read it. A response status
// of 400 or above throws the framework's WebException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Spring.Http;
using Spring.Http.Client;
using Spring.Http.Client.Interceptor;
using Spring.Http.Converters;
using Spring.Http.Converters.Xml;

namespace Spring.Rest.Client
{
    public class RestTemplate
    {
        private readonly List<IClientHttpRequestInterceptor> _requestInterceptors = new List<IClientHttpRequestInterceptor>();
        /// <summary>
        /// Only byte arrays and XmlDocument get a converter in this stub, while Spring.NET's
        /// RestTemplate registers more by default, such as its string converter.
        /// </summary>
        private readonly List<IHttpMessageConverter> _messageConverters = new List<IHttpMessageConverter>
        {
            new ByteArrayHttpMessageConverter(),
            new XmlDocumentHttpMessageConverter()
        };

        public IList<IClientHttpRequestInterceptor> RequestInterceptors
        {
            get { return _requestInterceptors; }
        }

        public IList<IHttpMessageConverter> MessageConverters
        {
            get { return _messageConverters; }
        }

        /// <summary>
        /// POSTs the request (no body when null) to the URL and returns the response.
        /// </summary>
        public HttpResponseMessage<T> PostForMessage<T>(string url, object request) where T : class
        {
            return Exchange<T>(url, "POST", request);
        }

        public HttpResponseMessage<T> GetForMessage<T>(string url) where T : class
        {
            return Exchange<T>(url, "GET", null);
        }

        private HttpResponseMessage<T> Exchange<T>(string url, string method, object body) where T : class
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
            request.Method = method;
            ClientHttpRequest clientRequest = new ClientHttpRequest(request);
            foreach (IClientHttpRequestInterceptor interceptor in _requestInterceptors)
            {
                interceptor.BeforeExecute(clientRequest);
            }
            if (body != null)
            {
                IHttpMessageConverter writer = FindConverter(c => c.CanWrite(body.GetType(), null), body.GetType());
                request.ContentType = writer.SupportedMediaTypes[0].ToString();
                using (MemoryStream content = new MemoryStream())
                {
                    writer.Write(body, content);
                    request.ContentLength = content.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        content.WriteTo(stream);
                    }
                }
            }
            else if (method == "POST")
            {
                request.ContentLength = 0;
            }
            // Here a status of 400 or above comes out as the framework's WebException thrown by
            // GetResponse, while Spring.NET's default error handler throws its own
            // HttpClientErrorException or HttpServerErrorException.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                MediaType mediaType = MediaType.Parse(response.ContentType);
                T result = null;
                if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    IHttpMessageConverter reader = FindConverter(c => c.CanRead(typeof(T), mediaType), typeof(T));
                    using (Stream stream = response.GetResponseStream())
                    {
                        result = (T)reader.Read(typeof(T), stream);
                    }
                }
                return new HttpResponseMessage<T>(result, response.StatusCode);
            }
        }

        private IHttpMessageConverter FindConverter(Predicate<IHttpMessageConverter> match, Type type)
        {
            IHttpMessageConverter converter = _messageConverters.Find(match);
            if (converter == null)
            {
                // Spring.NET reports a missing converter with RestClientException, but this stub
                // throws InvalidOperationException.
                throw new InvalidOperationException("No message converter for " + type.FullName + ".");
            }
            return converter;
        }

        /// <summary>
        /// What the interceptors see of an HttpWebRequest.
        /// </summary>
        private class ClientHttpRequest : IClientHttpRequest
        {
            private readonly HttpWebRequest _request;

            public ClientHttpRequest(HttpWebRequest request)
            {
                _request = request;
            }

            public Uri Uri
            {
                get { return _request.RequestUri; }
            }

            public string Method
            {
                get { return _request.Method; }
            }

            public WebHeaderCollection Headers
            {
                get { return _request.Headers; }
            }
        }
    }
}
