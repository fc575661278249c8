/*
 * Provides two address endpoints. Post maps each web AddressDetails to the business type and sends
 * the list to the injected resolver. It then maps the results back, adding each entry's Status and
 * ErrorMessage. ParseIPAddress does no lookup; it checks a single string with IPAddress.TryParse
 * and returns its normalized text.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;
using LocksmithBusinessLogic.DeviceMgmt;
using Microsoft.Practices.Unity.Utility;
using Common;
using log4net;


namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    public class ResolveAddressesController : ApiController
    {
        private readonly IResolveAddress resolveAddressesManager;

        public ResolveAddressesController(IResolveAddress resolveAddressesMgr)
        {
            resolveAddressesManager = resolveAddressesMgr;
        }


        [HttpPost, Route("api/v1/resolveAddresses")]
        public List<AddressDetails> Post(List<AddressDetails> addressesToResolve)
        {
            Guard.ArgumentNotNull(addressesToResolve, "addressesToResolve");

            // Only IPAddress and HostName survive this mapping; any Status or ErrorMessage sent by
            // the client is dropped.
            var addresses = ResolveAddressesExtensions.ToLSAddressDetails(addressesToResolve);
            var resolvedAddresses = resolveAddressesManager.ResolveAddresses(addresses);

            

            return resolvedAddresses.ToWebResolvedAddressesDetails();
        }

        [HttpPost, Route("api/v1/parseToIPAddress")]
        public IPAddressDetails ParseIPAddress(IPAddressDetails IPAddressDetails)
        {
            Guard.ArgumentNotNull(IPAddressDetails, "IPAddressDetails");

            var ipAddressDetails = new IPAddressDetails();
            IPAddress ipAddress;
            // TryParse accepts IPv4 and IPv6 text, and on success the address is written back in
            // canonical form, so "::0001" comes back as "::1". A null IPAddress simply fails to
            // parse.
            if (System.Net.IPAddress.TryParse(IPAddressDetails.IPAddress, out ipAddress))
            {
                ipAddressDetails.IPAddress = ipAddress.ToString();
                ipAddressDetails.Status = global::Common.Status.Success;
            }
            else
            {
                // On failure the input is echoed unchanged, and Status keeps the new object's
                // initial value instead of Success.
                ipAddressDetails.IPAddress = IPAddressDetails.IPAddress;
            }

            return ipAddressDetails;
        }
    }
}
