/*
 * Converts scheduled-report records between the business-object form (ScheduledReportsVO) and the
 * web model (ScheduledReports) by copying properties one by one. The list method maps each element
 * through the single-object method. The reverse mapping does not copy every field: it derives
 * FileLocation from the caller's role and leaves the last-run fields unset.
 */
using BusinessObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using IXVEVO.Selbelia.Web.Authentication;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    public static class ScheduledReportsExtensions
    {
        /// <summary>
        /// Returns a new list with one converted item per input item, in the same order. An empty
        /// input gives an empty list, and a null input makes the foreach throw
        /// NullReferenceException.
        /// </summary>
        public static IList<ScheduledReports> ToWebScheduledReportsList(this IList<ScheduledReportsVO> scheduledReportsVOList)
        {
            IList<ScheduledReports> scheduledReports = new List<ScheduledReports>();
            foreach (ScheduledReportsVO obj in scheduledReportsVOList)
            {
                scheduledReports.Add(obj.ToWebScheduledReports());
            }
            return scheduledReports;
        }

        /// <summary>
        /// Copies every listed property straight across, including LastRunDate and LastRunStatus,
        /// which the reverse mapping below does not carry back.
        /// </summary>
        public static ScheduledReports ToWebScheduledReports(this ScheduledReportsVO scheduledReportsVO)
        {
            return new ScheduledReports
            {
                ID = scheduledReportsVO.ID,
                Name = scheduledReportsVO.Name,
                GroupID = scheduledReportsVO.GroupID,
                IsPDF = scheduledReportsVO.IsPDF,
                IsCSV = scheduledReportsVO.IsCSV,
                EmailAddresses = scheduledReportsVO.EmailAddresses,
                FileLocation = scheduledReportsVO.FileLocation,
                OverWriteFileName = scheduledReportsVO.OverWriteFileName,
                RepeatCycle = scheduledReportsVO.RepeatCycle,
                GroupName = scheduledReportsVO.GroupName,
                StartDateTime = scheduledReportsVO.StartDateTime,
                CreatedDate = scheduledReportsVO.CreatedDate,
                ScheduledBy = scheduledReportsVO.ScheduledBy,
                ExecutiveSummary = scheduledReportsVO.ExecutiveSummary,
                DevicesAssessed = scheduledReportsVO.DevicesAssessed,
                DevicesNotAssessed = scheduledReportsVO.DevicesNotAssessed,
                PolicyItemsAssessed = scheduledReportsVO.PolicyItemsAssessed,
                Recommendation = scheduledReportsVO.Recommendation,
                Remediation = scheduledReportsVO.Remediation,
                LastRunDate = scheduledReportsVO.LastRunDate,
                LastRunStatus = scheduledReportsVO.LastRunStatus
            };

        }

        /// <summary>
        /// Builds the VO sent back to the business layer. LastRunDate and LastRunStatus are not set
        /// here, so they keep whatever the new VO starts with.
        /// </summary>
        public static ScheduledReportsVO ToScheduledReportsVO(this ScheduledReports scheduledReports)
        {
            // FileLocation ignores the incoming value. The current user's role is upper-cased and
            // compared with GUEST, so a role of "guest" or "Guest" yields an empty string and any
            // other role yields InFile.
            return new ScheduledReportsVO
            {
                ID = scheduledReports.ID,
                Name = scheduledReports.Name,
                GroupID = scheduledReports.GroupID,
                IsPDF = scheduledReports.IsPDF,
                IsCSV = scheduledReports.IsCSV,
                EmailAddresses = scheduledReports.EmailAddresses,
                FileLocation = Utility.GetUserRole().ToUpper() == "GUEST" ? string.Empty : "InFile",
                OverWriteFileName = scheduledReports.OverWriteFileName,
                RepeatCycle = scheduledReports.RepeatCycle,
                GroupName = scheduledReports.GroupName,
                StartDateTime = scheduledReports.StartDateTime,
                CreatedDate = scheduledReports.CreatedDate,
                ScheduledBy = scheduledReports.ScheduledBy,
                ExecutiveSummary = scheduledReports.ExecutiveSummary,
                DevicesAssessed = scheduledReports.DevicesAssessed,
                DevicesNotAssessed = scheduledReports.DevicesNotAssessed,
                PolicyItemsAssessed = scheduledReports.PolicyItemsAssessed,
                Recommendation = scheduledReports.Recommendation,
                Remediation = scheduledReports.Remediation

            };

        }
    }
}
