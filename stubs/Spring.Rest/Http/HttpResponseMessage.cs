// Stand-in for Spring.Http's HttpResponseMessage<T>: the status of an HTTP response and its body
// read as T.
using System.Net;

namespace Spring.Http
{
    public class HttpResponseMessage<T> where T : class
    {
        public HttpResponseMessage(T body, HttpStatusCode statusCode)
        {
            Body = body;
            StatusCode = statusCode;
        }

        public T Body { get; private set; }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
