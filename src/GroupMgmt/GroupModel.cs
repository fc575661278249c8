using System.Runtime.Serialization;
using Common;
using System.Collections.Generic;

namespace IXVEVO.Selbelia.Web.GroupMgmt
{
    /// <summary>
    /// Metadata that can be used to build a group filter criteria
    /// </summary>
    [DataContract]
    public class GroupFilterMetadata
    {
        /// <summary>
        /// The constructor starts all three lists empty, so code in this assembly can Add to them
        /// straight away. ToWebGroupFilterMetadata relies on this for GroupFilterProperties.
        /// </summary>
        public GroupFilterMetadata()
        {
            GroupFilterProperties = new List<GroupFilterProperty>();
            SupportedOperators = new List<FilterOperator>();
            SupportedOptions = new List<GroupFilterOption>();
        }

        /// <summary>
        /// Setters are internal, so only this assembly can replace these lists. Clients only
        /// receive them.
        /// </summary>
        [DataMember]
        public List<GroupFilterProperty> GroupFilterProperties { get; internal set; }

        /// <summary>
        /// Valid Filter operators for the groups
        /// </summary>
        [DataMember]
        public List<FilterOperator> SupportedOperators { get; internal set; }

        /// <summary>
        /// Valid Filter Options for the groups
        /// </summary>
        [DataMember]
        public List<GroupFilterOption> SupportedOptions { get; internal set; }
    }

    /// <summary>
    /// Represents a property that can be used to filter using a group filter criteria
    /// </summary>
    [DataContract]
    public class GroupFilterProperty
    {

        /// <summary>
        /// Name of the property
        /// </summary>
        [DataMember]
        public FilterProperty Name { get; internal set; }

        /// <summary>
        /// Specifies if the property is mulitValued or not
        /// </summary>
        [DataMember]
        public FilterValueType Type { get; internal set; }

        /// <summary>
        /// List of value the filter can have,
        /// empty if no value can be provided
        /// </summary>
        [DataMember]
        public List<string> SupportedValues { get; internal set; }

        /// <summary>
        /// List of functions that can be used on the property
        /// </summary>
        [DataMember]
        public List<FilterFunction> SupportedFunctions { get; internal set; }
    }
}
