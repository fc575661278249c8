// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic
{
    public static partial class Store
    {
        /// <summary>
        /// The default credentials for every device.
        /// </summary>
        public static CredentialsVO GlobalCredentials = new CredentialsVO();

        /// <summary>
        /// The credentials set on single devices, by device ID.
        /// </summary>
        public static readonly Dictionary<Guid, CredentialsVO> DeviceCredentials = new Dictionary<Guid, CredentialsVO>();
    }
}
