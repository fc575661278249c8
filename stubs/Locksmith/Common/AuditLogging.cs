// Stand-in for the product library namespace Common.AuditLogging (called by the web app; written from its callers).
using System.Security.Claims;
using System.Threading;
using System.Web;

namespace Common.AuditLogging
{
    public enum AuditLoggingOutcome
    {
        Success,
        Failure
    }

    public static class LogUtils
    {
        /// <summary>The signed-in user: the "subject" claim, else the identity's name.</summary>
        public static string GetUserName()
        {
            var principal = Thread.CurrentPrincipal;
            string subject = (principal as ClaimsPrincipal)?.FindFirst("subject")?.Value;
            return subject ?? principal?.Identity?.Name ?? string.Empty;
        }

        /// <summary>The client address of the current request, or 127.0.0.1 outside a request.</summary>
        /// <param name="fromRequest">Kept for callers; both forms read the current request.</param>
        public static string GetIPAddress(bool fromRequest = true)
        {
            try
            {
                string address = HttpContext.Current?.Request.UserHostAddress;
                return string.IsNullOrEmpty(address) ? "127.0.0.1" : address;
            }
            catch (HttpException)
            {
                return "127.0.0.1";
            }
        }
    }
}
