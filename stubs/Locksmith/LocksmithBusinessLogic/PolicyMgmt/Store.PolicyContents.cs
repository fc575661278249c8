// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Xml;

namespace LocksmithBusinessLogic
{
    public static partial class Store
    {
        /// <summary>
        /// The policy XML of each policy in <see cref="Policies"/>, by the same ID; used by PolicyMgmt.PolicyManager.
        /// </summary>
        internal static readonly Dictionary<Guid, XmlDocument> PolicyContents = new Dictionary<Guid, XmlDocument>();
    }
}
