using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using System.Web.Http.Routing;

namespace IXVEVO.Selbelia.Web
{

    /// <summary>
    /// By default the ApiExplorer shows all possible methods in the system, 
    /// so we define a custom attribute indicating Public APIs that would be shown in the ApiExplorer
    /// </summary>
    public class PublicApiAttribute : System.Attribute
    {
    }

    /// <summary>
    /// Adds only the APIs marked with PublicApiAttribute, on the action or on its controller, to the explorer,
    /// unless non-public APIs are configured to be included.
    /// </summary>
    public class OptInApiExplorer : ApiExplorer
    {
        public OptInApiExplorer(HttpConfiguration configuration)
            : base(configuration)
        {
        }

        public override bool ShouldExploreAction(string actionVariableValue, HttpActionDescriptor actionDescriptor, IHttpRoute route)
        {
            // The global switch short-circuits every attribute check and exposes all actions.
            if (Common.DataConstants.IncludeNonPublicApiInApiExplorer)
            {
                return true;
            }

            PublicApiAttribute actionAttr = actionDescriptor.GetCustomAttributes<PublicApiAttribute>().FirstOrDefault();
            NonActionAttribute nonActionAttribute = actionDescriptor.GetCustomAttributes<NonActionAttribute>().FirstOrDefault();

            // If the action has neither attribute, a controller-level PublicApi decides whether it
            // is shown.
            if (actionAttr == null && nonActionAttribute == null)
            {
                // Check if any ControllerAttributes were defined at the class level
                var attr = actionDescriptor.ControllerDescriptor.GetCustomAttributes<PublicApiAttribute>().FirstOrDefault();
                return attr == null ? false : MatchRegexConstraint(route, "action", actionVariableValue);
            }

            // An action-level PublicApi is shown only when NonAction is absent. NonAction alone
            // hides the action.
            return actionAttr == null ? false : nonActionAttribute == null && MatchRegexConstraint(route, "action", actionVariableValue);
        }

        /// <remark>
        /// This method is copied from the base implementation since it is not publically available.
        /// </remark>
        private static bool MatchRegexConstraint(IHttpRoute route, string parameterName, string parameterValue)
        {
            var constraints = route.Constraints;
            object constraint;
            if (constraints != null && constraints.TryGetValue(parameterName, out constraint))
            {
                string regexPattern = constraint as string;
                if (regexPattern != null)
                {
                    // Wrapping the pattern in ^( and )$ forces a whole-value match and keeps
                    // alternations inside the anchors. For example, "get|post" becomes
                    // "^(get|post)$", so "getall" does not match.
                    string constraintsRule = "^(" + regexPattern + ")$";
                    // A null action value fails any regex constraint.
                    return parameterValue != null && Regex.IsMatch(parameterValue, constraintsRule, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                }
            }
            // A missing constraint, or one that is not a string, never blocks the action.
            return true;
        }
    }
}
