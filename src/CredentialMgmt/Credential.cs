namespace IXVEVO.Selbelia.Web.CredentialMgmt
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using global::Common;
    using global::LocksmithCore.CredentialMgmt;

    /// <summary>
    /// Class defining a credential.
    /// </summary>
    [DataContract]
    public class Credential
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        [DataMember(Order = 1)]
        public Guid ID { get; internal set; }
        
        /// <summary>
        /// Gets or sets the EWS credential.
        /// </summary>
        [DataMember(Order = 2)]
        public EwsDeviceCredential Ewscredential { get; set; }

        /// <summary>
        /// Gets or sets the Snmp V1 read community credential.
        /// </summary>
        [DataMember(Order = 3)]
        public SnmpV1ReadCommunityDeviceCredential SnmpV1ReadCommunityDevicecredential { get; set; }

        /// <summary>
        /// Gets or sets the Snmp V1 read-write community credential.
        /// </summary>
        [DataMember(Order = 4)]
        public SnmpV1ReadWriteCommunityDeviceCredential SnmpV1ReadWriteCommunityDeviceCredential { get; set; }

        /// <summary>
        /// Gets or sets the Snmp V3 credential.
        /// </summary>
        [DataMember(Order = 5)]
        public SnmpV3DeviceCredential SnmpV3Devicecredential { get; set; }

        /// <summary>
        /// Gets or sets the boot loader credential.
        /// </summary>
        [DataMember(Order = 6)]
        public BootLoaderCredential BootLoadercredential { get; set; }

        /// <summary>
        /// Gets or sets the file system credential.
        /// </summary>
        [DataMember(Order = 7)]
        public FileSystemCredential FileSystemcredential { get; set; }

        /// <summary>
        /// Gets or sets the PJL credential.
        /// </summary>
        [DataMember(Order = 8)]
        public PJLCredential Pjlcredential { get; set; }
    }

    /// <summary>
    /// Class defining a credential.
    /// </summary>
    [DataContract]
    public class EwsDeviceCredential
    {
        /// <summary>
        /// Gets or sets the Password.
        /// </summary>
        [DataMember(Order = 1)]
        [StringLength(256)]
        public string Password { internal get; set; }

        /// <summary>
        /// Gets a Boolean indicating whether a password is set.
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsPasswordSet { get; set; }

        /// <summary>
        /// Gets a value indicating whether the IsPasswordUpdated.
        /// </summary>
        [DataMember(Order = 3)]
        public bool IsPasswordUpdated { internal get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        [DataMember(Order = 4)]
        public LSCredentialStatus Status { get; internal set; }
    }

    /// <summary>
    /// Class defining a credential.
    /// </summary>
    [DataContract]
    public class PJLCredential
    {
        /// <summary>
        /// Gets or sets the Password.
        /// </summary>
        [StringLength(256)]
        [DataMember(Order = 1)]
        public string Password { internal get; set; }

        /// <summary>
        /// Gets a Boolean indicating whether a password is set.
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsPasswordSet { get; set; }

        /// <summary>
        /// Gets a value indicating whether the IsPasswordUpdated.
        /// </summary>
        [DataMember(Order = 3)]
        public bool IsPasswordUpdated { internal get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        [DataMember(Order = 4)]
        public LSCredentialStatus Status { get; internal set; }
    }

    /// <summary>
    /// Class defining a credential.
    /// </summary>
    [DataContract]
    public class BootLoaderCredential
    {        
        /// <summary>
        /// Gets or sets the Password.
        /// </summary>
        [DataMember(Order = 1)]
        [StringLength(256)]
        public string Password { internal get; set; }

        /// <summary>
        /// Gets a Boolean indicating whether a password is set.
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsPasswordSet { get; set; }

        /// <summary>
        /// Gets a value indicating whether the IsPasswordUpdated.
        /// </summary>
        [DataMember(Order = 3)]
        public bool IsPasswordUpdated { internal get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        [DataMember(Order = 4)]
        public LSCredentialStatus Status { get; internal set; }
    }

    /// <summary>
    /// FileSystem credential
    /// </summary>
    [DataContract]
    public class FileSystemCredential
    {
        /// <summary>
        /// Gets or sets the Password.
        /// </summary>
        [DataMember(Order = 1)]
        [StringLength(256)]
        public string Password { internal get; set; }

        /// <summary>
        /// Gets a Boolean indicating whether a password is set.
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsPasswordSet { get; set; }

        /// <summary>
        /// Gets a value indicating whether the IsPasswordUpdated.
        /// </summary>
        [DataMember(Order = 3)]
        public bool IsPasswordUpdated { internal get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        [DataMember(Order = 4)]
        public LSCredentialStatus Status { get; internal set; }
    }

    /// <summary>
    /// Class defining a snmp credential.
    /// </summary>
    [DataContract]
    public class SnmpV1ReadCommunityDeviceCredential
    {
        /// <summary>
        /// Gets or sets the Read Only Community Name.
        /// </summary>
        [DataMember(Order = 1)]
        [StringLength(512)]
        public string ReadCommunityName { internal get; set; }

        /// <summary>
        /// Gets a Boolean indicating whether a Read Only Community Name is set.
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsSnmpV1GetCommunityNameSet { get; set; }

        /// <summary>
        /// Gets a value indicating whether the IsReadCommunityNameUpdated.
        /// </summary>
        [DataMember(Order = 3)]
        public bool IsSnmpV1GetCommunityNameUpdated { internal get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        [DataMember(Order = 4)]
        public LSCredentialStatus Status { get; internal set; }
    }

    /// <summary>
    /// Class defining a snmp credential.
    /// </summary>
    [DataContract]
    public class SnmpV1ReadWriteCommunityDeviceCredential
    {
        /// <summary>
        /// Gets or sets the Read-Write Community Name.
        /// </summary>
        [DataMember(Order = 1)]
        [StringLength(512)]
        public string ReadWriteCommunityName { internal get; set; }

        /// <summary>
        /// Gets a Boolean indicating whether a Read-Write Community Name is set.
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsSnmpV1SetCommunityNameSet { get; set; }

        /// <summary>
        /// Gets a value indicating whether the IsReadWriteCommunityNameUpdated.
        /// </summary>
        [DataMember(Order = 3)]
        public bool IsSnmpV1SetCommunityNameSetUpdated { internal get; set; }

        /// <summary>
        /// Gets the credential status.
        /// </summary>
        [DataMember(Order = 4)]
        public LSCredentialStatus Status { get; internal set; }
    }
}
