// Stand-in for the enums of the product library namespace Common (called by the web app; written from its callers).
namespace Common
{
    public enum TokenType
    {
        OnPrem
    }

    public enum TokenUsageType
    {
        Access,
        Refresh
    }

    public enum PermissionsType
    {
        NoPermission,
        AnyUser,
        ReadOnly,
        UserRead,
        LocksmithAccess,
        GetProductInfo,
        CREATE_DEVICE,
        CheckSoftwarePermissionAssigment,
        AdminBminsight
    }

    public enum Status
    {
        Failure,
        Success
    }

    /// <summary>Value names build display-string keys ("...credentialdisplaytext").</summary>
    public enum LSCredentialStatus
    {
        NotTried,
        Success,
        Failed
    }

    /// <summary>Value names build display-string keys ("...supportedstatusdisplaytext").</summary>
    public enum LSSupportedStatus
    {
        Unknown,
        Supported,
        NotSupported
    }

    public enum LSSnmpV3AuthenticationProtocolType
    {
        None,
        MD5,
        SHA1
    }

    public enum LSSnmpV3PrivacyProtocolType
    {
        None,
        DES,
        AES
    }

    public enum UIDeviceStatus
    {
        Unknown,
        Online,
        Offline
    }

    /// <summary>Value names build display-string keys ("...connectivitydisplaytext").</summary>
    public enum UIDeviceStatusExtended
    {
        OnlineNoInfo,
        Online,
        Offline
    }

    /// <summary>Declared from least to most severe: reports sort devices by descending value.</summary>
    public enum UIAssessmentStatus
    {
        NotAssessed,
        Passed,
        Error,
        LowRiskFail,
        MediumRiskFail,
        HighRiskFail
    }

    public enum ConnectivityStatus
    {
        None,
        NoInformation,
        NotReachable,
        Success
    }

    public enum DiscoveryTaskType
    {
        IP,
        IPList,
        IPRange,
        Subnet,
        StartEndIPRange
    }

    public enum TaskJob
    {
        Discovery,
        VerifyJob,
        oPEN_VERIFY_JOB,
        oPEN_ASSESSMENT_JOB,
        ARJob
    }

    public enum TaskType
    {
        FullScan,
        FutureDiscovery,
        SCHEDULED_JOB
    }

    public enum RepeatCycle
    {
        ONE_TIME,
        Minutely,
        Hourly,
        Daily,
        Weekly,
        Monthly
    }

    /// <summary>Value names build display-string keys ("stringreport...displaytext").</summary>
    public enum ReportType
    {
        AssessmentDetails,
        RecommendationsDetails,
        RemediationStatus,
        SecurityDetails,
        DevicesAssessedSummary,
        DevicesNotAssessedSummary,
        DevicesRecommendationsSummary,
        DevicesRemediatedSummary,
        RemediatedReport
    }

    public enum SeverityType
    {
        Low,
        Medium,
        High
    }

    public enum RecommendationState
    {
        Open,
        Remediated,
        Ignored
    }

    public enum ReasonId
    {
        None,
        NotSupported,
        Failed
    }

    public enum PolicyState
    {
        Draft,
        Active,
        Inactive
    }

    public enum PolicyImportFailureReason
    {
        None,
        InvalidFile,
        DuplicateName
    }

    public enum PolicyMetadataType
    {
        General
    }

    public enum LicenseType
    {
        NoLicense,
        Inactive,
        Limited,
        Full
    }

    public enum LicenseServerConnectionStatus
    {
        NotConnected,
        Connected
    }

    public enum GroupType
    {
        Static,
        Dynamic
    }

    public enum FilterOperator
    {
        And,
        Or
    }

    public enum GroupFilterOption
    {
        All,
        Any
    }

    public enum FilterProperty
    {
        IPAddress,
        HostName,
        Model,
        SerialNumber
    }

    public enum FilterValueType
    {
        String,
        Number,
        Date,
        Boolean
    }

    public enum FilterFunction
    {
        EqualTo,
        NotEqualTo,
        Contains,
        StartsWith
    }

    public enum PreferenceName
    {
        TimeFormatPreference
    }

    public enum PreferenceValue
    {
        TwelveHour,
        TwentyFourHour
    }

    public enum HdapAuthenticationMode
    {
        Certificate,
        DeviceSerial
    }

    public enum SettingStatus
    {
        Success,
        Failure
    }

    public enum JobRerunFailureReason
    {
        None,
        NotFound,
        AlreadyRunning
    }
}
