// Stand-in for the Azure Mobile Apps client's (Microsoft.Azure.Mobile.Client) error for a request
// the server refused, which is not served here: it carries the server's response.
using System;
using System.Net.Http;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message, HttpResponseMessage response) : base(message)
        {
            Response = response;
        }

        public HttpResponseMessage Response { get; }
    }
}
