namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Holds the general Caldavex configuration.
	/// </summary>
	internal sealed class GeneralConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="GeneralConfiguration"/> class.
		/// </summary>
		/// <param name="loggingLevel">
		/// The level of logging that the fabric will use.
		/// </param>
		/// <param name="logFileLocation">
		/// The location of the log file.
		/// </param>
		/// <param name="adaptorType">
		/// The fabric adapter that we're using.
		/// </param>
		/// <param name="infoServicePort">
		/// The port that we should host the info service from.
		/// </param>
		/// <param name="maximumConcurrentDownloads">
		/// Stores the maximum number of concurrent downloads.
		/// </param>
		/// <param name="maximumConcurrentUploads">
		/// Stores the maximum number of concurrent uploads.
		/// </param>
		/// <param name="maximumUploadFileSizeInKb">
		/// Stores the maximum file upload size in kilobytes.
		/// </param>
		/// <param name="isInstantMessagingDisabled">
		/// Flag determining whether or not instant messaging is disabled.
		/// </param>
		/// <param name="isComposingStateEnabled">
		/// Flag determining whether or not the composing state is enabled.
		/// </param>
		/// <param name="maximumMessageLength">
		/// Stores the maximum message length in kilobytes
		/// </param>
		/// <param name="maximumStoryLength">
		/// Stores the maximum story length in kilobytes
		/// </param>
		/// <param name="licenseToken">The license token being used with the system.</param>
		public GeneralConfiguration(LoggingLevel? loggingLevel,
			string logFileLocation,
			AdaptorType? adaptorType,
			int? infoServicePort,
			int? maximumConcurrentDownloads,
			int? maximumConcurrentUploads,
			int? maximumUploadFileSizeInKb,
			bool? isInstantMessagingDisabled,
			bool? isComposingStateEnabled,
			int? maximumMessageLength,
			int? maximumStoryLength,
			string licenseToken)
		{
			// Every value is nullable and stored unchecked, so size and count limits of zero or
			// below pass through unchanged. The message and story lengths are described as
			// kilobytes, like the upload size.
			this.LoggingLevel = loggingLevel;
			this.LogFileLocation = logFileLocation;
			this.AdaptorType = adaptorType;
			this.InfoServicePort = infoServicePort;
			this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
			this.MaximumConcurrentUploads = maximumConcurrentUploads;
			this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
			this.IsInstantMessagingDisabled = isInstantMessagingDisabled;
			this.IsComposingStateEnabled = isComposingStateEnabled;
			this.MaximumMessageLength = maximumMessageLength;
			this.MaximumStoryLength = maximumStoryLength;
			this.LicenseToken = licenseToken;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// The level of logging that the fabric will use.
		/// </summary>
		public LoggingLevel? LoggingLevel { get; private set; }

		/// <summary>
		/// The location of the log file.
		/// </summary>
		public string LogFileLocation { get; private set; }

		/// <summary>
		/// The fabric adapter that we're using.
		/// </summary>
		public AdaptorType? AdaptorType { get; private set; }

		/// <summary>
		/// The port that we should host the info service from.
		/// </summary>
		public int? InfoServicePort { get; private set; }

		/// <summary>
		/// Stores the maximum number of concurrent downloads.
		/// </summary>
		public int? MaximumConcurrentDownloads { get; private set; }

		/// <summary>
		/// Stores the maximum number of concurrent uploads.
		/// </summary>
		public int? MaximumConcurrentUploads { get; private set; }

		/// <summary>
		/// Stores the maximum file upload size in kilobytes.
		/// </summary>
		public int? MaximumUploadFileSizeInKb { get; private set; }

		/// <summary>
		/// Flag determining whether or not instant messaging is disabled.
		/// </summary>
		public bool? IsInstantMessagingDisabled { get; private set; }

		/// <summary>
		/// Flag determining whether or not the composing state is enabled.
		/// </summary>
		public bool? IsComposingStateEnabled { get; private set; }

		/// <summary>
		/// Stores the maximum message length in kilobytes
		/// </summary>
		public int? MaximumMessageLength { get; private set; }

		/// <summary>
		/// Stores the maximum story length in kilobytes
		/// </summary>
		public int? MaximumStoryLength { get; private set; }

		/// <summary>
		/// Gets the license token being used within the system.
		/// </summary>
		public string LicenseToken { get; private set; }
		#endregion
		#endregion
	}
}
