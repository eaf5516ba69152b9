namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Represents the reason for a connection failure.
	/// </summary>
	public enum ConnectionFailureReason
	{
		/// <summary>
		/// Unable to determine the cause of failure.
		/// </summary>
		Unknown,
		/// <summary>
		/// Unable to resolve the server address.
		/// </summary>
		ServerNotFound,
		/// <summary>
		/// Server component not accepting connections.
		/// </summary>
		ServerNotAvailable,
		/// <summary>
		/// Operation timed out or socket exception.
		/// </summary>
		CouldNotConnect,
		/// <summary>
		/// Could not connect to the network port.
		/// </summary>
		ConnectionRefused,
		/// <summary>
		/// Could not connect to network port within timeout period.
		/// </summary>
		ConnectionTimedOut,
		/// <summary>
		/// Server certificate name does not match expected system.
		/// </summary>
		IncorrectNameInRemoteCertificate,
		/// <summary>
		/// Server certificate has expired.
		/// </summary>
		RemoteCertificateExpired,
		/// <summary>
		/// Server certificate chain is not trusted.
		/// </summary>
		RemoteCertificateChainUntrusted,
		/// <summary>
		/// Server did not return any usable configuration information.
		/// </summary>
		ConfigurationResolutionFailed,
		/// <summary>
		/// Required server component/s not available.
		/// </summary>
		ServerComponentNotFound,
		/// <summary>
		/// Required modality not enabled on server.
		/// </summary>
		ModalityNotEnabled,
		/// <summary>
		/// The security certificate is invalid.
		/// </summary>
		InvalidCertificate,
		/// <summary>
		/// The server is too busy to connect.
		/// </summary>
		ServerBusy,
	}
}
