/*
 * Permission check for a Web API action or controller, based on the caller's role claim. Each
 * non-empty role claim is mapped to its permissions through UserRoleManager. A role lacking the
 * required permission gives 403, a role with no permissions gives 500, and an unauthenticated
 * caller gives 401 unless the attribute asks for NoPermission. A response set for one role is
 * never cleared by a later role, and the base AuthorizeAttribute check still runs afterwards.
 */
using BusinessObjects;
using BusinessObjects.LocksmithExceptions;
using Common;
using Common.LocksmithLog;
using LocksmithBusinessLogic.Authentication;
using Microsoft.Practices.Unity.Utility;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace IXVEVO.Selbelia.Web.Authentication
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class RequirePermissionAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// NoPermission means no specific permission is required: authenticated callers with a
        /// mapped role pass, and the 401 for unauthenticated callers below is skipped.
        /// </summary>
        private PermissionsType Permission = PermissionsType.NoPermission;

        public RequirePermissionAttribute(PermissionsType permission)
        {
            Permission= permission;
        }

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            string userRole = string.Empty;
            if (actionContext.RequestContext.Principal is ClaimsPrincipal && actionContext.RequestContext.Principal.Identity.IsAuthenticated)
            {
                ClaimsPrincipal user = actionContext.RequestContext.Principal as ClaimsPrincipal;
                if (user != null && user.Claims != null)
                {
                    foreach (Claim claimkey in user.Claims)
                    {
                        // The claim type is compared to the literal "role", the same type
                        // SimpleAuthorizationServerProvider writes. An identity with several role
                        // claims is checked once per claim.
                        if (claimkey.Type.Equals("role"))
                        {
                            userRole = claimkey.Value;
                            if (!string.IsNullOrEmpty(userRole))
                            {
                                IList<PermissionsType> userPermissions = UserRoleManager.getPermissions(userRole);
                                if (userPermissions.Count != 0 && userPermissions != null)
                                {
                                    // Example: if permission X is required and the role maps to a
                                    // list without X, the result is 403. The same list with X, or
                                    // a NoPermission requirement, leaves Response unset.
                                    if (!userPermissions.Contains(Permission) && Permission != PermissionsType.NoPermission)
                                    {
                                        actionContext.Response = new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.Forbidden)
                                        {
                                            RequestMessage = actionContext.Request
                                        };
                                    }
                                }
                                else
                                {
                                    // A role that maps to no permissions at all is answered with
                                    // 500 rather than 403.
                                    actionContext.Response = new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError)
                                    {
                                        RequestMessage = actionContext.Request
                                    };
                                }
                            }
                        }
                    }
                }
                else
                {
                    actionContext.Response = new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.Unauthorized)
                    {
                        RequestMessage = actionContext.Request
                    };
                }
            }
            else if (Permission != PermissionsType.NoPermission)
            {
                actionContext.Response = new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.Unauthorized)
                {
                    RequestMessage = actionContext.Request
                };

            }

            // Runs even after a response was set above, so the base check applies on every path.
            base.OnAuthorization(actionContext);
        }

    }

}
