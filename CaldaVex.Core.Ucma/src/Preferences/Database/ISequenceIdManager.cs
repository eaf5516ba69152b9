/*
 * Keeps one integer sequence id for each string key, and can check whether a key is present.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database
{
    public interface ISequenceIdManager
    {
        int GetSequenceId(string key);

        bool HasKey(string key);

        void SetSequenceId(string key, int sequenceId);
    }
}
