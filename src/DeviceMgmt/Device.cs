/*
 * Summary data contract for one device as the web API returns it in device lists. Its setters are
 * internal, so values are filled inside this assembly, for example by
 * DeviceExtensions.ToWebDeviceList. DeviceDetails extends it with the members whose order numbers
 * are skipped here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using IXVEVO.Selbelia.Web.GroupMgmt;
using Common;
using LocksmithBusinessLogic.DeviceMgmt;
using BusinessObjects;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    [DataContract]
    public class Device
    {
        [DataMember(Order = 1)]
        public Guid Id { get; internal set; }
        [DataMember(Order = 2)]
        public string IPAddress { get; internal set; }
        [DataMember(Order = 3)]
        public string HostName { get; internal set; }
        [DataMember(Order = 4)]
        public string MacAddress { get; internal set; }
        [DataMember(Order = 5)]
        public string Name { get; internal set; }
        [DataMember(Order = 6)]
        public string Model { get; internal set; }
        /// <summary>
        /// Order numbers 7, 9, 12, 14, 24 and 29 to 31 are skipped because DeviceDetails declares
        /// members with those numbers, so new members here must avoid them.
        /// </summary>
        [DataMember(Order = 8)]
        public string NetworkModel { get; internal set; }
        [DataMember(Order = 10)]
        public string SerialNumber { get; internal set; }
        [DataMember(Order = 11)]
        public string DeviceFirmwareVersion { get; internal set; }
        [DataMember(Order = 13)]
        public string NetworkFirmwareVersion { get; internal set; }
        [DataMember(Order = 15)]
        public bool IsInstantOnAutoDiscovered { get; internal set; }
        /// <summary>
        /// Filled from the business layer's creation date (CreatedDate or CreationTime), not from a
        /// separate discovery timestamp.
        /// </summary>
        [DataMember(Order = 16)]
        public DateTime DiscoveryDate { get; internal set; }
        [DataMember(Order = 17)]
        public bool IsAuthorized { get; internal set; }
        [DataMember(Order = 18)]
        public bool IsLicensed { get; internal set; }        
        [DataMember(Order = 19)]
        public UIDeviceStatus DeviceStatus { get; internal set; }
        [DataMember(Order = 20)]
        public UIDeviceStatusExtended DeviceStatusExtended { get; internal set; }
        [DataMember(Order = 21)]
        public LSSupportedStatus DeviceSupportedStatus { get; internal set; }
        [DataMember(Order = 22)]
        public bool HasCredentials { get; internal set; }
        [DataMember(Order = 23)]
        public LSCredentialStatus CredentialStatus { get; internal set; }

        [DataMember(Order = 25)]
        public UIAssessmentStatus AssessmentStatus { get; internal set; }
        [DataMember(Order = 26)]
        public DateTime LastAssessedDate { get; internal set; }
        [DataMember(Order = 27)]
        public string LastAssessedPolicyName { get; internal set; }
        [DataMember(Order = 28)]
        public int NumberOfRecommendations { get; internal set; }

        [DataMember(Order = 32)]
        public bool EnforceSslCertifcateValidation { get; internal set; }
        /// <summary>
        /// Can be null: the list converter assigns it only when the business device carries a group
        /// list, and ToWebDeviceDetails never assigns it.
        /// </summary>
        [DataMember(Order = 33)]
        public List<Group> Groups { get; internal set; }
        [DataMember(Order = 34)]
        public string DeviceHostName { get; internal set; }

        /// <summary>
        /// Built by GetDeviceTags, so it holds exactly one entry, "DeviceState", with value "New"
        /// or "Old"; setTag in DevicesController accepts only that key with "Old".
        /// </summary>
        [DataMember(Order = 35)]
        public IDictionary<string, string> Tags { get; internal set; } 
    }
}
