/*
 * Turns a V191DockStructure into its data-contract form, serializes it with the injected
 * serializer and saves the resulting string in the preferences environment under one fixed key.
 * The folder and contact lists are projected into DockStructureFolderNodeDso and
 * DockStructureContactDso objects inside a DockStructureDso, which the serializer turns into one
 * string before the environment stores it. Listed failures from serializing or saving are rethrown
 * as DataWriteException carrying a DockStructureWriteFailureReason.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

using CaldaVex.Core.Collaboration.Connectors.Dock.RepositoryDsos.V191;

namespace CaldaVex.Core.Collaboration.Connectors.Dock.V191
{
  /// <summary>
  /// <para><summary>Implementation of a data writer which can write dock structures via the v1.9.1 version specification.</summary></para>
  /// </summary>
  internal sealed class V191DockStructureWriter : IWriter<IWritableCustomPreferencesEnvironment, V191DockStructure>
  {
    /// <summary>
    /// Used by every write to turn the contract object into the string that gets stored.
    /// </summary>
    private readonly IDockStructureSerializer dockStructureSerializer;
    /// <summary>
    /// Fixed at construction; each call to WriteAsync saves under this same key.
    /// </summary>
    private readonly string preferencesKey;

    /// <summary>
    /// <para>Creates a new <see cref="V191DockStructureWriter"/> to write dock structures via the v1.9.1 version specification using the given parameters.</para>
    /// </summary>
    /// <para>
    /// <param name="preferencesKey">
    /// <para>The key under which the serialized dock structure will be saved.</para>
    /// </param>
    /// <param name="dockStructureSerializer">
    /// <para>The <see cref="IDockStructureSerializer"/> to use to serialize the dock structures.</para>
    /// </param>
    /// </para>
    public V191DockStructureWriter(
      string preferencesKey,
      IDockStructureSerializer dockStructureSerializer)
    {
      // A null or empty key is rejected here, so WriteAsync never has to check it.
      AssertionHelper.NotNullOrEmpty(preferencesKey, "preferencesKey");
      AssertionHelper.NotNull(dockStructureSerializer, "dockStructureSerializer");

      this.preferencesKey = preferencesKey;
      this.dockStructureSerializer = dockStructureSerializer;
    }

    //
    // IWriter (Overrides)
    //
    /// <see cref="IWriter{TEnvironment, TData}.WriteAsync(TEnvironment, TData)" />
    public async Task WriteAsync(
      IWritableCustomPreferencesEnvironment environment,
      V191DockStructure data)
    {
      try
      {
        // Select is deferred, so the DSO holds unevaluated queries; the source folders and
        // contacts are only read when the serializer enumerates them, which keeps a failure during
        // that reading inside this try block.
        DockStructureDso dockStructureDso = new DockStructureDso(
          data.Folders
            .Select(f => new DockStructureFolderNodeDso(
              f.Name,
              f.Id,
              f.ParentFolderId,
              f.Expanded)),
          data.Contacts
            .Select(c => new DockStructureContactDso(
              c.Id,
              c.ParentFolderId)));

        // Runs before saving, so if it throws SerializationException nothing is handed to the
        // environment.
        String serializedDockStructure = this.dockStructureSerializer.Serialize(dockStructureDso);

        // Awaiting here lets exceptions from the asynchronous save surface inside the try, where
        // the catch blocks below translate them.
        await environment.SaveCustomPreferenceAsync(this.preferencesKey, serializedDockStructure);
      }
      catch (SerializationException se)
      {
        // The only case mapped to a specific reason, SerializationFailure; every other caught type
        // below uses Unknown, and exception types not listed propagate unchanged.
        throw new DataWriteException<DockStructureWriteFailureReason>(
          "Could not write the dock structure preferences as the data could not be serialized. See inner exception for details.",
          se,
          DockStructureWriteFailureReason.SerializationFailure);
      }
      catch (ObjectDisposedException ode)
      {
        // The original exception is kept as the inner exception in this and each following
        // wrapper.
        throw new DataWriteException<DockStructureWriteFailureReason>(
          "Could not write the dock structure preferences as the environment has been disposed.",
          ode,
          DockStructureWriteFailureReason.Unknown);
      }
      catch (InvalidOperationException ioe)
      {
        throw new DataWriteException<DockStructureWriteFailureReason>(
          "Could not write the dock structure preferences as the environment cannot be written to in its current state. See the inner exception for details.",
          ioe,
          DockStructureWriteFailureReason.Unknown);
      }
      catch (NotSupportedException nse)
      {
        throw new DataWriteException<DockStructureWriteFailureReason>(
          "Could not write the dock structure preferences as the environment does not support saving preferences.",
          nse,
          DockStructureWriteFailureReason.Unknown);
      }
      catch (PreferencesSaveException pe)
      {
        throw new DataWriteException<DockStructureWriteFailureReason>(
          "Could not write the dock structure preferences as the environment failed to save preferences. See the inner exception for details.",
          pe,
          DockStructureWriteFailureReason.Unknown);
      }
      catch (TimeoutException te)
      {
        throw new DataWriteException<DockStructureWriteFailureReason>(
          "Could not write the dock structure preferences as the operation timed out.",
          te,
          DockStructureWriteFailureReason.Unknown);
      }
    }
  }
}
