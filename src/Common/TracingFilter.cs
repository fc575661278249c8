namespace IXVEVO.Selbelia.Web.Common
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Web.Http.Controllers;
    using System.Web.Http.Filters;
    using global::Common.LocksmithLog;
    
    /// <summary>
    /// Logs each action request and its response code with the elapsed time.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Class is used as filter and not attribute.")]
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TracingFilter : ActionFilterAttribute
    {
        #region Fields

        /// <summary>
        /// Key to use to for storing a Stopwatch instance to determine elapsed time for the action.
        /// </summary>
        private const string StopwatchKey = "TracingFilter.Stopwatch";

        #endregion

        #region Overriden Members

        /// <summary>
        /// Occurs before the action method is invoked.
        /// </summary>
        /// <param name="actionContext">The current HTTP action context.</param>
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(actionContext, "actionContext");
            base.OnActionExecuting(actionContext);

            string action = actionContext.ActionDescriptor.ActionName;
            string controller = actionContext.ControllerContext.ControllerDescriptor.ControllerName;
            string url = actionContext.Request.RequestUri.ToString();

            // Log request URL
            WebLogger.Info(string.Format("et=W1, controller={0}, action={1}, url={2}", controller, action, url));

            // Start stopwatch
            actionContext.Request.Properties[StopwatchKey] = Stopwatch.StartNew();
        }

        /// <summary>
        /// Occurs after the action method is invoked.
        /// </summary>
        /// <param name="actionExecutedContext">The current HTTP action context.</param>
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            Microsoft.Practices.Unity.Utility.Guard.ArgumentNotNull(actionExecutedContext, "executedContext");
            base.OnActionExecuted(actionExecutedContext);

            string action = actionExecutedContext.ActionContext.ActionDescriptor.ActionName;
            string controller = actionExecutedContext.ActionContext.ControllerContext.ControllerDescriptor.ControllerName;
            // A missing response is logged as 500, which covers actions that ended in an unhandled
            // exception.
            HttpStatusCode statusCode = (null != actionExecutedContext.Response) ? actionExecutedContext.Response.StatusCode : HttpStatusCode.InternalServerError;

            // Stop stopwatch and log action, result, and message.
            var stopwatch = (Stopwatch)actionExecutedContext.Request.Properties[StopwatchKey];
            stopwatch.Stop();

            // Log response output.
            WebLogger.Info(string.Format("et=W2, controller={0}, action={1}, httpresponsecode={2}, elapsed={3:F3}", controller, action, statusCode, stopwatch.Elapsed.TotalSeconds));
        }

        #endregion
    }
}
