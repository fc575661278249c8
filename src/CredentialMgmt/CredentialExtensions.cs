/*
 * Converts credential data between the web model Credential and the business request
 * CredentialsSetRequestVO, in both directions. ToWebCredential builds one sub-credential per kind
 * from the VO's flags. It copies whether each secret is set but never a password or community
 * name; only the SNMPv3 part also carries the user name and both protocol types. ToLSCredential
 * goes the other way and copies a section only when that section's Updated marker is true. It
 * throws ArgumentException if an updated secret is null, so untouched sections keep the VO's
 * initial values. The global credentials GET uses the first method, and both PUT endpoints use the
 * second.
 */
using BusinessObjects;
using Microsoft.Practices.Unity.Utility;

namespace IXVEVO.Selbelia.Web.CredentialMgmt
{
    /// <summary>
    /// Stateless mapping helpers: both methods only read their input and build new objects for the
    /// result.
    /// </summary>
    public static class CredentialExtensions
    {
        /// <summary>
        /// method to convert business objects credentialsetrequest to webcredential object
        /// </summary>
        /// <param name="lsCredentialVO"></param>
        /// <returns>WebCredetial Object</returns>
        public static Credential ToWebCredential(this CredentialsSetRequestVO lsCredentialVO)
        {
            // Stays null when the input is null, so a null VO yields a null Credential instead of
            // an exception; ToLSCredential, by contrast, guards its argument.
            Credential result = null;
            if (lsCredentialVO != null)
            {
                // Every block below reads lsCredentialVO.CredentialsVO, so a non-null VO must also
                // have a non-null CredentialsVO, or a NullReferenceException follows.
                result = new Credential();
                // Only the admin flag goes into the web EWS credential; the admin password held in
                // the VO is not copied, and the same holds for the bootloader, PJL and file-system
                // blocks below.
                result.Ewscredential = new EwsDeviceCredential
                {
                    IsPasswordSet = lsCredentialVO.CredentialsVO.FlagAdminPasswordSet
                };

                result.BootLoadercredential = new BootLoaderCredential
                {
                    IsPasswordSet = lsCredentialVO.CredentialsVO.FlagBootloaderPasswordSet
                };

                result.Pjlcredential = new PJLCredential
                {
                    IsPasswordSet = lsCredentialVO.CredentialsVO.FlagPjlPasswordSet
                };

                result.FileSystemcredential = new FileSystemCredential
                {
                    IsPasswordSet = lsCredentialVO.CredentialsVO.FlagFileSystemPasswordSet
                };

                // The SNMPv1 read and read-write parts likewise get only their community-name-set
                // flags, never the names themselves.
                result.SnmpV1ReadCommunityDevicecredential = new SnmpV1ReadCommunityDeviceCredential
                {
                    IsSnmpV1GetCommunityNameSet = lsCredentialVO.CredentialsVO.FlagSnmpV1GetCommunityNameSet
                };

                result.SnmpV1ReadWriteCommunityDeviceCredential = new SnmpV1ReadWriteCommunityDeviceCredential
                {
                    IsSnmpV1SetCommunityNameSet = lsCredentialVO.CredentialsVO.FlagSnmpV1SetCommunityNameSet

                };

                // SNMPv3 is the one part that also exposes values: the user name and the two
                // protocol types travel with the five set flags, while both SNMPv3 passwords stay
                // out.
                result.SnmpV3Devicecredential = new SnmpV3DeviceCredential

                {
                    IsSnmpV3AuthenticationPasswordSet = lsCredentialVO.CredentialsVO.FlagSnmpV3AuthenticationPasswordSet,
                    IsSnmpV3AuthenticationProtocolSet = lsCredentialVO.CredentialsVO.FlagSnmpV3AuthenticationProtocolSet,
                    IsSnmpV3PrivacyPasswordSet = lsCredentialVO.CredentialsVO.FlagSnmpV3PrivacyPasswordSet,
                    IsSnmpV3PrivacyProtocolSet = lsCredentialVO.CredentialsVO.FlagSnmpV3PrivacyProtocolSet,
                    IsSnmpV3UserNameSet = lsCredentialVO.CredentialsVO.FlagSnmpV3UserNameSet, 
                    UserName = lsCredentialVO.CredentialsVO.SnmpV3UserName, 
                    AuthenticationProtocolType = lsCredentialVO.CredentialsVO.SnmpV3AuthenticationProtocol, 
                    PrivacyProtocolType= lsCredentialVO.CredentialsVO.SnmpV3PrivacyProtocol
                };

            }

            return result;
        }

