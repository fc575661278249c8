using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    /// <summary>
    /// Setters are internal, so API clients cannot set these values. Only this assembly fills them.
    /// </summary>
    [DataContract]
    public class ProductInfo
    {
        /// <summary>
        /// Gets the product name.
        /// </summary>
        [DataMember]
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        [DataMember]
        public string Version { get; internal set; }

        /// <summary>
        /// Gets the product copyright.
        /// </summary>
        [DataMember]
        public string Copyright { get; internal set; }
   }
}
