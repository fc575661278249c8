/*
 * Group data contract. The server sets the id, group type, parent name and device count, while
 * clients may set the name, parent id, auto-group flag and filter criteria.
 */
using System;
using Common;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace IXVEVO.Selbelia.Web.GroupMgmt
{
    [DataContract]
    public class Group
    {     
        [DataMember]
        public Guid Id { get; internal set; }
        [StringLength(256)]
        [DataMember]
        [RegularExpression(@"^(?!(.*[<>{}""'\\/])).*$")]
        public string Name { get; set; }
        [DataMember]
        public GroupType GroupType { get; internal set; }
        [DataMember]
        public Guid ParentGroupId { get; set; }
        [DataMember]
        [RegularExpression(@"^(?!(.*[<>{}""'\\/])).*$")]
        public string ParentGroupName { get; internal set; }
        [DataMember]
        public int DevicesCount { get; internal set; }
        [DataMember]
        public bool IsAutoGroup { get; set; }
        [DataMember]
        public string filterCriteria { get; set; }
    }
}
