using System;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Diagnostic headers associated with an Exchange response.
    /// </summary>
    [Serializable]
    public sealed class ExchangeDiagnosticHeaders
    {
        /// <summary>
        /// Initializes an instance of the ExchangeDiagnosticHeadersclass.
        /// </summary>
        /// <param name="serverRequestId">The server request ID.</param>
        /// <param name="backEndServerName">T back end server name.</param>
        /// <param name="frontEndServerName">The front end server name.</param>
        public ExchangeDiagnosticHeaders(string serverRequestId, string backEndServerName, string frontEndServerName)
        {
            // Any of the three values may be null, for example when a header was absent. ToString
            // then shows empty quotes.
            ServerRequestId = serverRequestId;
            BackEndServerName = backEndServerName;
            FrontEndServerName = frontEndServerName;
        }

        /// <summary>
        /// Gets the server request ID.
        /// </summary>
        public string ServerRequestId { get; }

        /// <summary>
        /// Gets the back end server name.
        /// </summary>
        public string BackEndServerName { get; }

        /// <summary>
        /// Gets the front end server name.
        /// </summary>
        public string FrontEndServerName { get; }

        /// <summary>
        /// Gets a string representation of the Exchange diagnostic header bundle.
        /// </summary>
        /// <returns>The diagnostic header bundle as a string.</returns>
        public override string ToString()
        {
            return "[Exchange Diagnostic Headers: " +
                        $"Server Request ID='{ServerRequestId}', " +
                        $"Back End Server Name='{BackEndServerName}', " +
                        $"Front End Server Name='{FrontEndServerName}']";
        }
    }
}
