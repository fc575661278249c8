namespace IXVEVO.Selbelia.Web.Common
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Http;
    using System.Web.Http;
    using System.Web.Http.Filters;
    using global::Common.LocksmithLog;
    using global::LocksmithCore;

    /// <summary>
    /// Provides exception filtering and maps exceptions to HTTP status codes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class StatusCodeExceptionFilter : ExceptionFilterAttribute
    {
        #region Members

        /// <summary>
        /// The get map of exception to HTTP status codes.
        /// </summary>
        private readonly IDictionary<Type, HttpStatusCode> _getMap = new Dictionary<Type, HttpStatusCode>();

        /// <summary>
        /// The put map of exception to HTTP status codes.
        /// </summary>
        private readonly IDictionary<Type, HttpStatusCode> _putMap = new Dictionary<Type, HttpStatusCode>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusCodeExceptionFilter"/> class.
        /// </summary>
        public StatusCodeExceptionFilter()
        {
            // Get mapping
            this.MapGetType<UnauthorizedAccessException>(HttpStatusCode.Forbidden);
            // Lookups use the exact runtime type, so derived exceptions need their own entries, as
            // ArgumentNullException has.
            this.MapGetType<ArgumentException>(HttpStatusCode.BadRequest);
            this.MapGetType<ArgumentNullException>(HttpStatusCode.BadRequest);
            this.MapGetType<ArgumentOutOfRangeException>(HttpStatusCode.BadRequest);
            this.MapGetType<FormatException>(HttpStatusCode.BadRequest);
            this.MapGetType<ExceptionInvalidOperation>(HttpStatusCode.BadRequest);
            this.MapGetType<ExceptionNotFound>(HttpStatusCode.NotFound);

            // Put mappings
            this.MapPutType<ArgumentException>(HttpStatusCode.BadRequest);
            this.MapPutType<ExceptionDatabaseConnection>(HttpStatusCode.InternalServerError);
            this.MapPutType<ExceptionDatabaseFull>(HttpStatusCode.InternalServerError);
            this.MapPutType<ExceptionPermissionDenied>(HttpStatusCode.Forbidden);
            this.MapPutType<ExceptionDuplicateName>(HttpStatusCode.Conflict);
        }

        #endregion

        #region Overriden Members

        /// <summary>
        /// Raises the exception event.
        /// </summary>
        /// <param name="actionExecutedContext">The context for the action.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Some complexity necessary to decide HTTP status code.")]
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(actionExecutedContext, "actionExecutedContext");

            // Default exception
            var exception = actionExecutedContext.Exception;

            // Default HttpResponseException type
            var httpResponseException = exception as HttpResponseException;

            // Request from exception context
            var request = actionExecutedContext.Request;

            // Default HTTP status code
            var statusCode = HttpStatusCode.InternalServerError;

            // If this is a POST or PUT, try finding exception in the PUT map first
            if ((HttpMethod.Post == actionExecutedContext.Request.Method) || (HttpMethod.Put == actionExecutedContext.Request.Method))
            {
                // For POST and PUT the put map is consulted first, but a get map match below still
                // overrides it.
                if (_putMap.ContainsKey(exception.GetType()))
                {
                    statusCode = _putMap[exception.GetType()];
                }
            }

            // Attempt to find mapping using request method and exception type
            if (_getMap.ContainsKey(exception.GetType()))
            {
                // ArgumentException sits in both maps with the same code, so the override gives
                // the same result either way.
                statusCode = _getMap[exception.GetType()];
            }
            else if (httpResponseException != null)
            {
                // An HttpResponseException keeps its own status only when its type is absent from
                // the get map.
                statusCode = httpResponseException.Response.StatusCode; 
            }

            // Log error
            WebLogger.Error(string.Format("Exception in Web API: method={0} uri={1} , status code={2}", request.Method, request.RequestUri, statusCode), exception);

            // Create status response with value containing exception information.
            var status = new StatusMessage(statusCode, exception.StackTrace);
            // Replaces the response, so the client receives the mapped code and a StatusMessage
            // body instead of the default error.
            actionExecutedContext.Response = request.CreateResponse(statusCode, status);

            base.OnException(actionExecutedContext);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps GET request exception to HTTP status code.
        /// </summary>
        /// <typeparam name="T">Exception type.</typeparam>
        /// <param name="statusCode">HTTP status code to use in response.</param>
        private void MapGetType<T>(HttpStatusCode statusCode)
        {
            _getMap.Add(typeof(T), statusCode);
        }

        /// <summary>
        /// Maps PUT request exception to HTTP status code.
        /// </summary>
        /// <typeparam name="T">Exception type.</typeparam>
        /// <param name="statusCode">HTTP status code to use in response.</param>
        private void MapPutType<T>(HttpStatusCode statusCode)
        {
            _putMap.Add(typeof(T), statusCode);
        }

        #endregion
    }
}
