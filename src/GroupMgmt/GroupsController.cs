using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Web.Http;

using BusinessObjects;
using Common;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.GroupMgmt;
using Microsoft.Practices.Unity.Utility;

namespace IXVEVO.Selbelia.Web.GroupMgmt
{
    /// <summary>
    /// All operations with a group in POST require permission [ManageGroups]
    /// </summary>
    public class GroupsController : ApiController
    {
        /// <summary>
        /// Set once by the injected constructor and never reassigned, so each request uses the
        /// manager it was built with.
        /// </summary>
        private readonly IGroupManager groupManager;

        /// <summary>
        /// c'tor is called for each request
        /// </summary>
        /// <param name="groupManager">injected</param>
        public GroupsController(IGroupManager groupManager)
        {
            this.groupManager = groupManager;
        }

        /// <summary>
        /// Add a new group with the given name to the group heirarchy
        /// in the provided parent group
        /// </summary>
        /// <param name="group">group to add</param>
        /// <returns>The newly added group</returns>
        [PublicApi]
        [HttpPost]
        [Route("api/v1/groups")]
        public Group Post(Group group)
        {
            // Name must be non-null and non-empty before conversion. ToLSGroupVO copies only Name,
            // ParentGroupId, IsAutoGroup and filterCriteria, so any Id or counts in the request
            // body are dropped.
            Guard.ArgumentNotNull(group, "group");
            Guard.ArgumentNotNullOrEmpty(group.Name, "group.Name");

            // The value returned by the manager, not the request, is sent back, so the caller sees
            // whatever ID and parent name the manager filled in.
            var lsGroupVO = groupManager.AddGroup(group.ToLSGroupVO());

            return lsGroupVO.ToWebGroup();
        }

        /// <summary>
        /// Add devices to the specified group
        /// </summary>
        /// <param name="id">specified group</param>
        /// <param name="devices">list of device guids</param>
        [PublicApi]
        [HttpPost]
        [Route("api/v1/groups/{id}/devices")]
        public void AddDevicesToGroup(Guid id, IEnumerable<Guid> devices)
        {
            // ToList materializes the sequence once before it reaches the manager. An empty list
            // passes the guard.
            Guard.ArgumentNotNull(devices, "devices");

            groupManager.AddDevicesToGroup(id, devices.ToList());
        }


        /// <summary>
        /// Returns all the groups in the system
        /// RequirePermission CheckSoftwarePermissionAssigment
        /// In policy service, temporarily set to allow any authenticated user to get agent SDK key.
        /// </summary>
        /// <returns>All groups in the system</returns>
        [PublicApi]
        [HttpGet]
        [Route("api/v1/groups")]
        [RequirePermission(PermissionsType.CheckSoftwarePermissionAssigment)]
        public IEnumerable<Group> Get()
        {
            var groups = groupManager.GetGroups();

            // Select is deferred, so ToWebGroup runs while the response is serialized. A null
            // group in the result throws at that point.
            return groups.Select(group => group.ToWebGroup());
        }

        /// <summary>
        /// Returns a group in the system associated with the 'id' provided
        /// </summary>
        /// <param name="id">group id</param>
        /// <returns>A group in the system associated with the 'id'</returns>
        [Route("api/v1/groups/{id:guid}")]
        [PublicApi]
        [HttpGet]
        public Group Get(Guid id)
        {
            // If GetGroup returns null, the guard in ToWebGroup throws instead of returning an
            // empty body.
            var lsGroupVO = groupManager.GetGroup(id);

            return lsGroupVO.ToWebGroup();
        }

        /// <summary>
        /// The route id is the only identity used for the update, because ToLSGroupVO does not copy
        /// an Id from the body.
        /// </summary>
        [Route("api/v1/groups/{id:guid}")]
        [PublicApi]
        [HttpPut]
        public void Put(Guid id, Group updatedGroup)
        {
            Guard.ArgumentNotNull(updatedGroup, "group");
            groupManager.UpdateGroup(id, updatedGroup.ToLSGroupVO());
        }

        [PublicApi]
        [Route("api/v1/groups/{id:guid}")]
        [HttpDelete]
        public void Delete(Guid id)
        {
            groupManager.DeleteGroup(id);
        }

