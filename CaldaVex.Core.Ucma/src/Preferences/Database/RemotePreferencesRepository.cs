/*
 * Reads and writes preference bundles on the group chat server through the resolved group chat
 * endpoint, one bundle per key. Data is compressed on the way out and decompressed on the way in.
 * Each bundle carries a sequence ID: GetAsync returns the current one in a RemotePreferencesState,
 * and SetAsync sends the caller's ID and returns the server's new one. Server, connection and data
 * errors become PreferencesRepositoryException with a failure reason, while calling before the
 * endpoint is established fails with InvalidOperationException. Successful saves are counted in a
 * performance counter.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database;

using System;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

using Common.Logging;
using Common.Runtime;
using Common.Utilities;

internal sealed class RemotePreferencesRepository :
    IRemotePreferencesRepository
{
    /// <summary>
    /// SetAsync treats a command failure message as a sequence ID conflict when it starts with this
    /// prefix; the match is ordinal and only at the very start of the message.
    /// </summary>
    private const string SequenceIdErrorCode = "[124]";

    private readonly IPreferencesCompressor preferencesCompressor;

    private readonly PerformanceCounterBundle counterBundle;

    private readonly IEndpointResolver<IWrappedGroupChatEndpoint> groupChatEndpointResolver;

    public RemotePreferencesRepository(IPreferencesCompressor preferencesCompressor, PerformanceCounterBundle counterBundle,
        IEndpointResolver<IWrappedGroupChatEndpoint> groupChatEndpointResolver)
    {
        AssertionHelper.NotNull(preferencesCompressor, "preferencesCompressor");
        AssertionHelper.NotNull(counterBundle, "counterBundle");
        AssertionHelper.NotNull(groupChatEndpointResolver, "groupChatEndpointResolver");

        this.preferencesCompressor = preferencesCompressor;
        this.counterBundle = counterBundle;
        this.groupChatEndpointResolver = groupChatEndpointResolver;
    }

    /// <summary>
    /// Returns null when the server has no bundle for the key, so callers must treat null as never
    /// saved rather than as empty data.
    /// </summary>
    public async Task<RemotePreferencesState> GetAsync(string key)
    {
        AssertionHelper.NotNullOrEmpty(key, "key");

        // This check sits outside the try block, so its InvalidOperationException reaches the
        // caller unwrapped, unlike one thrown by the server call.
        this.AssertGroupChatEndpointEstablished();

        try
        {
            var bundle = await this.groupChatEndpointResolver.Dependency.GroupChatServices.GetChatPreferenceBundleAsync(key);

            if (bundle == null)
            {
                // No preference bundle for the specified key exists, return null
                return null;
            }
            
            // Decompress throws ArgumentException for malformed Base64, which the first catch
            // turns into reason InvalidData.
            return new RemotePreferencesState(bundle.SequenceId, this.preferencesCompressor.Decompress(bundle.ZippedData));
        }
        catch (ArgumentException argumentException)
        {
            throw new PreferencesRepositoryException("Failed to retrieve remote preference bundle for label '" +
                key + "' as the data was invalid. See the inner exception for details.", 
                argumentException, PreferencesRepositoryFailureReason.InvalidData);
        }
        catch (WrappedChatServerConnectionException wrappedChatServerConnectionException)
        {
            throw new PreferencesRepositoryException("Failed to retrieve remote preference bundle for label '" +
                key + "' as a connection to the server is not established.", 
                wrappedChatServerConnectionException, PreferencesRepositoryFailureReason.RemoteConnectionError);
        }
        catch (WrappedCommandFailedException wrappedCommandFailedException)
        {
            throw new PreferencesRepositoryException("Failed to retrieve remote preference bundle for label '" +
                key + "' as the server failed to process the request. See the inner exception for details.", 
                wrappedCommandFailedException, PreferencesRepositoryFailureReason.RemoteConnectionRequestError);
        }
        catch (WrappedRealTimeException wrappedRealTimeException)
        {
            throw new PreferencesRepositoryException("Failed to retrieve remote preference bundle for label '" +
                key + "'. See the inner exception for details.", 
                wrappedRealTimeException, PreferencesRepositoryFailureReason.RemoteConnectionError);
        }
        catch (InvalidOperationException invalidOperationException)
        {
            // The exception stays an InvalidOperationException rather than a repository exception;
            // only the key is added to the message.
            throw new InvalidOperationException("Failed to retrieve remote preference bundle for label '" +
                key + "' as the operation was invalid in the current state. See the inner exception for details.", 
                invalidOperationException);
        }
    }

    /// <summary>
    /// Sends the compressed data together with the sequence ID the caller holds and returns the ID
    /// the server reports. That ID is not stored here, so keeping it for the next save, for example
    /// in a SequenceIdManager, is the caller's job.
    /// </summary>
    public async Task<int> SetAsync(string key, string data, int sequenceId)
    {
        AssertionHelper.NotNullOrEmpty(key, "key");
        // The key must be non-empty, but data only non-null, so an empty string is compressed and
        // saved.
        AssertionHelper.NotNull(data, "data");   

        this.AssertGroupChatEndpointEstablished();
        
        try
        {
            var newSequenceId = await this.groupChatEndpointResolver.Dependency.GroupChatServices.SetChatPreferenceBundleAsync(
                key, sequenceId, this.preferencesCompressor.Compress(data));
            
            // The counter is incremented only after the server call returns, so failed saves are
            // not counted.
            this.counterBundle.PreferencesSavesCounter.Increment(1);
            
            return newSequenceId;
        }
        catch (ArgumentException argumentException)
        {
            // Here an ArgumentException can come from Compress when the data cannot be UTF-8
            // encoded; it is reported as InvalidData.
            throw new PreferencesRepositoryException("Failed to set remote preference bundle for label '" +
                key + "' and sequence ID '" + sequenceId + "' as the data was invalid. " +
                "See the inner exception for details.", 
                argumentException, PreferencesRepositoryFailureReason.InvalidData);
        }
        catch (WrappedChatServerConnectionException wrappedChatServerConnectionException)
        {
                throw new PreferencesRepositoryException("Failed to set remote preference bundle for label '" +
                    key + "' and sequence ID '" + sequenceId + "' as a connection to the server is not " +
                                                               "established. See the inner exception for details.", 
                    wrappedChatServerConnectionException, PreferencesRepositoryFailureReason.RemoteConnectionError);
        }
        catch (WrappedRealTimeException wrappedRealTimeException)
        {
            throw new PreferencesRepositoryException("Failed to set remote preference bundle for label '" +
                key + "' and sequence ID '" + sequenceId + "'. " +
                                                           "See the inner exception for details.", 
                wrappedRealTimeException, PreferencesRepositoryFailureReason.RemoteConnectionError);
        }
        catch (WrappedCommandFailedException wrappedCommandFailedException)
        {
            // The set operation failed either because of a sequence ID conflict, or something else went wrong.
            // We need some way to establish if the command failed because of a sequence ID conflict, so we inspect the error message 
            // for the presence of the sequence ID error code.
            if (wrappedCommandFailedException.Message.StartsWith(SequenceIdErrorCode, StringComparison.Ordinal)) 
            {
                throw new PreferencesRepositoryException("Failed to set remote preference bundle for label '" + key +
                    "' and sequence ID '" + sequenceId + "' as the preferences have been updated by a remote " +
                                                         "endpoint since the previous load or save operation.", 
                    wrappedCommandFailedException, PreferencesRepositoryFailureReason.VersionConflict);
            }
            
            // This test runs only after the prefix test, so a message carrying the conflict prefix
            // is reported as VersionConflict even when its error code is UnknownServerError.
            // Otherwise this branch gives the weaker
            // RemoteConnectionRequestErrorMaybeVersionConflict.
            if (wrappedCommandFailedException.ErrorCode == WrappedGroupChatErrorCode.UnknownServerError)
            {
                throw new PreferencesRepositoryException("Failed to set remote preference bundle for label '" +
                    key + "' and sequence ID '" + sequenceId + "' as the server failed to process request. " +
                    "This may indicate that the preferences have been updated by a remote endpoint since the " +
                    "previous load or save operation. See the inner exception for details.", 
                    wrappedCommandFailedException, PreferencesRepositoryFailureReason.RemoteConnectionRequestErrorMaybeVersionConflict);
            }
            
            // Every other command failure maps to RemoteConnectionRequestError, the same reason
            // GetAsync uses for all command failures.
            throw new PreferencesRepositoryException("Failed to set remote preference bundle for label '" +
                key + "' and sequence ID '" + sequenceId + "' as the server failed to process the request. " +
                "See the inner exception for details.", 
                wrappedCommandFailedException, PreferencesRepositoryFailureReason.RemoteConnectionRequestError);
        }
        catch (InvalidOperationException invalidOperationException)
        {
            throw new InvalidOperationException("Failed to set remote preference bundle for label '" + key +
                 "' and sequence ID '" + sequenceId + "' as the operation was invalid in the current state. " +
                                 "See the inner exception for details.", 
                invalidOperationException);
        }
    }

    /// <summary>
    /// Both public methods call this first, so no server call is attempted while the endpoint is
    /// not established.
    /// </summary>
    private void AssertGroupChatEndpointEstablished()
    {
        if (!this.groupChatEndpointResolver.EndpointIsEstablished)
        {
            throw new InvalidOperationException(
                "Cannot access remote preferences repository as the group chat endpoint is not established.");
        }
    }
}
