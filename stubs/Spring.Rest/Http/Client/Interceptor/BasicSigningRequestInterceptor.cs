// Stand-in for Spring.Http.Client.Interceptor's BasicSigningRequestInterceptor: signs every
// request with HTTP Basic authentication.
using System;
using System.Text;

namespace Spring.Http.Client.Interceptor
{
    public class BasicSigningRequestInterceptor : IClientHttpRequestInterceptor
    {
        private readonly string _userName;
        private readonly string _password;

        public BasicSigningRequestInterceptor(string userName, string password)
        {
            _userName = userName;
            _password = password;
        }

        public void BeforeExecute(IClientHttpRequest request)
        {
            string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(_userName + ":" + _password));
            request.Headers["Authorization"] = "Basic " + credentials;
        }
    }
}
