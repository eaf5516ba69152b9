/*
 * Writes a dock structure into a custom preferences label as a version 2.8 dockStructure XML
 * document, which is the form V28DockStructureReader accepts. The strategy serializes the DSO to
 * bytes, the bytes are decoded as UTF-8 and set as the root's text, and the whole document
 * replaces the label's Value. Serialization and encoding failures become DataWriteException with
 * InvalidData, and the call finishes synchronously.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database.V28
{
	/// <remarks>
	/// <see cref="ICustomPreferencesLabel.Value"/> must not be null when writing using this writer.
	/// </remarks>
	internal sealed class V28DockStructureWriter : IWriter<ICustomPreferencesLabel, IDockStructureDso>
	{
		private const string DocumentElement = "dockStructure";
		private const string EmptyXml = "<dockStructure version=\"2.8\"></dockStructure>";

		private readonly ISerializationStrategy serializationStrategy;

		public V28DockStructureWriter(ISerializationStrategy serializationStrategy)
		{
			AssertionHelper.NotNull(serializationStrategy, nameof(serializationStrategy));
			this.serializationStrategy = serializationStrategy;
		}

		/// <exception cref="DataWriteException{T}"/>
		public Task WriteAsync(ICustomPreferencesLabel environment, IDockStructureDso data)
		{
			AssertionHelper.NotNull(environment, nameof(environment));
			AssertionHelper.NotNull(data, nameof(data));
			XDocument document = XDocument.Parse(EmptyXml);
			XElement? documentElement = document.Element(DocumentElement);
			// The template constant always has this root, so this guard is not reached with it.
			if (documentElement == null)
			{
				throw new DataWriteException<DockStructureDataFailureReason>("Failed to write the dock structure as generation of the document from the default XML failed.", null, DockStructureDataFailureReason.Unknown);
			}
			try
			{
				byte[] dockStructureData = serializationStrategy.Serialize(data);
				string dockStructure = Encoding.UTF8.GetString(dockStructureData);
				// SetValue replaces the root's content with one text node that is escaped on
				// ToString, so the reader's XElement.Value gets the same string back.
				documentElement.SetValue(dockStructure);
				// Value is only replaced after every step has succeeded, so a failure leaves the
				// label's previous value untouched.
				environment.Value = document.ToString();
				return Task.CompletedTask;
			}
			catch (ArgumentNullException ex)
			{
				throw new DataWriteException<DockStructureDataFailureReason>("Failed to encode dock structure. See the inner exception for details.", ex, DockStructureDataFailureReason.InvalidData);
			}
			catch (DecoderFallbackException ex)
			{
				// The message embeds data through its ToString.
				throw new DataWriteException<DockStructureDataFailureReason>($"Failed to encode dock structure with the value '{data}'. See the inner exception for details.", ex, DockStructureDataFailureReason.InvalidData);
			}
			catch (ArgumentException ex)
			{
				// This clause only receives ArgumentExceptions other than ArgumentNullException
				// and DecoderFallbackException. Both of those derive from ArgumentException, so
				// they must be caught first, and moving this clause up would reroute them here.
				throw new DataWriteException<DockStructureDataFailureReason>("Failed to encode dock structure as the given bytes may contain invalid Unicode code points. See the inner exception for details.", ex, DockStructureDataFailureReason.InvalidData);
			}
			catch (SerializationException ex)
			{
				throw new DataWriteException<DockStructureDataFailureReason>($"Failed to serialize dock structure with the value '{data}'. See the inner exception for details.", ex, DockStructureDataFailureReason.InvalidData);
			}
		}
	}
}
