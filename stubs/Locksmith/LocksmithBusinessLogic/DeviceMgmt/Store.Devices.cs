// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System;
using System.Collections.Generic;

namespace LocksmithBusinessLogic
{
    public static partial class Store
    {
        /// <summary>
        /// When each device was last changed through DeviceManager or CredentialManager, by device ID.
        /// </summary>
        public static readonly Dictionary<Guid, DateTime> DeviceChanged = new Dictionary<Guid, DateTime>();
    }
}
