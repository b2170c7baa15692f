// Stand-in for Spring.Http.Client's client request: what an interceptor sees of a request before
// it is sent.
using System;
using System.Net;

namespace Spring.Http.Client
{
    public interface IClientHttpRequest
    {
        Uri Uri { get; }

        string Method { get; }

        WebHeaderCollection Headers { get; }
    }
}
