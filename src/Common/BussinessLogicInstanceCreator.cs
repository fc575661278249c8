/*
 * Initializes the BizLogicMgr singleton on demand, retrying the database connection while a
 * critical database error is flagged and throttling how often that failure is logged.
 * CreateSingletonInstance returns early once server configuration is initialized with no database
 * error. Otherwise RetryDBConnection tests the connection and clears the flag, or falls through to
 * LogDBConfigStatus, which asks ShouldLogError whether enough time has passed. All state is static
 * and shared across callers.
 */
namespace IXVEVO.Selbelia.Web.Common
{
    using System;
    using System.Diagnostics;
    using LocksmithBusinessLogic;
    using global::Common.LocksmithLog;

    /// <summary>
    /// Class for Init Bussiness logic instance at IIS Start
    /// </summary>
    public static class BussinessLogicInstanceCreator
    {
        /// <summary>
        /// Lock that serializes the Init check and call across concurrent callers.
        /// </summary>
        private static object scheduleTaskSyncObject = new object();

        // Last time the HasCriticalDBError was logged 
        private static DateTime lastTimeLoggingDBOrServerConfigError = DateTime.MaxValue;

        /// <summary>
        /// With 30, a failure logged at 10:00 is next logged no earlier than 10:30.
        /// </summary>
        private static int MINUTES_BETWEEN_LOGGING_DB_OR_LICENSE_ERRORS = 30;

        private static string DatabaseConnectiveError = "Database failed to connect. Check database connection configuration!";

        /// <summary>
        /// Create a singleton instance of BizLogicMgr 
        /// </summary>
        public static void CreateSingletonInstance()
        {
            if (BizLogicMgr.Instance.ServerConfigSuccessfullyInitialized && !BizLogicMgr.Instance.HasCriticalDBError)
            {
                return;
            }

            if (BizLogicMgr.Instance.HasCriticalDBError)
            {
                // The retry runs outside the lock, so a successful test lets the locked block
                // below call Init in this same call.
                RetryDBConnection();
            }
            lock (scheduleTaskSyncObject)
            {
                // Checked again because a failed retry leaves the flag set, and Init is then
                // skipped.
                if (!BizLogicMgr.Instance.HasCriticalDBError)
                {
                    BizLogicMgr.Instance.Init();
                }
            }
        }

        private static void RetryDBConnection()
        {
            try
            {
                BizLogicMgrHelper helper = new BizLogicMgrHelper();
                helper.TestDBConnection();
                // Reached only when TestDBConnection does not throw.
                BizLogicMgr.Instance.HasCriticalDBError = false;
            }
            catch (Exception)
            {
                LogDBConfigStatus();
            }
        }

        private static void LogDBConfigStatus()
        {
            if (BizLogicMgr.Instance.HasCriticalDBError)
            {
                bool firstTime;
                if (ShouldLogError(lastTimeLoggingDBOrServerConfigError, out firstTime))
                {
                    WebLogger.Warn("ScheduleTaskMgr.DispatchEvent - Error Database NOT Successfully Initialized - skipping");
                    // The window counts from the last warning actually written.
                    lastTimeLoggingDBOrServerConfigError = DateTime.Now;

                    // transition to Error Database Not Successful
                    if (firstTime)
                    {
                        // Written once per process, because the timestamp above stops being
                        // MaxValue.
                        EventLog.WriteEntry(DataConstants.ProductName, DatabaseConnectiveError, EventLogEntryType.Error);
                    }
                }
            }
        }

        private static bool ShouldLogError(DateTime lastTimeLogged, out bool firstTime)
        {
            bool shouldLog = false;
            firstTime = false;
            // MaxValue means nothing has been logged yet.
            if (!lastTimeLogged.Equals(DateTime.MaxValue))
            {
                DateTime currentTime = DateTime.Now;
                TimeSpan timeElapsed = currentTime - lastTimeLogged;
                TimeSpan AcceptableMinutes = new TimeSpan(0, MINUTES_BETWEEN_LOGGING_DB_OR_LICENSE_ERRORS, 0);
                // A result of 0 or more means exactly 30 minutes already qualifies.
                if (TimeSpan.Compare(timeElapsed, AcceptableMinutes) >= 0)
                {
                    shouldLog = true;
                }
            }
            else
            {
                shouldLog = true;
                firstTime = true;
            }
            return shouldLog;
        }
    }
}
