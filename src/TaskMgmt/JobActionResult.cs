namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System.Runtime.Serialization;

    using global::Common;

    /// <summary>
    /// Web object for exposing the result of a job action to the client.
    /// </summary>
    [DataContract]
    public class JobActionResult
    {
        /// <summary>
        /// Gets the action status.
        /// </summary>
        [DataMember]
        public Status Status { get; internal set; }

        /// <summary>
        /// Gets the reason for failure in case of a failed job action.
        /// </summary>
        [DataMember]
        public JobRerunFailureReason Reason { get; internal set; }
    }
}
