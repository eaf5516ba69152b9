namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181
{
	using System.IO;
	using System.Xml;
	using System.Xml.Linq;
	using CaldaVex.Core.Common.Data;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Implements <see cref="IConfigFileReaderFactory"/>.
	/// </summary>
	internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
	{
		/// <summary>
		/// Returns a <see cref="IStagingConfigFileReader"/> that can be used to read data from a stream representing a
		/// staging configuration file.
		/// </summary>
		/// <param name="fileStream">The staging configuration stream to read.</param>
		/// <returns>The staging configuration reader for the specified file.</returns>
		/// <exception cref="DataReadException">Thrown if the file could not be opened due to an error reading the format of the file.</exception>
		public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
		{
			// This check runs before the try block, so a null stream fails here and is not
			// reported as a format error.
			AssertionHelper.NotNull(fileStream, "fileStream");

			try
			{
				// The whole document is loaded into memory, so the reader does not depend on the
				// stream after this point.
				var configXDocument = XDocument.Load(fileStream);
				// The stream is disposed only on success; if parsing fails, this line is skipped
				// and the stream stays open.
				fileStream.Dispose();

				return new StagingConfigFileReader(configXDocument);
			}
			catch (XmlException exception)
			{
				// Only XmlException is mapped to the BadFormat reason; any other error from
				// reading the stream passes through unchanged.
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
					exception,
					ReadConfigurationFailureReason.BadFormat);
			}
		}
	}
}
