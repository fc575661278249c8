// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DiscoveryMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BusinessObjects;
using Common;

namespace LocksmithBusinessLogic.DiscoveryMgmt
{
    /// <summary>
    /// Stores a discovery job and adds a device for each listed address not yet known. Nothing talks
    /// to the printers, so the devices stay not assessed and carry no information.
    /// </summary>
    public class DiscoveryManager : IDiscoveryManager
    {
        /// <summary>
        /// The web validator's limit (a class B network less its two reserved addresses).
        /// </summary>
        private const int MaxRangeSize = 65534;

        public ScheduledTaskVO AddDevice(ScheduledTaskVO discoveryTask)
        {
            if (discoveryTask == null)
            {
                throw new ArgumentNullException("discoveryTask");
            }

            var addresses = Addresses(discoveryTask.DiscoveryVO);
            lock (Store.Sync)
            {
                var groupId = discoveryTask.DiscoveryVO.GroupID;
                if (groupId != Guid.Empty)
                {
                    GroupMgmt.GroupManager.Find(groupId);
                }

                var known = Store.Devices.Values.GroupBy(d => d.IPAddress ?? string.Empty).ToDictionary(g => g.Key, g => g.First());
                discoveryTask.ID = Guid.NewGuid();
                discoveryTask.Status = "Completed";
                discoveryTask.LastRunDate = DateTime.Now;
                Store.Tasks[discoveryTask.ID] = discoveryTask;
                foreach (var address in addresses)
                {
                    DeviceVO device;
                    if (!known.TryGetValue(address, out device))
                    {
                        device = new DeviceVO
                        {
                            ID = Guid.NewGuid(),
                            IPAddress = address,
                            Name = address,
                            CreationTime = DateTime.Now,
                            IsNewDevice = true,
                            UIAssessmentStatus = UIAssessmentStatus.NotAssessed,
                            UIDeviceStatusExtended = UIDeviceStatusExtended.OnlineNoInfo,
                            ConnectivityStatus = ConnectivityStatus.NoInformation
                        };
                        device.ServerRefVO.ServerName = Environment.MachineName;
                        Store.Devices[device.ID] = device;
                        Store.GroupDevices[Store.AllDevicesGroupId].Add(device.ID);
                    }

                    HashSet<Guid> members;
                    if (Store.GroupDevices.TryGetValue(groupId, out members))
                    {
                        members.Add(device.ID);
                    }
                }
            }

            return discoveryTask;
        }

        /// <summary>
        /// The addresses of an address list or of a start/end range; a subnet would be walked on the
        /// network, which is not performed.
        /// </summary>
        private static List<string> Addresses(DiscoveryVO discovery)
        {
            switch (discovery.DiscoveryType)
            {
                case DiscoveryTaskType.IPList:
                case DiscoveryTaskType.IP:
                    return (discovery.IPAddresses ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(a => a.Trim()).Where(a => a.Length > 0).Distinct().ToList();
                case DiscoveryTaskType.StartEndIPRange:
                case DiscoveryTaskType.IPRange:
                    uint start = ToNumber(discovery.StartIPRange), end = ToNumber(discovery.EndIPRange);
                    if (end < start || end - start >= MaxRangeSize)
                    {
                        throw new ArgumentException("The address range is empty or larger than " + MaxRangeSize + " addresses.");
                    }

                    var range = new List<string>();
                    for (ulong n = start; n <= end; n++)
                    {
                        var bytes = BitConverter.GetBytes((uint)n);
                        Array.Reverse(bytes);
                        range.Add(new IPAddress(bytes).ToString());
                    }

                    return range;
                default:
                    return new List<string>();
            }
        }

        private static uint ToNumber(string address)
        {
            IPAddress ip;
            if (address == null || !IPAddress.TryParse(address.Trim(), out ip) || ip.GetAddressBytes().Length != 4)
            {
                throw new ArgumentException("Not an IPv4 address: " + address);
            }

            var bytes = ip.GetAddressBytes();
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }
    }
}
