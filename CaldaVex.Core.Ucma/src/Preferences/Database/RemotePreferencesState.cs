/*
 * Immutable result of reading a remote bundle: its sequence ID and its decompressed text, which
 * must not be null.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database;

using Common.Runtime;

public sealed class RemotePreferencesState
{
    public RemotePreferencesState(int sequenceId, string data)
    {
        AssertionHelper.NotNull(data, "data");

        this.SequenceId = sequenceId;
        this.Data = data;
    }

    public string Data { get; }

    public int SequenceId { get; }
}
