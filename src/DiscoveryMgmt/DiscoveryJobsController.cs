/*
 * Receives discovery-job requests over HTTP and hands them to the business layer. Post checks that
 * the body is present, converts it with DiscoveryExtensions into a scheduled-task object and
 * passes that to the injected discovery manager's AddDevice. It then writes the returned ID back
 * into the request object and returns that same object. Put converts the update details the same
 * way and saves them through a TaskManager, tagged with the current user and client ID.
 * DiscoveryJob is the request shape, and validation attributes read its DiscoveryType to decide
 * which IP fields apply.
 */
namespace IXVEVO.Selbelia.Web.DiscoveryMgmt
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Web.Http;

    using global::Common;


    using Microsoft.Practices.Unity.Utility;

    public class DiscoveryJobsController : ApiController
    {
        private readonly LocksmithBusinessLogic.DiscoveryMgmt.IDiscoveryManager discoveryManager;

        public DiscoveryJobsController(LocksmithBusinessLogic.DiscoveryMgmt.IDiscoveryManager discoveryManager)
        {
            this.discoveryManager = discoveryManager;
        }

        [HttpPost]
        [PublicApi]
        [Route("api/v1/discoveryJobs")]
        public DiscoveryJob Post(DiscoveryJob discovery)
        {
            Guard.ArgumentNotNull(discovery, "DiscoveryObject");

            var discoveryTask = DiscoveryExtensions.ConvertToScheduledTaskVO(discovery);
            var newDiscovery = this.discoveryManager.AddDevice(discoveryTask);
            // DiscoveryJobId has an internal setter, so a client cannot supply it; it is filled
            // only here, from the ID the manager assigned.
            discovery.DiscoveryJobId = newDiscovery.ID;

            return discovery;
        }

        [HttpPut]
        [Route("api/v1/discoveryJobs/{id:guid}")]
        public void Put(Guid id, DiscoveryJobUpdateDetails discoveryJobDetails)
        {
            Guard.ArgumentNotNull(discoveryJobDetails, "discoveryJobDetails");

            // The injected discovery manager is not used here; a new TaskManager is created on
            // each call.
            LocksmithBusinessLogic.TaskMgmt.ITaskManager taskManager = new LocksmithBusinessLogic.TaskMgmt.TaskManager();
            var scheduledTask = DiscoveryExtensions.ToScheduledTaskVo(discoveryJobDetails);
            taskManager.Update(id, scheduledTask, Utility.GetUser(), Utility.GetClientID());
        }
    }

    [DataContract]
    public class DiscoveryJob
    {
        [DataMember]
        public Guid DiscoveryJobId { get; internal set; }

        [DataMember]
        public Guid GroupId { get; set; }

        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public DiscoveryTaskType DiscoveryType { get; set; }

        /// <summary>
        /// "DiscoveryType" names the property whose value decides whether this list is checked;
        /// only IPList jobs require it.
        /// </summary>
        [ValidateIPAddresses("DiscoveryType")]
        [DataMember]
        public List<string> IpAddresses { get; set; }

        [DataMember]
        public int Hops { get; set; }

        /// <summary>
        /// Both names are read by reflection: the first gives the job type, the second supplies the
        /// end address checked against this start address.
        /// </summary>
        [ValidateIPAddressRange("DiscoveryType", "EndIPRange")]
        [DataMember]
        public string StartIPRange { get; set; }

        [DataMember]
        public string EndIPRange { get; set; }

        [Required]
        [RegularExpression("^(?!(.*[<>{}\"'\\\\/])).*$")]
        [DataMember]
        public string DiscoveryJobName { get; set; }
    }
}
