/*
 * Maps address lists between the web AddressDetails and the business-layer AddressDetails, one
 * output entry per input entry in the same order. The inbound map copies only IPAddress and
 * HostName. The outbound map also copies the Status and ErrorMessage produced by resolution.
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
    public static class ResolveAddressesExtensions
    {
        /// <summary>
        /// This is not an extension method and has no null guard, so a null list throws
        /// NullReferenceException at the foreach; the controller guards before calling. An empty
        /// list gives an empty list.
        /// </summary>
        public static List<LocksmithBusinessLogic.DeviceMgmt.AddressDetails> ToLSAddressDetails(List<AddressDetails> addressDetails)
        {
            var result = new List<LocksmithBusinessLogic.DeviceMgmt.AddressDetails>();
            LocksmithBusinessLogic.DeviceMgmt.AddressDetails ad;

            foreach (var a in addressDetails)
            {
                ad = new LocksmithBusinessLogic.DeviceMgmt.AddressDetails();
                ad.IPAddress = a.IPAddress;
                ad.HostName = a.HostName;

                result.Add(ad);
            }

            return result;

        }



        public static List<AddressDetails> ToWebResolvedAddressesDetails(this List<LocksmithBusinessLogic.DeviceMgmt.AddressDetails> resolvedAddressesDetails)
        {
            // Throws ArgumentNullException if the resolver returned null.
            Guard.ArgumentNotNull(resolvedAddressesDetails, "resolvedAddressesDetails");

            var result = new List<AddressDetails>();
            AddressDetails d;
            foreach (var resolvedAddress in resolvedAddressesDetails)
            {
                d = new AddressDetails();
                d.IPAddress = resolvedAddress.IPAddress;
                d.HostName = resolvedAddress.HostName;
                d.Status = resolvedAddress.Status;
                d.ErrorMessage = resolvedAddress.ErrorMessage;
                
                result.Add(d);

            }

            return result;
        }
        
    }
}