        /// <summary>
        /// Remove the specified group associated with a specified device
        /// </summary>
        /// <param name="id">group id</param>
        /// <param name="devices">list of device ids</param>
        [PublicApi]
        [Route("api/v1/groups/{id}/devices")]
        [HttpDelete]
        public void RemoveDevicesFromGroup(Guid id, RemoveDevice devices)
        {
            Guard.ArgumentNotNull(devices, "devices");

            groupManager.RemoveDevicesFromGroup(id, devices.DeviceIds, devices.RemoveFromChildrenGroups);
        }

        /// <summary>
        /// Get all the filter related metadata
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("api/v1/groups/filterMetadata")]
        public GroupFilterMetadata GetGroupFilterMetadata()
        {
            // Without PublicApi, OptInApiExplorer hides this action unless
            // IncludeNonPublicApiInApiExplorer is set.
            var groupFilterMetadataBL = groupManager.GetGroupFilterMetaData();
            return groupFilterMetadataBL.ToWebGroupFilterMetadata();
        }
    }

    /// <summary>
    /// Maps between the web Group and the business LSGroupVO. Fields not listed in each initializer
    /// do not cross the boundary.
    /// </summary>
    public static class GroupsExtensions
    {
        public static LSGroupVO ToLSGroupVO(this Group group)
        {
            // There is no null check here. Callers guard the group before converting it.
            var lsGroupVO = new LSGroupVO
            {
                Name = group.Name,
                ParentID = group.ParentGroupId,
                IsAutoGroup = group.IsAutoGroup,
                GroupFilterCriteria = group.filterCriteria
            };

            return lsGroupVO;
        }

        /// <summary>
        /// Convert from the BL group to Web group
        /// </summary>
        /// <param name="lsGroupVO">BL group to convert</param>
        /// <returns>Converted web group</returns>
        public static Group ToWebGroup(this LSGroupVO lsGroupVO)
        {
            Guard.ArgumentNotNull(lsGroupVO, "lsGroupVO");

            // DevicesCount reads FilterVO.DeviceIDs.Count, so every group from the manager must
            // carry a non-null FilterVO with a non-null DeviceIDs.
            var group = new Group
            {
                Id = lsGroupVO.ID,
                Name = lsGroupVO.Name,
                GroupType = lsGroupVO.GroupType,
                ParentGroupId = lsGroupVO.ParentID,
                ParentGroupName = lsGroupVO.ParentName,
                DevicesCount = lsGroupVO.FilterVO.DeviceIDs.Count,
                IsAutoGroup = lsGroupVO.IsAutoGroup,
                filterCriteria = lsGroupVO.GroupFilterCriteria
            };
            return group;
        }

        /// <summary>
        /// Converts from business logic layer to web layer
        /// </summary>
        public static GroupFilterMetadata ToWebGroupFilterMetadata(this LocksmithBusinessLogic.GroupMgmt.GroupFilterMetadata groupFilterMetadata)
        {
            Guard.ArgumentNotNull(groupFilterMetadata, "groupFilterMetadata");

            var groupFilterMetadataWeb = new GroupFilterMetadata();

            // Operators and options are copied into new lists rather than reusing the lists from
            // the business object.
            groupFilterMetadataWeb.SupportedOperators = new List<FilterOperator>(groupFilterMetadata.SupportedOperators);
            groupFilterMetadataWeb.SupportedOptions = new List<GroupFilterOption>(groupFilterMetadata.SupportedOptions);

            // ForEach requires GroupFilterProperties to be a non-null List. It appends to the list
            // created by the GroupFilterMetadata constructor.
            groupFilterMetadata.GroupFilterProperties.ForEach(item =>
            {
                groupFilterMetadataWeb.GroupFilterProperties.Add(new GroupFilterProperty()
                {
                    Name = item.Name,
                    SupportedFunctions = item.SupportedFunctions,
                    SupportedValues = item.SupportedValues,
                    Type = item.Type
                });
            });

            return groupFilterMetadataWeb;
        }
    }

    [DataContract]
    public class RemoveDevice
    {
        public RemoveDevice()
        {
            // DeviceIds starts empty, so an instance built through this constructor never has a
            // null list.
            DeviceIds = new List<Guid>();
        }

        /// <summary>
        /// List of Device Ids
        /// </summary>
        [DataMember]
        public List<Guid> DeviceIds { get; set; }

        /// <summary>
        /// flag indicating whether to remove devices to from the subgroups too
        /// </summary>
        [DataMember]
        public bool RemoveFromChildrenGroups { get; set; }
    }
}
