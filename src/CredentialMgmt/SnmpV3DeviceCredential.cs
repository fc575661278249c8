/*
 * Carries the SNMPv3 part of a web Credential and is used by both ToWebCredential and
 * ToLSCredential. Each field comes as a value, an Is...Set flag and an Is...Updated marker, and
 * ToLSCredential copies a value only when its marker is true. The user name, both passwords and
 * their Updated markers have internal getters, so code outside this assembly can assign them but
 * not read them.
 */
using System.Runtime.Serialization;
using Common;
using System.ComponentModel.DataAnnotations;

namespace IXVEVO.Selbelia.Web.CredentialMgmt
{
    [DataContract]
    public class SnmpV3DeviceCredential
    {
        /// <summary>
        /// StringLength is a data-annotation limit checked by model validation; the setter itself
        /// does not enforce it.
        /// </summary>
        [DataMember(Order = 1)]
        [StringLength(256)]
        public string UserName { internal get; set; }

        [DataMember(Order = 2)]
        public bool IsSnmpV3UserNameSet { get; set; }

        [DataMember(Order = 3)]
        public bool IsSnmpV3UserNameUpdated { internal get; set; }

        [DataMember(Order = 4)]
        [StringLength(512)]
        public string AuthenticationPassword { internal get; set; }

        [DataMember(Order = 5)]
        public bool IsSnmpV3AuthenticationPasswordSet { get; set; }

        [DataMember(Order = 6)]
        public bool IsSnmpV3AuthenticationPasswordUpdated { internal get; set; }
        /// <summary>
        /// The protocol types and their markers have public getters, unlike the password fields.
        /// </summary>
        [DataMember(Order = 7)]
        public LSSnmpV3AuthenticationProtocolType AuthenticationProtocolType { get; set; }

        [DataMember(Order = 8)]
        public bool IsSnmpV3AuthenticationProtocolSet { get; set; }

        [DataMember(Order = 9)]
        public bool IsSnmpV3AuthenticationProtocolUpdated { get; set; }

        [DataMember(Order = 10)]
        [StringLength(512)]
        public string PrivacyPassword { internal get; set; }

        [DataMember(Order = 11)]
        public bool IsSnmpV3PrivacyPasswordSet { get; set; }

        [DataMember(Order = 12)]
        public bool IsSnmpV3PrivacyPasswordUpdated { internal get; set; }

        [DataMember(Order = 13)]
        public LSSnmpV3PrivacyProtocolType PrivacyProtocolType { get; set; }

        [DataMember(Order = 14)]
        public bool IsSnmpV3PrivacyProtocolSet { get; set; }

        [DataMember(Order = 15)]
        public bool IsSnmpV3PrivacyProtocolUpdated { get; set; }

        /// <summary>
        /// Only this assembly can assign Status; neither conversion in CredentialExtensions reads
        /// or writes it.
        /// </summary>
        [DataMember(Order = 16)] 
        public LSCredentialStatus Status { get; internal set; }

    }
}
