namespace IXVEVO.Selbelia.Web
{
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Security.Claims;
    using System.Threading;
    using System.Web;

    /// <summary>
    /// Utility functions
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Gets the ID of a client.
        /// </summary>
        /// <returns>
        /// The ID of the client.
        /// </returns>
        public static string GetClientID()
        {
            // Outside a request there is no host address, so a fixed loopback prefix is used in
            // its place.
            if (HttpContext.Current != null)
            {
                return HttpContext.Current.Request.UserHostAddress + ":" + GetUser();
            }

            return "::1::" + GetUser();
        }

        /// <summary>
        /// Gets the current authenticated user name.
        /// </summary>
        /// <returns>
        /// The current user name.
        /// </returns>
        /// <exception cref="UnauthorizedAccessException">
        /// Thrown if no user principal is associated with the current request.
        /// </exception>
        public static string GetUser()
        {
            string user = string.Empty;
            // A principal that is not claims-based is treated the same as having no user.
            var claimsPrincipal = Thread.CurrentPrincipal as ClaimsPrincipal;

            if (claimsPrincipal != null)
            {
                foreach (Claim claim in claimsPrincipal.Claims)
                {
                    // The first "subject" claim wins; the comparison is case-sensitive.
                    if (claim.Type.Equals("subject"))
                    {
                        user = claim.Value;
                        break;
                    }
                }
            }
           
            if (string.IsNullOrEmpty(user))
            {
                throw new UnauthorizedAccessException();
            }

            var parts = user.Split(new char[] { '\\' });

            /* Making the domain name UPPER CASE and user name  CASE insensitive */
            string domain = parts[0].ToUpper();
            // Example: "corp\JDoe" becomes "CORP\jdoe", so one account always maps to a single
            // key.
            string userName = parts[1].ToLower();
            user = domain + "\\" + userName;
            return user;
        }

        /// <summary>
        /// Gets the user role
        /// </summary>
        /// <returns>
        /// The role from the user claim
        /// </returns>
        public static string GetUserRole()
        {
            string role = string.Empty;
            var claimsPrincipal = Thread.CurrentPrincipal as ClaimsPrincipal;

            if (claimsPrincipal != null)
            {
                foreach (Claim claim in claimsPrincipal.Claims)
                {
                    // Only the first "role" claim is returned, even when the principal holds
                    // several.
                    if (claim.Type.Equals("role"))
                    {
                        role = claim.Value;
                        break;
                    }
                }
            }

            // No role counts as unauthorized, the same as having no user.
            if (string.IsNullOrEmpty(role))
            {
                throw new UnauthorizedAccessException();
            }

            return role;
        }

        /// <summary>
        /// Gets the locale information sent in the request. 
        /// </summary>
        /// <param name="request">
        /// The http request message
        /// </param>
        /// <returns>
        /// The locale header information.
        /// </returns>
        public static string GetLocaleFromWebRequest(HttpRequestMessage request)
        {
            if (request == null || !request.Headers.Contains("Locale"))
            {
                // A missing request or header falls back to US English.
                return "en-US";
            }

            // When the header is sent more than once, only the first value is used.
            return request.Headers.GetValues("Locale").First();
        }
    }
}
