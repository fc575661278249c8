// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.GroupMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.GroupMgmt
{
    public class GroupManager : IGroupManager
    {
        public LSGroupVO AddGroup(LSGroupVO group)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<LSGroupVO> GetGroups()
        {
            throw new NotImplementedException();
        }

        public LSGroupVO GetGroup(Guid id)
        {
            throw new NotImplementedException();
        }

        public void UpdateGroup(Guid id, LSGroupVO group)
        {
            throw new NotImplementedException();
        }

        public void DeleteGroup(Guid id)
        {
            throw new NotImplementedException();
        }

        public void AddDevicesToGroup(Guid groupId, List<Guid> deviceIds)
        {
            throw new NotImplementedException();
        }

        public void RemoveDevicesFromGroup(Guid groupId, List<Guid> deviceIds, bool removeFromChildrenGroups)
        {
            throw new NotImplementedException();
        }

        public GroupFilterMetadata GetGroupFilterMetaData()
        {
            throw new NotImplementedException();
        }
    }
}
