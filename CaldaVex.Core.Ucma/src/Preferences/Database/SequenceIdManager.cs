/*
 * Keeps the last known sequence ID for each preferences key in a concurrent dictionary.
 * SetSequenceId adds or overwrites an entry, HasKey tests for one, and GetSequenceId throws
 * KeyNotFoundException for a key that was never set.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database;

using System.Collections.Concurrent;
using System.Collections.Generic;

using Common.Runtime;

internal sealed class SequenceIdManager :
    ISequenceIdManager
{
    private readonly IDictionary<string, int> sequenceIdsByKey;

    public SequenceIdManager() 
    {
        this.sequenceIdsByKey = new ConcurrentDictionary<string, int>();
    }

    public int GetSequenceId(string key)
    {
        AssertionHelper.NotNull(key, "key");

        // Nothing in this class removes entries, so once this check passes the indexer read below
        // finds the key.
        if (!this.sequenceIdsByKey.ContainsKey(key))
        {
            throw new KeyNotFoundException("Failed to retrieve sequence ID for '" + key +
                "' as no sequence ID for that key has been saved.");
        }

        return this.sequenceIdsByKey[key]; 
    }

    public bool HasKey(string key)
    {
        AssertionHelper.NotNull(key, "key");

        return this.sequenceIdsByKey.ContainsKey(key);
    }

    public void SetSequenceId(string key, int sequenceId)
    {
        AssertionHelper.NotNull(key, "key");

        this.sequenceIdsByKey[key] = sequenceId;
    }
}
