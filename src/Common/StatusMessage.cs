namespace IXVEVO.Selbelia.Web.Common
{
    using System.Net;

    /// <summary>
    /// Holds the HTTP status code and related message.
    /// </summary>
    public class StatusMessage
    {
        #region Properties

        /// <summary>
        /// Gets the status message text.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the HTTP status code.
        /// </summary>
        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// Gets any trace text for the status message.
        /// </summary>
        public string StackTrace { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusMessage"/> class.
        /// </summary>
        /// <param name="statusCode">HTTP status code message will represent.</param>
        /// <param name="trace">The stack trace to be included in the status message.</param>
        public StatusMessage(HttpStatusCode statusCode, string trace)
        {
            this.StatusCode = statusCode;
            this.StackTrace = string.Empty;
            // The trace is returned only when the ShowExceptionTrace key exists and the parsed
            // setting is true.
            if (DataConstants.AppSettingsKeyExists("ShowExceptionTrace"))
            {
                this.StackTrace = DataConstants.ShowExceptionTrace ? trace : string.Empty;
            }
            this.AddResponseMessage();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Sets the Status Message using code.
        /// </summary>
        public void AddResponseMessage()
        {
            // Matches on enum names; codes not listed, including 500, get the generic message.
            switch (this.StatusCode.ToString())
            {
                case "BadRequest":
                    Message = "The request could not be understood by the server";
                    return;
                case "Unauthorized":
                    Message = "The requested resource requires user authentication.";
                    return;
                case "Forbidden":
                    Message = "The server refuses to fulfill the request.";
                    return;
                case "NotFound":
                    Message = "The requested resource does not exist on the server.";
                    return;
                case "Conflict":
                    Message = "The request could not be carried out because of a conflict on the server.";
                    return;
                default:
                    Message = "A generic error has occurred on the server.";
                    break;
            }
        }
        #endregion
    }
}
