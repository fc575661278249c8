/*
 * Handles creating, listing, reading, updating and deleting scheduled report jobs for callers with
 * Locksmith access. Web models are converted to value objects and passed to the injected scheduled
 * reports manager. Users whose role is GUEST get extra checks. On create and update they must
 * supply email recipients and leave OverWriteFileName off, and on delete they may only remove
 * schedules they scheduled themselves. Deletion goes through a service client rather than the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using BusinessObjects;
using Common;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.ReportMgmt;
using Microsoft.Practices.Unity.Utility;
using IXVEVO.Selbelia.Web.ServiceProxy;
using log4net;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [RequirePermission(global::Common.PermissionsType.LocksmithAccess)]
    public class ScheduledReportsController : ApiController
    {
        #region Fields

        private readonly IScheduledReportsManager scheduledReportsManager;
        
        #endregion

        #region c'tors

        public ScheduledReportsController(IScheduledReportsManager scheduledReportsManager)
        {
            this.scheduledReportsManager = scheduledReportsManager;
        }

        #endregion

        #region GET

        [Route("api/v1/scheduledReports/fileLocation")]
        [HttpGet]
        public String GetFileLocation()
        {
            return DataConstants.exportReportsFileLocation;
        }

        [Route("api/v1/scheduledReports")]
        [HttpGet]
        public IList<ScheduledReports> Get()
        {
            var scheduledReportsVOs = scheduledReportsManager.Get();
            // A null list from the manager becomes a null response rather than an empty list.
            return scheduledReportsVOs==null? null:scheduledReportsVOs.ToWebScheduledReportsList();

        }

        [Route("api/v1/scheduledReports/{id:guid}")]
        [HttpGet]
        public ScheduledReports Get(System.Guid id)
        {
            var scheduledReportsVO = scheduledReportsManager.Get(id);

            return scheduledReportsVO.ToWebScheduledReports();
        }
        
        #endregion

        #region POST

        [Route("api/v1/scheduledReports")]
        [HttpPost]                      
        public ScheduledReports Post(ScheduledReports scheduledReports)
        {
            // Rejects a missing body before the guest checks, which would otherwise dereference
            // it.
            Guard.ArgumentNotNull(scheduledReports, "scheduledReports task");

            ValidateGuestUser(scheduledReports);
            // The creating user and client id come from the current request's identity and are
            // passed to the manager alongside the converted model.
            var scheduledReportsVO = scheduledReportsManager.Create(scheduledReports.ToScheduledReportsVO(),Utility.GetUser(), Utility.GetClientID());
            
            return scheduledReportsVO.ToWebScheduledReports();
        }

        #endregion

        #region DELETE

        [HttpDelete, Route("api/v1/scheduledReports" )]
        public void Delete( List<System.Guid> scheduledReportsIds  )
        {
            Guard.ArgumentNotNull(scheduledReportsIds, "scheduledReportsIds");
            // An empty list does nothing: there is no role check and no service call.
            if (scheduledReportsIds.Count > 0)
            {
                ValidateDeleteRequestForGuestUser(scheduledReportsIds);
                // A new service client is created for each request and disposed by the using block
                // after DeleteJobs.
                using ( var proxy = new LocksmithServiceClient() )
                {
                    proxy.DeleteJobs( scheduledReportsIds );
                }
            }
        }

        private void ValidateDeleteRequestForGuestUser(List<System.Guid> scheduledReportsIds)
        {
            // The role comparison ignores case, so 'guest' and 'Guest' both trigger the check.
            if (Utility.GetUserRole().ToUpper() == "GUEST")
            {
                var scheduledReportsVOs = scheduledReportsManager.Get();
                if (scheduledReportsVOs != null && scheduledReportsVOs.Count > 0)
                {
                    var user = Utility.GetUser();
                    foreach (var id in scheduledReportsIds)
                    {
                        var scheduledReports = scheduledReportsVOs.Where(s => (s.ID == id)).ToList();
                        // An id with no matching schedule, or with more than one, is not blocked
                        // here. A single match scheduled by someone else, compared ignoring case,
                        // aborts the whole request before any deletion.
                        if(scheduledReports.Count == 1 && scheduledReports[0].ScheduledBy.ToUpper() != user.ToUpper())
                        {
                            throw new UnauthorizedAccessException("Guest user can't delete other's schedules.");
                        }
                    }
                }
            }
        }

        #endregion

        #region PUT

        [HttpPut, Route("api/v1/scheduledReports/{id:guid}")]
        public void Put(Guid id, ScheduledReports scheduledReports)
        {
            Guard.ArgumentNotNull(scheduledReports, "scheduledReports");

            // The guest checks run before the update. The manager gets the id from the route,
            // separately from the body, along with the caller's role and user.
            ValidateGuestUser(scheduledReports);
            scheduledReportsManager.Update(id, scheduledReports.ToScheduledReportsVO(),
                Utility.GetUserRole(), Utility.GetUser());
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// Throws ArgumentException for a guest who sets OverWriteFileName or gives no recipients.
        /// Other roles pass without these checks.
        /// </summary>
        private void ValidateGuestUser(ScheduledReports scheduledReports)
        {
            if (Utility.GetUserRole().ToUpper() == "GUEST")
            {
                if (scheduledReports.OverWriteFileName)
                {
                    throw new ArgumentException("OverWriteFileName should be selecte for Guest user.");
                }

                if (scheduledReports.EmailAddresses == null || scheduledReports.EmailAddresses.Count == 0)
                {
                    throw new ArgumentException("EmailAddresses should be entered for Guest user.");
                }
            }
        }

        #endregion
    }
}
