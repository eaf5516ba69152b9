/*
 * Immutable holder for general service settings; each value-type setting is nullable so an unset
 * value stays null, and only the constructor assigns the properties.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	internal sealed class GeneralConfiguration
	{
		/// <summary>
		/// Six int? parameters follow one another positionally, so swapping two, for example
		/// uploads and downloads, compiles silently; named arguments avoid that.
		/// </summary>
		public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation,
			AdaptorType? adaptorType, int? infoServicePort, int? maximumConcurrentDownloads,
			int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, bool? isInstantMessagingDisabled,
			bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength)
		{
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
		}

		public LoggingLevel? LoggingLevel { get; private set; }

		public string LogFileLocation { get; private set; }

		public AdaptorType? AdaptorType { get; private set; }

		public int? InfoServicePort { get; private set; }

		public int? MaximumConcurrentDownloads { get; private set; }

		public int? MaximumConcurrentUploads { get; private set; }

		/// <summary>
		/// Unit as the name states; the value is stored as passed with no range check, so zero or
		/// negative is kept.
		/// </summary>
		public int? MaximumUploadFileSizeInKb { get; private set; }

		/// <summary>
		/// Polarity differs from IsComposingStateEnabled: true here means instant messaging is off,
		/// while true there means the composing state is on.
		/// </summary>
		public bool? IsInstantMessagingDisabled { get; private set; }

		public bool? IsComposingStateEnabled { get; private set; }

		public int? MaximumMessageLength { get; private set; }

		public int? MaximumStoryLength { get; private set; }
	}
}
