using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39
{
	/// <summary>
	/// Responsible for constructing instances of configuration file reader classes.
	/// </summary>
	internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
	{
		#region Methods
		#region Public
		/// <summary>
		/// Gets an instance of the <see cref="IStagingConfigFileReader"/> interface.
		/// </summary>
		/// <param name="fileStream">
		/// The file stream that contains the data to be read.
		/// The caller must ensure that the arguments are not null.
		/// The stream will be disposed of by the caller, not the called code.
		/// </param>
		/// <returns>
		/// An implementation of the <see cref="IStagingConfigFileReader"/> interface representing the version of the class prefix.
		/// </returns>
		/// <exception cref="DataReadException{ReadConfigurationFailureReason}">
		/// Thrown if there was a formatting error when trying to load the file.
		/// </exception>
		public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
		{
			// A null stream fails here, before any parsing is attempted.
			AssertionHelper.NotNull(fileStream, "fileStream");
			// Only XmlException is turned into BadFormat, so stream and IO errors reach the caller
			// unchanged. If Load throws, the stream is not disposed here. Missing elements inside
			// the XML surface later, on the reader's first use.
			try
			{
				// Load from the stream.
				XDocument document = XDocument.Load(fileStream);

				// Close the stream as it is no longer needed.
				fileStream.Dispose();

				// Construct an instance of the configuration reader.
				return new StagingConfigFileReader(document);
			}
			catch (XmlException e)
			{
				// We got an (bubbling up) XML exception trying to read from the document. Throw as a new data exception
				// for the presentation layer.
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
					e,
					ReadConfigurationFailureReason.BadFormat);
			}
		}
		#endregion
		#endregion
	}
}
