// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DeviceMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Common;

namespace LocksmithBusinessLogic.DeviceMgmt
{
    /// <summary>
    /// Resolves each entry with the system resolver: an IP address to its host name, else a host
    /// name to its address. What cannot be resolved comes back with Status Failure and a message.
    /// </summary>
    public class AddressResolver : IResolveAddress
    {
        public List<AddressDetails> ResolveAddresses(List<AddressDetails> addresses)
        {
            if (addresses == null)
            {
                throw new ArgumentNullException("addresses");
            }

            return addresses.Select(Resolve).ToList();
        }

        private static AddressDetails Resolve(AddressDetails address)
        {
            var result = new AddressDetails { IPAddress = address.IPAddress, HostName = address.HostName, Status = Status.Failure };
            try
            {
                IPAddress ip;
                if (!string.IsNullOrWhiteSpace(address.IPAddress))
                {
                    if (!IPAddress.TryParse(address.IPAddress.Trim(), out ip))
                    {
                        result.ErrorMessage = "\"" + address.IPAddress + "\" is not an IP address.";
                        return result;
                    }

                    result.IPAddress = ip.ToString();
                    var name = Dns.GetHostEntry(ip).HostName;
                    if (string.IsNullOrEmpty(name) || name == result.IPAddress)
                    {
                        result.ErrorMessage = "No host name found for " + result.IPAddress + ".";
                        return result;
                    }

                    result.HostName = name;
                }
                else if (!string.IsNullOrWhiteSpace(address.HostName))
                {
                    var found = Dns.GetHostAddresses(address.HostName.Trim());
                    ip = found.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? found.FirstOrDefault();
                    if (ip == null)
                    {
                        result.ErrorMessage = "No address found for " + address.HostName + ".";
                        return result;
                    }

                    result.IPAddress = ip.ToString();
                }
                else
                {
                    result.ErrorMessage = "Neither an IP address nor a host name was given.";
                    return result;
                }

                result.Status = Status.Success;
            }
            catch (Exception e) when (e is SocketException || e is ArgumentException)
            {
                result.ErrorMessage = e.Message;
            }

            return result;
        }
    }
}
