/*
 * Converts Instant On settings between the business-layer type and the web model. Both directions
 * copy the same seven settings fields. Only the business-to-web direction copies Id, since updates
 * address the record by the route id passed alongside.
 */
using BL = LocksmithBusinessLogic.SystemMgmt;
using Microsoft.Practices.Unity.Utility;
using Common;
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    public static class InstantOnSettingsExtensions
    {
        /// <summary>
        /// DeviceSerialNumbers is assigned directly, so the web object refers to the same list as
        /// the business object.
        /// </summary>
        public static InstantOnSettings ToWebInstantOnSettings(this BL.InstantOnSettings instantOnSettingsBLObject)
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

        /// <summary>
        /// Id is left unset, because UpdateInstantOnSettings passes the id separately. A null
        /// EnableInstantOn is carried through unchanged.
        /// </summary>
        public static BL.InstantOnSettings ToBLInstantOnSettings(this InstantOnSettings webInstantOnsettings)
        {
            return new BL.InstantOnSettings()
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
