/*
 * Web model for SMTP settings, with data-annotation rules applied during model validation.
 * Required with AllowEmptyStrings rejects null but accepts an empty string, so each such field may
 * be blank but must be present, and StringLength caps its length. Recipients and
 * UseDefaultCredentials also carry custom attributes with extra checks.
 */
using System.Web.Http;
using IXVEVO.Selbelia.Web.Authentication;

namespace IXVEVO.Selbelia.Web.SystemMgmt
{
    using LocksmithBusinessLogic.SystemMgmt;
    using Microsoft.Practices.Unity.Utility;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;

    public class SmtpSettings
    {
        [DataMember]
        public Guid Id { get; internal set; }

        [StringLength(80)]
        [Required(AllowEmptyStrings = true)]
        [DataMember]
        public string Server { get; set; }

        /// <summary>
        /// Port is nullable and not Required, so it may be omitted.
        /// </summary>
        [DataMember]
        public int? Port { get; set; }

        /// <summary>
        /// Each recipient is checked as an email address; blank entries are allowed.
        /// </summary>
        [ValidateRecipients]
        [DataMember]
        [Required(AllowEmptyStrings = true)]
        public List<string> Recipients { get; set; }

        [DataMember]
        [Required(AllowEmptyStrings = true)]
        [StringLength(256)]
        public string Username { get; set; }

        [StringLength(512)]
        [DataMember]
        [Required(AllowEmptyStrings = true)]
        public string Password { get; set; }

        [Required(AllowEmptyStrings = true)]
        [DataMember]
        [StringLength(256)]
        public string Domain { get; set; }

        [DataMember]
        [Required]
        public bool? EnableSsl { get; set; }

        /// <summary>
        /// When true, Username, Password and Domain must all be empty.
        /// </summary>
        [DataMember]
        [ValidateUseDefaultCredentials("Username", "Password", "Domain")]
        [Required]
        public bool? UseDefaultCredentials { get; set; }

        [StringLength(256)]
        [Required(AllowEmptyStrings = true)]
        [DataMember]
        public string FromAddress { get; set; }

        [DataMember]
        [StringLength(2048)]
        [Required(AllowEmptyStrings = true)]
        public string Subject { get; set; }
    }
}
