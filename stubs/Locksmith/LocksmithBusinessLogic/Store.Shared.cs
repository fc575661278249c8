// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic
{
    /// <summary>
    /// The tables that several managers share; all by ID, touched only under <see cref="Sync"/>.
    /// </summary>
    public static partial class Store
    {
        /// <summary>
        /// The built-in group that holds every device.
        /// </summary>
        public static readonly Guid AllDevicesGroupId = new Guid("00000000-0000-0000-0000-00000000a11d");

        public const string AllDevicesGroupName = "All Devices Group";

        static Store()
        {
            Groups[AllDevicesGroupId] = new LSGroupVO { ID = AllDevicesGroupId, Name = AllDevicesGroupName };
            GroupDevices[AllDevicesGroupId] = new HashSet<Guid>();
        }

        public static readonly Dictionary<Guid, DeviceVO> Devices = new Dictionary<Guid, DeviceVO>();

        public static readonly Dictionary<Guid, LSGroupVO> Groups = new Dictionary<Guid, LSGroupVO>();

        /// <summary>
        /// Device IDs of each group (the "all devices" group holds every device).
        /// </summary>
        public static readonly Dictionary<Guid, HashSet<Guid>> GroupDevices = new Dictionary<Guid, HashSet<Guid>>();

        /// <summary>
        /// Every job: discovery, assessment, assessment and remediation, verify.
        /// </summary>
        public static readonly Dictionary<Guid, ScheduledTaskVO> Tasks = new Dictionary<Guid, ScheduledTaskVO>();

        public static readonly Dictionary<Guid, PolicyVO> Policies = new Dictionary<Guid, PolicyVO>();

        public static readonly Dictionary<Guid, ScheduledReportsVO> ScheduledReports = new Dictionary<Guid, ScheduledReportsVO>();
    }
}
