// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
namespace LocksmithBusinessLogic
{
    using Common.AuditLogging;
    using log4net;

    /// <summary>
    /// Audit trail (sign-in, licences, deletions), handed on to the log4net logger "AuditLog".
    /// </summary>
    public class AuditLogger
    {
        private static readonly ILog log = LogManager.GetLogger("AuditLog");

        public void Info(string message, string userName, string ipAddress, AuditLoggingOutcome outcome)
        {
            log.Info(Format(message, userName, ipAddress, outcome));
        }

        public void Error(string message, string userName, string ipAddress, AuditLoggingOutcome outcome)
        {
            log.Error(Format(message, userName, ipAddress, outcome));
        }

        private static string Format(string message, string userName, string ipAddress, AuditLoggingOutcome outcome)
        {
            return string.Format("{0} | user: {1} | ip: {2} | outcome: {3}", message, userName, ipAddress, outcome);
        }
    }
}
