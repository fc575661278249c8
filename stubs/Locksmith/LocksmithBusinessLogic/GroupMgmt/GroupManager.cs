// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.GroupMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects;
using Common;
using LocksmithBusinessLogic.DeviceMgmt;
using LocksmithCore;

namespace LocksmithBusinessLogic.GroupMgmt
{
    /// <summary>
    /// Device groups in a tree (ParentID; Guid.Empty at the top) with unique names. The built-in
    /// "All Devices Group" holds every device and cannot be changed. Auto-group criteria are kept
    /// as given; members are the devices added.
    /// </summary>
    public class GroupManager : IGroupManager
    {
        public LSGroupVO AddGroup(LSGroupVO group)
        {
            lock (Store.Sync)
            {
                var stored = new LSGroupVO { ID = Guid.NewGuid() };
                Set(stored, group);
                Store.Groups[stored.ID] = stored;
                Store.GroupDevices[stored.ID] = new HashSet<Guid>();
                return View(stored.ID);
            }
        }

        public IEnumerable<LSGroupVO> GetGroups()
        {
            lock (Store.Sync)
            {
                return Store.Groups.Keys.Select(View).OrderBy(g => g.ID != Store.AllDevicesGroupId).ThenBy(g => g.Name).ToList();
            }
        }

        public LSGroupVO GetGroup(Guid id)
        {
            lock (Store.Sync)
            {
                return View(Find(id).ID);
            }
        }

        public void UpdateGroup(Guid id, LSGroupVO group)
        {
            lock (Store.Sync)
            {
                Set(Changeable(id), group);
            }
        }

        /// <summary>
        /// Deletes the group and its sub-groups; their devices stay.
        /// </summary>
        public void DeleteGroup(Guid id)
        {
            lock (Store.Sync)
            {
                foreach (var groupId in Subtree(Changeable(id).ID))
                {
                    Store.Groups.Remove(groupId);
                    Store.GroupDevices.Remove(groupId);
                }
            }
        }

        public void AddDevicesToGroup(Guid groupId, List<Guid> deviceIds)
        {
            lock (Store.Sync)
            {
                Find(groupId);
                Store.GroupDevices[groupId].UnionWith(DeviceManager.Find(deviceIds).Select(d => d.ID));
            }
        }

        public void RemoveDevicesFromGroup(Guid groupId, List<Guid> deviceIds, bool removeFromChildrenGroups)
        {
            lock (Store.Sync)
            {
                Changeable(groupId);
                var devices = DeviceManager.Find(deviceIds).Select(d => d.ID).ToList();
                foreach (var id in removeFromChildrenGroups ? Subtree(groupId) : new List<Guid> { groupId })
                {
                    Store.GroupDevices[id].ExceptWith(devices);
                }
            }
        }

        public GroupFilterMetadata GetGroupFilterMetaData()
        {
            return new GroupFilterMetadata
            {
                SupportedOperators = Enum.GetValues(typeof(FilterOperator)).Cast<FilterOperator>().ToList(),
                SupportedOptions = Enum.GetValues(typeof(GroupFilterOption)).Cast<GroupFilterOption>().ToList(),
                GroupFilterProperties = Enum.GetValues(typeof(FilterProperty)).Cast<FilterProperty>().Select(p => new GroupFilterProperty
                {
                    Name = p,
                    Type = FilterValueType.String,
                    SupportedFunctions = Enum.GetValues(typeof(FilterFunction)).Cast<FilterFunction>().ToList(),
                    SupportedValues = new List<string>()
                }).ToList()
            };
        }

        /// <summary>
        /// A copy of a stored group with its parent's name and its member devices (call under Store.Sync).
        /// </summary>
        internal static LSGroupVO View(Guid id)
        {
            var stored = Store.Groups[id];
            LSGroupVO parent;
            Store.Groups.TryGetValue(stored.ParentID, out parent);
            var view = new LSGroupVO
            {
                ID = stored.ID,
                Name = stored.Name,
                GroupType = stored.GroupType,
                ParentID = stored.ParentID,
                ParentName = parent == null ? null : parent.Name,
                IsAutoGroup = stored.IsAutoGroup,
                GroupFilterCriteria = stored.GroupFilterCriteria
            };
            view.FilterVO.GroupID = id;
            view.FilterVO.GroupName = stored.Name;
            foreach (var deviceId in Store.GroupDevices[id])
            {
                view.FilterVO.DeviceIDs[deviceId] = new DBNodeIdenityVO(deviceId);
            }

            return view;
        }

        /// <summary>
        /// The stored group of the ID; throws ExceptionNotFound for an unknown one (call under Store.Sync).
        /// </summary>
        internal static LSGroupVO Find(Guid id)
        {
            LSGroupVO group;
            if (!Store.Groups.TryGetValue(id, out group))
            {
                throw new ExceptionNotFound("No group with ID " + id);
            }

            return group;
        }

        private static LSGroupVO Changeable(Guid id)
        {
            var group = Find(id);
            if (id == Store.AllDevicesGroupId)
            {
                throw new ExceptionInvalidOperation("The " + Store.AllDevicesGroupName + " cannot be changed.");
            }

            return group;
        }

        /// <summary>
        /// The group and all groups below it.
        /// </summary>
        private static List<Guid> Subtree(Guid id)
        {
            var ids = new List<Guid> { id };
            for (int i = 0; i < ids.Count; i++)
            {
                ids.AddRange(Store.Groups.Values.Where(g => g.ParentID == ids[i] && g.ID != ids[i]).Select(g => g.ID));
            }

            return ids;
        }

        /// <summary>
        /// Takes name, parent and auto-group criteria, checking the name is unique and the parent
        /// exists and is not the group itself or below it.
        /// </summary>
        private static void Set(LSGroupVO stored, LSGroupVO group)
        {
            if (group == null || string.IsNullOrWhiteSpace(group.Name))
            {
                throw new ArgumentException("A group needs a name.");
            }

            var name = group.Name.Trim();
            if (Store.Groups.Values.Any(g => g.ID != stored.ID && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ExceptionDuplicateName("A group named \"" + name + "\" already exists.");
            }

            if (group.ParentID != Guid.Empty && Subtree(stored.ID).Contains(Find(group.ParentID).ID))
            {
                throw new ArgumentException("A group cannot be placed under itself.");
            }

            stored.Name = name;
            stored.ParentID = group.ParentID;
            stored.IsAutoGroup = group.IsAutoGroup;
            stored.GroupType = group.IsAutoGroup ? GroupType.Dynamic : GroupType.Static;
            stored.GroupFilterCriteria = group.GroupFilterCriteria;
        }
    }
}
