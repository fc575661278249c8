namespace IXVEVO.Selbelia.Web.Common
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Holds a list of IDs and the data to apply to each.
    /// </summary>
    /// <typeparam name="T1">Type of list of IDs.</typeparam>
    /// <typeparam name="T2">The type of the data.</typeparam>
    [DataContract]
    public class BulkData<T1, T2>
    {
        /// <summary>
        /// Gets or sets the list of IDs.
        /// </summary>
        [DataMember]
        public IEnumerable<T1> Ids { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        [DataMember]
        public T2 Data { get; set; }
    }
}
