/*
 * Web model for application settings exchanged through the app-settings API. Both flags are
 * nullable bools marked Required, so a request that omits one fails model validation instead of
 * silently becoming false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    [DataContract]
    public class AppSettings
    {
        [DataMember]
        public Guid Id { get; internal set; }

        [Required(ErrorMessage = "EnableRemediation is required field and its value should be boolean.")]
        [DataMember]
        public bool? EnableRemediation { get; set; }

        [DataMember]
        [Required(ErrorMessage = "ResolveIpToHostName is required field and its value should be boolean.")]
        public bool? ResolveIpToHostName { get; set; }
    }
}
