namespace IXVEVO.Selbelia.Web.Common
{
    using System.Net;
    using System.Net.Http;
    using System.Web.Http.Controllers;
    using System.Web.Http.Filters;

    /// <summary>
    /// Class to define the validations on members.
    /// </summary>
    public class ValidateModelAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// This will modify the action description.
        /// </summary>
        /// <param name="context">HttpActionContext contex.</param>
        public override void OnActionExecuting(HttpActionContext context)
        {
            if (!context.ModelState.IsValid)
            {
                // Setting Response stops the action from running and returns the model errors as a
                // 400.
                context.Response = context.Request.CreateErrorResponse(HttpStatusCode.BadRequest, context.ModelState);
            }
        }
    }
}
