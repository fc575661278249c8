// Stand-in for the product's BusinessObjects library, written from its callers in src/.
namespace BusinessObjects
{
    /// <summary>
    /// Credentials for a device or the global default: the values, and per protocol whether
    /// the request updates it.
    /// </summary>
    public class LSCredential
    {
        public CredentialsVO CredentialsVO { get; set; } = new CredentialsVO();
        public bool UpdateFlagAdminPassword { get; set; }
        public bool UpdateFlagBootloaderPassword { get; set; }
        public bool UpdateFlagPjlPassword { get; set; }
        public bool UpdateFlagSystemPassword { get; set; }
        public bool UpdateFlagSnmpV1GetCommunityName { get; set; }
        public bool UpdateFlagSnmpV1SetCommunityName { get; set; }
        public bool UpdateFlagSnmpV3UserName { get; set; }
        public bool UpdateFlagSnmpV3AuthenticationPassword { get; set; }
        public bool UpdateFlagSnmpV3AuthenticationProtocol { get; set; }
        public bool UpdateFlagSnmpV3PrivacyPassword { get; set; }
        public bool UpdateFlagSnmpV3PrivacyProtocol { get; set; }
    }

    public class CredentialsSetRequestVO : LSCredential
    {
    }

    /// <summary>Credential values per protocol, and whether each is set.</summary>
    public class CredentialsVO
    {
        public string AdminPassword { get; set; }
        public bool FlagAdminPasswordSet { get; set; }
        public string BootloaderPassword { get; set; }
        public bool FlagBootloaderPasswordSet { get; set; }
        public string PjlPassword { get; set; }
        public bool FlagPjlPasswordSet { get; set; }
        public string FileSystemPassword { get; set; }
        public bool FlagFileSystemPasswordSet { get; set; }
        public string SnmpV1GetCommunityName { get; set; }
        public bool FlagSnmpV1GetCommunityNameSet { get; set; }
        public string SnmpV1SetCommunityName { get; set; }
        public bool FlagSnmpV1SetCommunityNameSet { get; set; }
        public string SnmpV3UserName { get; set; }
        public bool FlagSnmpV3UserNameSet { get; set; }
        public string SnmpV3AuthenticationPassword { get; set; }
        public bool FlagSnmpV3AuthenticationPasswordSet { get; set; }
        public Common.LSSnmpV3AuthenticationProtocolType SnmpV3AuthenticationProtocol { get; set; }
        public bool FlagSnmpV3AuthenticationProtocolSet { get; set; }
        public string SnmpV3PrivacyPassword { get; set; }
        public bool FlagSnmpV3PrivacyPasswordSet { get; set; }
        public Common.LSSnmpV3PrivacyProtocolType SnmpV3PrivacyProtocol { get; set; }
        public bool FlagSnmpV3PrivacyProtocolSet { get; set; }
    }
}
