/*
 * Web model for Instant On settings: whether the feature is on, how devices authenticate, and
 * which policy and automatic remediation apply. InstantOnSettingsValidation reads these fields
 * together when the feature is being enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Common;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    [DataContract]
    public class InstantOnSettings
    {
        [DataMember]
        public Guid Id { get; internal set; }

        /// <summary>
        /// Nullable and Required, so an omitted value fails model validation. Checks on the other
        /// fields run only when this is true.
        /// </summary>
        [Required(ErrorMessage = "EnableInstantOn is required field and its value should be boolean.")]
        [DataMember]
        public bool? EnableInstantOn { get; set; }

        [DataMember]
        public HdapAuthenticationMode AuthenticationMode { get; set; }

        [StringLength(256)]
        [DataMember]
        public string CertificateThumbprint { get; set; }

        [DataMember]
        public bool UseDeviceSerialNumberList { get; set; }

        [DataMember]
        public List<string> DeviceSerialNumbers { get; set; }

        [DataMember]
        public bool EnableAutomaticRemediation { get; set; }

        [DataMember]
        public Guid PolicyId { get; set; }
    }
}
