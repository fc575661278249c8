/*
 * Exposes a POST that asks the back-end service to release licenses from unsupported devices for
 * the GUID in the route. The {id:guid} constraint keeps non-GUID paths from matching this action.
 * Each call opens a new LocksmithServiceClient, makes one call and disposes the client.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using IXVEVO.Selbelia.Web.ServiceProxy;
using LocksmithBusinessLogic.DeviceMgmt;
using Microsoft.Practices.Unity.Utility;
using Common;
using BusinessObjects;
using log4net;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    public class UnlicenseNotSupportedDevicesController : ApiController
    {
        private readonly IDeviceManager deviceManager;

        public UnlicenseNotSupportedDevicesController(IDeviceManager deviceMgr)
        {
            deviceManager = deviceMgr;
        }

        /// <summary>
        /// Attempts to un-license all the user's unsupported devices.
        /// </summary>
        [HttpPost, Route("api/v1/unlicenseNotSupportedDevices/{id:guid}")]
        public void Post(Guid id)
        {
            // The using block disposes the client even when the call throws, and the exception
            // still propagates to Web API.
            using (var lsClient = new LocksmithServiceClient())
            {
                lsClient.DeallocateLicensesFromUnsupportedDevices(id);
            }
        }

    }
}
