namespace IXVEVO.Selbelia.Web.Common
{
    using System.Net;
    using System.Net.Http;
    using System.Threading;

    /// <summary>
    /// Provides status code handling. Based upon the REST API standards for HTTP requests/responses.
    /// </summary>
    public class StatusCodeHandler : MessageProcessingHandler
    {
        #region Overriden Members

        /// <summary>
        /// Processes an HTTP request.
        /// </summary><param name="request">The HTTP request message.</param><param name="cancellationToken">The token for cancellation.</param>
        /// <returns>
        /// The processed request.
        /// </returns>
        protected override HttpRequestMessage ProcessRequest(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return request;
        }

        /// <summary>
        /// Processes an HTTP response.
        /// </summary><param name="response">The HTTP response.</param><param name="cancellationToken">The token for cancellation.</param>
        /// <returns>
        /// The processed response.
        /// </returns>
        protected override HttpResponseMessage ProcessResponse(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(response, "response");

            // An OK response with no originating request is passed through untouched.
            if ((null == response.RequestMessage) && (HttpStatusCode.OK == response.StatusCode))
            {
                return response;
            }

            // Any other response must carry its request, because the method decides the rewrite.
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(response.RequestMessage, "response.RequestMessage");

            var statusCode = response.StatusCode;
            var requestMethod = response.RequestMessage.Method;
            
            // A successful POST, with or without content, is reported as 201 Created.
            if (((HttpStatusCode.OK == statusCode) || (HttpStatusCode.NoContent == statusCode)) && (HttpMethod.Post == requestMethod))
            {
                response.StatusCode = HttpStatusCode.Created;
                response.ReasonPhrase = "The request completed successfully.";
            }
            else if ((HttpStatusCode.OK == response.StatusCode) && ((HttpMethod.Put == requestMethod) || (HttpMethod.Delete == requestMethod)))
            {
                // If there's no response content then set status to NoContent
                if (null == response.Content)
                {
                    response.StatusCode = HttpStatusCode.NoContent;
                    response.ReasonPhrase = "The server has fulfilled the request.";
                }
            }

            return response;
        }

        #endregion
    }
}
