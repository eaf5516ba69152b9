/*
 * Reads a dock structure from a custom preferences label whose value is an XML document with a
 * dockStructure root marked version 2.8. IsReadableAsync and ReadAsync run the same parse, which
 * rejects a null or empty value, unparsable XML, a missing root or any other version.
 * IsReadableAsync reports a rejection as a status, while ReadAsync throws ArgumentException for
 * it, so callers check readability first. On success the root's text is encoded as UTF-8 and
 * handed to the serialization strategy, and its failures become DataReadException with a failure
 * reason. Both calls finish synchronously and return completed tasks.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database.V28
{
	/// <remarks>
	/// <see cref="CustomPreferencesLabel.Value"/> must not be null when reading using this reader.
	/// </remarks>
	internal sealed class V28DockStructureReader : IReader<ICustomPreferencesLabel, IDockStructureDso>
	{
		private const string DocumentElement = "dockStructure";
		private const string VersionAttribute = "version";
		private const string VersionValue = "2.8";

		/// <summary>
		/// One shared description is reported in both accepted and rejected statuses and in every
		/// read result.
		/// </summary>
		private static readonly IReadOperationDescription OperationDescription = new ReadOperationDescription("Read Preferences Label Dock Structure v2.8");

		private readonly ISerializationStrategy serializationStrategy;

		public V28DockStructureReader(ISerializationStrategy serializationStrategy)
		{
			AssertionHelper.NotNull(serializationStrategy, nameof(serializationStrategy));
			this.serializationStrategy = serializationStrategy;
		}

		public Task<ReadableStatus> IsReadableAsync(ICustomPreferencesLabel environment)
		{
			AssertionHelper.NotNull(environment, nameof(environment));
			PreferencesLabelParseResult parseResult = ParsePreferencesLabelAsXmlDocument(environment);
			return Task.FromResult(parseResult.ReadOperationRejection == null ? new ReadableStatus(OperationDescription) : new ReadableStatus(parseResult.ReadOperationRejection));
		}

		/// <exception cref="DataReadException{T}"/>
		/// <exception cref="ArgumentException">If the value is null.</exception>
		public Task<ReadResult<IDockStructureDso>> ReadAsync(ICustomPreferencesLabel environment)
		{
			AssertionHelper.NotNull(environment, nameof(environment));
			PreferencesLabelParseResult parseResult = ParsePreferencesLabelAsXmlDocument(environment);
			// The element is non-null exactly when there is no rejection, which is why the
			// null-forgiving use below relies on the check that follows.
			XElement? dockStructure = parseResult.DocumentElement;
			if (parseResult.ReadOperationRejection != null)
			{
				// Ignore this as ReadableAsync should be called before ReadAsync.
				throw new ArgumentException($"The preferences label cannot be read by this reader as the XML document could not be parsed due to '{parseResult.ReadOperationRejection.Reason}'.");
			}
			try
			{
				// XElement.Value joins all text inside the root, including text in any child
				// elements, into the single string that gets deserialized.
				byte[] dockStructureData = Encoding.UTF8.GetBytes(dockStructure!.Value);
				return Task.FromResult(new ReadResult<IDockStructureDso>(serializationStrategy.Deserialize<IDockStructureDso>(dockStructureData), OperationDescription));
			}
			catch (ArgumentNullException ex)
			{
				// Null-argument failures are classed as Unknown, whereas content problems below
				// are classed as InvalidData.
				throw new DataReadException<DockStructureDataFailureReason>("Failed to deserialize dock structure. See the inner exception for details.", ex, DockStructureDataFailureReason.Unknown);
			}
			catch (EncoderFallbackException ex)
			{
				// Ignore this as this reader will ignore the preferences label's encoding and assume utf-8.
				throw new DataReadException<DockStructureDataFailureReason>("Failed to deserialize dock structure as the preferences label encoding was not utf-8 compatible. See the inner exception for details.", ex, DockStructureDataFailureReason.InvalidData);
			}
			catch (SerializationException ex)
			{
				throw new DataReadException<DockStructureDataFailureReason>("Failed to deserialize dock structure as the preferences label value did not represent a dock structure. See the inner exception for details.", ex, DockStructureDataFailureReason.InvalidData);
			}
		}

		private static PreferencesLabelParseResult ParsePreferencesLabelAsXmlDocument(ICustomPreferencesLabel environment)
		{
			AssertionHelper.NotNull(environment, nameof(environment));
			string? xml = environment.Value;
			if (string.IsNullOrEmpty(xml))
			{
				string details = $"The preferences label value is '{(xml == null ? "<none>" : "<empty>")}'.";
				return new PreferencesLabelParseResult(new ReadOperationRejection(OperationDescription, details));
			}
			XDocument xmlDocument;
			try
			{
				xmlDocument = XDocument.Parse(environment.Value);
			}
			catch (XmlException ex)
			{
				// Only XmlException becomes a rejection; any other exception from parsing
				// propagates to the caller.
				return new PreferencesLabelParseResult(new ReadOperationRejectionWithError(OperationDescription, "The preferences label could not be parsed as an XML document.", ex));
			}
			// Only the top-level element is checked, so a dockStructure element nested deeper is
			// rejected as missing.
			XElement? documentElement = xmlDocument.Element(DocumentElement);
			if (documentElement == null)
			{
				return new PreferencesLabelParseResult(new ReadOperationRejection(OperationDescription, "The preferences label has no dock structure element."));
			}
			string? documentVersion = documentElement.Attribute(VersionAttribute)?.Value;
			// An ordinal comparison, so only "2.8" passes: "2.80" is rejected, and a missing
			// attribute appears as '' in the details.
			if (!VersionValue.Equals(documentVersion, StringComparison.Ordinal))
			{
				string details = $"Dock structure version '{documentVersion}' does not equal the expected version '{VersionValue}'.";
				return new PreferencesLabelParseResult(new ReadOperationRejection(OperationDescription, details));
			}
			return new PreferencesLabelParseResult(documentElement);
		}
	}
}
