/*
 * Offers two device endpoints, both requiring the CREATE_DEVICE permission: a GET that returns the
 * total device count and a POST that returns the devices for one group. The POST turns the
 * filter's groupId into a business filter with DeviceExtensions.CreateFilterVO. It passes
 * includeGroups straight to the device manager and maps the result to web devices.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.DeviceMgmt;
using Microsoft.Practices.Unity.Utility;
using Common;
using log4net;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    public class DeviceListController : ApiController
    {
        private readonly IDeviceManager deviceManager;

        public DeviceListController(IDeviceManager deviceManager)
        {
            this.deviceManager = deviceManager;
        }

        [HttpGet,Route("api/v1/allDevicesCount"),RequirePermission(PermissionsType.CREATE_DEVICE)]
        public Devices Get()
        {
           return new Devices{ Count = deviceManager.AllDevicesCount()};

        }

        [HttpPost, PublicApi, Route("api/v1/deviceList"),RequirePermission(PermissionsType.CREATE_DEVICE)]
        public List<Device> Post(DeviceListFilter deviceListFilter)
        {
            // A null body throws ArgumentNullException naming the parameter "group".
            Guard.ArgumentNotNull(deviceListFilter, "group");

            // A body without groupId deserializes to Guid.Empty, which is passed on unchanged.
            var filterVo = DeviceExtensions.CreateFilterVO(deviceListFilter.groupId);
            var devices = deviceManager.GetDevices(filterVo, deviceListFilter.includeGroups);
            return DeviceExtensions.ToWebDeviceList(devices);
        }
    }
}
