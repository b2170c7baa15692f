// Stand-in for Spring.Http.Client.Interceptor's request interceptor: RestTemplate calls each one
// on every request before the request is sent.
namespace Spring.Http.Client.Interceptor
{
    public interface IClientHttpRequestInterceptor
    {
        void BeforeExecute(IClientHttpRequest request);
    }
}