        /// <summary>
        /// method to convert webcredential to business objects credentialsetrequest object
        /// </summary>
        /// <param name="credential"></param>
        /// <returns>CredentialsSetRequestVO Object</returns>
        public static CredentialsSetRequestVO ToLSCredential(this Credential credential)
        {
            // Throws ArgumentNullException for a null credential; individual sub-credentials may
            // still be null and are then skipped.
            Guard.ArgumentNotNull(credential, "credential");

            // Fields are written straight into result.CredentialsVO, so the VO's constructor must
            // create that inner object. Anything not copied below keeps the value the constructor
            // gave it.
            CredentialsSetRequestVO result = new CredentialsSetRequestVO();

            // Each password section follows one rule: if the section is null or IsPasswordUpdated
            // is false, it is skipped; if it is updated with a null password, it throws. Example:
            // {IsPasswordUpdated=true, Password=null} throws "EWS Credential should not be
            // blank.", while {IsPasswordUpdated=false, Password="x"} is ignored. Only null is
            // rejected, so an empty string passes.
            if (credential.Ewscredential != null && credential.Ewscredential.IsPasswordUpdated)
            {
                if (credential.Ewscredential.Password != null)
                {
                    result.CredentialsVO.FlagAdminPasswordSet = credential.Ewscredential.IsPasswordSet;
                    result.CredentialsVO.AdminPassword = credential.Ewscredential.Password;
                    // Inside this branch IsPasswordUpdated is always true, so the VO's update
                    // marker is set to true.
                    result.UpdateFlagAdminPassword = credential.Ewscredential.IsPasswordUpdated;
                }
                else
                    throw new System.ArgumentException("EWS Credential should not be blank.");

            }

            // The bootloader password follows the same skip-or-throw rule as the EWS section.
            if (credential.BootLoadercredential != null && credential.BootLoadercredential.IsPasswordUpdated)
            {
                if (credential.BootLoadercredential.Password != null)
                {
                    if (credential.BootLoadercredential.IsPasswordUpdated)
                    {
                        result.CredentialsVO.FlagBootloaderPasswordSet = credential.BootLoadercredential.IsPasswordSet;
                        result.CredentialsVO.BootloaderPassword = credential.BootLoadercredential.Password;
                        result.UpdateFlagBootloaderPassword = credential.BootLoadercredential.IsPasswordUpdated;
                    }
                }
                else
                    throw new System.ArgumentException("BootLoader Credential should not be blank.");

            }

            if (credential.Pjlcredential != null && credential.Pjlcredential.IsPasswordUpdated)
            {
                if (credential.Pjlcredential.Password != null)
                {
                    result.CredentialsVO.FlagPjlPasswordSet = credential.Pjlcredential.IsPasswordSet;
                    result.CredentialsVO.PjlPassword = credential.Pjlcredential.Password;
                    result.UpdateFlagPjlPassword = credential.Pjlcredential.IsPasswordUpdated;
                }
                else
                    throw new System.ArgumentException("PjL Credential should not be blank.");

            }

            // The file-system section writes its update marker to the VO property named
            // UpdateFlagSystemPassword.
            if (credential.FileSystemcredential != null && credential.FileSystemcredential.IsPasswordUpdated)
            {
                if (credential.FileSystemcredential.Password != null)
                {
                    result.CredentialsVO.FlagFileSystemPasswordSet = credential.FileSystemcredential.IsPasswordSet;
                    result.CredentialsVO.FileSystemPassword = credential.FileSystemcredential.Password;
                    result.UpdateFlagSystemPassword = credential.FileSystemcredential.IsPasswordUpdated;
                }
                else
                    throw new System.ArgumentException("Filesystem Credential should not be blank.");

            }

            // The SNMPv1 read section is gated by IsSnmpV1GetCommunityNameUpdated and validates
            // ReadCommunityName, which becomes the VO's get community name.
            if (credential.SnmpV1ReadCommunityDevicecredential != null && credential.SnmpV1ReadCommunityDevicecredential.IsSnmpV1GetCommunityNameUpdated)
            {
                if (credential.SnmpV1ReadCommunityDevicecredential.ReadCommunityName != null)
                {
                    result.CredentialsVO.FlagSnmpV1GetCommunityNameSet = credential.SnmpV1ReadCommunityDevicecredential.IsSnmpV1GetCommunityNameSet;
                    result.CredentialsVO.SnmpV1GetCommunityName = credential.SnmpV1ReadCommunityDevicecredential.ReadCommunityName;
                    result.UpdateFlagSnmpV1GetCommunityName = credential.SnmpV1ReadCommunityDevicecredential.IsSnmpV1GetCommunityNameUpdated;
                }
                else
                    throw new System.ArgumentException("SnmpV1 GetCommunityName should not be blank.");

            }

            // The read-write section is gated by IsSnmpV1SetCommunityNameSetUpdated and maps
            // ReadWriteCommunityName to the VO's set community name.
            if (credential.SnmpV1ReadWriteCommunityDeviceCredential != null && credential.SnmpV1ReadWriteCommunityDeviceCredential.IsSnmpV1SetCommunityNameSetUpdated)
            {
                if (credential.SnmpV1ReadWriteCommunityDeviceCredential.ReadWriteCommunityName != null)
                {
                    result.CredentialsVO.FlagSnmpV1SetCommunityNameSet = credential.SnmpV1ReadWriteCommunityDeviceCredential.IsSnmpV1SetCommunityNameSet;
                    result.CredentialsVO.SnmpV1SetCommunityName = credential.SnmpV1ReadWriteCommunityDeviceCredential.ReadWriteCommunityName;
                    result.UpdateFlagSnmpV1SetCommunityName = credential.SnmpV1ReadWriteCommunityDeviceCredential.IsSnmpV1SetCommunityNameSetUpdated;
                }
                else
                    throw new System.ArgumentException("SnmpV1 SetCommunityNameSet should not be blank.");

            }

            // SNMPv3 has no single gate: its five fields are checked one by one. A request can
            // therefore change, for example, only the user name and leave the passwords and
            // protocols as the constructor set them.
            if (credential.SnmpV3Devicecredential != null)
            {
                if (credential.SnmpV3Devicecredential.IsSnmpV3AuthenticationPasswordUpdated)
                {
                    if (credential.SnmpV3Devicecredential.AuthenticationPassword != null)
                    {
                        result.CredentialsVO.FlagSnmpV3AuthenticationPasswordSet = credential.SnmpV3Devicecredential.IsSnmpV3AuthenticationPasswordSet;
                        result.CredentialsVO.SnmpV3AuthenticationPassword = credential.SnmpV3Devicecredential.AuthenticationPassword;
                        result.UpdateFlagSnmpV3AuthenticationPassword = credential.SnmpV3Devicecredential.IsSnmpV3AuthenticationPasswordUpdated;
                    }
                    else
                        throw new System.ArgumentException("SnmpV3 Authentication password should not be blank.");
                }

                // Protocol fields have no null check; when their marker is true, the value is
                // copied as given.
                if (credential.SnmpV3Devicecredential.IsSnmpV3AuthenticationProtocolUpdated)
                {

                    result.CredentialsVO.FlagSnmpV3AuthenticationProtocolSet = credential.SnmpV3Devicecredential.IsSnmpV3AuthenticationProtocolSet;
                    result.CredentialsVO.SnmpV3AuthenticationProtocol = credential.SnmpV3Devicecredential.AuthenticationProtocolType;
                    result.UpdateFlagSnmpV3AuthenticationProtocol = credential.SnmpV3Devicecredential.IsSnmpV3AuthenticationProtocolUpdated;
                }

                if (credential.SnmpV3Devicecredential.IsSnmpV3PrivacyPasswordUpdated)
                {

                    if (credential.SnmpV3Devicecredential.PrivacyPassword != null)
                    {
                        result.CredentialsVO.FlagSnmpV3PrivacyPasswordSet = credential.SnmpV3Devicecredential.IsSnmpV3PrivacyPasswordSet;
                        result.CredentialsVO.SnmpV3PrivacyPassword = credential.SnmpV3Devicecredential.PrivacyPassword;
                        result.UpdateFlagSnmpV3PrivacyPassword = credential.SnmpV3Devicecredential.IsSnmpV3PrivacyPasswordUpdated;
                    }
                    else
                        throw new System.ArgumentException("SnmpV3 Privacy Password should not be blank.");
                }

                if (credential.SnmpV3Devicecredential.IsSnmpV3PrivacyProtocolUpdated)
                {

                    result.CredentialsVO.FlagSnmpV3PrivacyProtocolSet = credential.SnmpV3Devicecredential.IsSnmpV3PrivacyProtocolSet;
                    result.CredentialsVO.SnmpV3PrivacyProtocol = credential.SnmpV3Devicecredential.PrivacyProtocolType;
                    result.UpdateFlagSnmpV3PrivacyProtocol = credential.SnmpV3Devicecredential.IsSnmpV3PrivacyProtocolUpdated;
                }

                if (credential.SnmpV3Devicecredential.IsSnmpV3UserNameUpdated)
                {
                    // The user name, like the two SNMPv3 passwords, must be non-null once its
                    // Updated marker is true.
                    if (credential.SnmpV3Devicecredential.UserName != null)
                    {
                        result.CredentialsVO.FlagSnmpV3UserNameSet = credential.SnmpV3Devicecredential.IsSnmpV3UserNameSet;
                        result.CredentialsVO.SnmpV3UserName = credential.SnmpV3Devicecredential.UserName;
                        result.UpdateFlagSnmpV3UserName = credential.SnmpV3Devicecredential.IsSnmpV3UserNameUpdated;
                    }
                    else
                        throw new System.ArgumentException("SNMPv3 User Name should not be blank.");
                }

                
            }
            // Sections are checked in a fixed order, so the first invalid one decides the
            // exception message, and a throw discards the partly filled result. If nothing is
            // marked updated, the result carries only constructor values.
            return result;
        }
    }
}
