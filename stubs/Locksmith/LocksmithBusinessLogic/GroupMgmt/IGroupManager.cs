// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.GroupMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.GroupMgmt
{
    public interface IGroupManager
    {
        LSGroupVO AddGroup(LSGroupVO group);

        IEnumerable<LSGroupVO> GetGroups();

        LSGroupVO GetGroup(Guid id);

        void UpdateGroup(Guid id, LSGroupVO group);

        void DeleteGroup(Guid id);

        void AddDevicesToGroup(Guid groupId, List<Guid> deviceIds);

        void RemoveDevicesFromGroup(Guid groupId, List<Guid> deviceIds, bool removeFromChildrenGroups);

        GroupFilterMetadata GetGroupFilterMetaData();
    }
}
