using LocksmithBusinessLogError = LocksmithBusinessLogic.SystemMgmt;
using Microsoft.Practices.Unity.Utility;
using Common;
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    public static class InstantOnSettingsExtensions
    {
        public static InstantOnSettings ToWebInstantOnSettings(this LocksmithBusinessLogError.InstantOnSettings instantOnSettingsBLObject)
        {
            return new InstantOnSettings
            {
                Id = instantOnSettingsBLObject.Id,
                AuthenticationMode = instantOnSettingsBLObject.AuthenticationMode,
                CertificateThumbprint = instantOnSettingsBLObject.CertificateThumbprint,
                DeviceSerialNumbers = instantOnSettingsBLObject.DeviceSerialNumbers,
                EnableAutomaticRemediation = instantOnSettingsBLObject.EnableAutomaticRemediation,
                EnableInstantOn = instantOnSettingsBLObject.EnableInstantOn,
                PolicyId = instantOnSettingsBLObject.PolicyId,
                UseDeviceSerialNumberList = instantOnSettingsBLObject.UseDeviceSerialNumberList
            };
        }

        public static LocksmithBusinessLogError.InstantOnSettings ToBLInstantOnSettings(this InstantOnSettings webInstantOnsettings)
        {
            return new LocksmithBusinessLogError.InstantOnSettings()
            {
                AuthenticationMode = webInstantOnsettings.AuthenticationMode,
                CertificateThumbprint = webInstantOnsettings.CertificateThumbprint,
                DeviceSerialNumbers = webInstantOnsettings.DeviceSerialNumbers,
                EnableAutomaticRemediation = webInstantOnsettings.EnableAutomaticRemediation,
                EnableInstantOn = webInstantOnsettings.EnableInstantOn,
                PolicyId = webInstantOnsettings.PolicyId,
                UseDeviceSerialNumberList = webInstantOnsettings.UseDeviceSerialNumberList,
            };
        }
    }
}
