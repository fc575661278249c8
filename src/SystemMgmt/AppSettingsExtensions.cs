/*
 * Maps application settings between the business-layer type and the web model, property by
 * property.
 */
using BL = LocksmithBusinessLogic.SystemMgmt;
using Microsoft.Practices.Unity.Utility;
namespace IXVEVO.Selbelia.Web.SystemMgmt
{
   public static class AppSettingsExtensions
    {
       /// <summary>
       /// AppSettingsBL to AppSettings
       /// </summary>
       public static AppSettings ToWebAppSettings(this BL.AppSettings appSettingsBLObject)
       {
           // Id is carried to the web model so the record can be addressed by a later PUT.
           return new AppSettings
           {
               Id = appSettingsBLObject.Id,
               EnableRemediation=appSettingsBLObject.EnableRemediation,
               ResolveIpToHostName=appSettingsBLObject.ResolveIpToHostName
           }; 
       }

       /// <summary>
       /// AppSettings to AppSettingsBL 
       /// </summary>
       public static BL.AppSettings ToBLAppSettings(this AppSettings appSettings)
       {
           // Id is not copied; the update identifies the record by the separate id argument.
           return new BL.AppSettings() { EnableRemediation = appSettings.EnableRemediation,ResolveIpToHostName=appSettings.ResolveIpToHostName };
       }
    }
}
