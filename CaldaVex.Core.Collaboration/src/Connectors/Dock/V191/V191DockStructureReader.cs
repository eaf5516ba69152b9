/*
 * Reads the v19.1 dock structure from a custom preferences environment. It loads the string stored
 * under the preferences key, deserializes it through the dock structure serializer into a DSO, and
 * copies the DSO's folders and contacts into a V191DockStructure. IsReadableAsync loads the value
 * and returns a rejection status for a null or empty value or for any of five expected load
 * exceptions. ReadAsync repeats that check, then loads the value again and decodes it, throwing
 * DataReadException for the same failures. The connector also calls IsReadableAsync before
 * ReadAsync, so one dock load through the connector queries the environment three times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.V191
 {
    /// <summary>
    /// Provides methods for reading dock structure instances from an <see cref="IReadableCustomPreferencesEnvironment"/>.
    /// </summary>
    internal sealed class V191DockStructureReader
         : IReader<IReadableCustomPreferencesEnvironment, V191DockStructure>
     {
        /// <summary>
        /// The <see cref="IDockStructureSerializer"/> that provides serialization for <see cref="V191DockStructure"/> instances.
        /// </summary>
        private readonly IDockStructureSerializer dockStructureSerializer;

        /// <summary>
        /// The key to use when loading dock structure preferences.
        /// </summary>
        private readonly string preferencesKey;

        /// <summary>
        /// The <see cref="IReadOperationDescription"/> description for a read dock structure from an <see cref="IReadableCustomPreferencesEnvironment"/> that uses dock structure v19.1 format.
        /// </summary>
        private static readonly IReadOperationDescription
            ReadOperationDescription
                = new ReadOperationDescription(OperationName);

        /// <summary>
        /// The name of the read operation described by this reader.
        /// </summary>
        private const string OperationName
            = "Read Dock Structure Preferences v19.1";

        /// <summary>
        /// Creates a new <see cref="V191DockStructureReader"/> instance.
        /// </summary>
        /// <param name="preferencesKey">The preferences key to use to read and write dock structure preferences.</param>
        /// <param name="dockStructureSerializer">The <see cref="IDockStructureSerializer"/> to use to serialize and deserialize.</param>
        /// <exception cref="ArgumentException"><paramref name="dockStructureSerializer"/> is <c>null</c>.</exception>
        public V191DockStructureReader(
            string preferencesKey,
            IDockStructureSerializer dockStructureSerializer)
        {
            // Only the serializer is checked; preferencesKey is stored as given. The factory
            // passes its constant key, so the reader and writer it creates use the same
            // preference.
            AssertionHelper.NotNull(
                dockStructureSerializer,
                "dockStructureSerializer");

            this.dockStructureSerializer = dockStructureSerializer;
            this.preferencesKey = preferencesKey;
        }

        /// <inheritdoc />
        public async Task<ReadableStatus> IsReadableAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            // A null environment throws ArgumentException instead of producing a rejection, unlike
            // the load failures handled below.
            AssertionHelper.NotNull(environment, "environment");

            try
            {
                // The value is loaded here only to judge readability and is not deserialized. A
                // non-empty value that cannot be decoded still reports readable; that failure
                // shows only in ReadAsync.
                string serializedDockStructureDso
                    = await environment.LoadCustomPreferenceAsync(preferencesKey);
                // Null and empty values are both treated as no stored preference and are rejected.
                if (string.IsNullOrEmpty(serializedDockStructureDso))
                {
                    string reason
                        = "The value for the dock structure preferences is '"
                          + (serializedDockStructureDso == null
                                 ? "<none>"
                                 : "<empty>") + "'.";
                    var rejection
                        = new ReadOperationRejection(
                            ReadOperationDescription,
                            reason);
                    // Every rejection carries the shared static operation description, so a caller
                    // can see which reader declined.
                    return new ReadableStatus(rejection);
                }

                // This is the only path that builds the status from the description instead of
                // from a rejection.
                return new ReadableStatus(ReadOperationDescription);
            }
            catch (ObjectDisposedException)
            {
                // Each expected load failure becomes a rejection with its own reason text, so
                // IsReadableAsync returns rather than throws in these five cases; any other
                // exception type still propagates.
                string reason
                    = $"The value for the dock structure preferences could not be loaded as the environment has been disposed.";
                var rejection
                    = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (InvalidOperationException)
            {
                string reason
                    = $"The value for the dock structure preferences could not be loaded as the environment cannot load preferences in its current state.";
                var rejection
                    = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (NotSupportedException)
            {
                string reason
                    = $"The value for the dock structure preferences could not be loaded as the environment does not support loading preferences.";
                var rejection
                    = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (PreferencesLoadException e)
            {
                // This is the only reason text that carries detail from the exception, namely the
                // environment's FailureReason code.
                string reason
                    = $"The value for the dock structure preferences could not be loaded as the environment encountered an error with code '{e.FailureReason}'.";
                var rejection
                    = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (TimeoutException)
            {
                string reason
                    = $"The value for the dock structure preferences could not be loaded as the operation to load preferences timed out.";
                var rejection
                    = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
        }

        /// <inheritdoc />
        public async Task<ReadResult<V191DockStructure>> ReadAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");

            // The readability check is repeated so that ReadAsync can also be called without a
            // prior IsReadableAsync call.
            ReadableStatus readableStatus = await IsReadableAsync(environment);
            if (!readableStatus.IsReadable)
            {
                // An unreadable environment throws ArgumentException listing the rejected
                // operations joined with commas; the connector wraps this in a
                // PreferencesLoadException.
                throw new ArgumentException(
                    $"This reader cannot read the environment due to '{string.Join(",", readableStatus.RejectedOperations)}'.");
            }

            try
            {
                // This second load supplies the value that is decoded; the value seen by
                // IsReadableAsync is discarded.
                var serializedDockStructureDso
                    = await environment.LoadCustomPreferenceAsync(preferencesKey);

                // The result pairs the decoded structure with the same operation description that
                // the status objects use.
                return new ReadResult<V191DockStructure>(
                    DecodeV191DockStructure(serializedDockStructureDso),
                    ReadOperationDescription);
            }
            catch (SerializationException e)
            {
                // Deserialization errors map to DeserializationFailure. Each load failure below
                // maps to Unknown, mirroring the rejection reasons of IsReadableAsync but thrown
                // instead of returned.
                throw new DataReadException<DockStructureReadFailureReason>(
                    $"Could not deserialize dock structure preferences. See the inner exception for details.",
                    e,
                    DockStructureReadFailureReason.DeserializationFailure);
            }
            catch (ObjectDisposedException e)
            {
                throw new DataReadException<DockStructureReadFailureReason>(
                    $"The value for the dock structure preferences could not be loaded as the environment has been disposed.",
                    e,
                    DockStructureReadFailureReason.Unknown);
            }
            catch (InvalidOperationException e)
            {
                throw new DataReadException<DockStructureReadFailureReason>(
                    $"The value for the dock structure preferences could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.",
                    e,
                    DockStructureReadFailureReason.Unknown);
            }
            catch (NotSupportedException e)
            {
                throw new DataReadException<DockStructureReadFailureReason>(
                    $"The value for the dock structure preferences could not be loaded as the environment does not support loading preferences.",
                    e,
                    DockStructureReadFailureReason.Unknown);
            }
            catch (PreferencesLoadException e)
            {
                throw new DataReadException<DockStructureReadFailureReason>(
                    $"The value for the dock structure preferences could not be loaded as the environment encountered an error. See the inner exception for details.",
                    e,
                    DockStructureReadFailureReason.Unknown);
            }
            catch (TimeoutException e)
            {
                throw new DataReadException<DockStructureReadFailureReason>(
                    $"The value for the dock structure preferences could not be loaded as the operation to load preferences timed out.",
                    e,
                    DockStructureReadFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Decodes the serialized dock structure DSO into an instance.
        /// </summary>
        /// <param name="serializedDockStructureDso">The serialized dock structure DSO.</param>
        /// <returns>A new <see cref="V191DockStructure"/> instance reflecting the decoded <paramref name="serializedDockStructureDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="serializedDockStructureDso"/> is <c>null</c>.</exception>
        /// <exception cref="DataReadException{TReadFailureReason}"><paramref name="serializedDockStructureDso"/> could not be decoded.</exception>
        private V191DockStructure DecodeV191DockStructure(string serializedDockStructureDso)
        {
            // If the second load returns null, this throws ArgumentException, which ReadAsync does
            // not catch, so it reaches the caller unchanged.
            AssertionHelper.NotNull(
                serializedDockStructureDso,
                "serializedDockStructureDso");

            try
            {
                // With DockStructureSerializer, the string is encoded as UTF-8 bytes and passed to
                // its serialization strategy to build a DockStructureDso.
                var dsoDockStructure
                    = dockStructureSerializer.Deserialize(
                        serializedDockStructureDso);

                // Select is deferred, so the V191 folder nodes and their null checks on name and
                // ID run only when Folders is enumerated, after this method and its catch have
                // returned.
                IEnumerable<V191DockStructureFolderNode> folders
                    = dsoDockStructure.Folders
                        .Select(f => new V191DockStructureFolderNode(
                                    f.Name,
                                    f.Id,
                                    f.ParentFolderId,
                                    f.Expanded));
                // Contacts are copied the same way and keep only ID and parent folder ID; a null
                // contact ID fails only when Contacts is enumerated.
                IEnumerable<V191DockStructureContact> contacts
                    = dsoDockStructure.Contacts
                        .Select(
                            c =>
                            new V191DockStructureContact(c.Id, c.ParentFolderId));
                return new V191DockStructure(folders, contacts);
            }
            catch (SerializationException e)
            {
                // Deserialization errors are wrapped here as DeserializationFailure, so this
                // DataReadException passes through ReadAsync's handlers untouched.
                throw new DataReadException<DockStructureReadFailureReason>(
                    "Could not deserialize V191 open conversations preferences. See the inner exception for details.",
                    e,
                    DockStructureReadFailureReason.DeserializationFailure);
            }
        }
    }
}
