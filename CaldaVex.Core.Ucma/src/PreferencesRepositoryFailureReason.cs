/*
 * Lists why a preferences repository operation failed, from missing keys, paths or entries to
 * remote connection errors, version conflicts and invalid data.
 */
namespace CaldaVex.Core.Ucma
{
    internal enum PreferencesRepositoryFailureReason
    {
        KeyNotFound = 0,
        PathNotFound = 1,
        EntryNotFound = 2,
        RemoteConnectionError = 3,
        RemoteConnectionRequestError = 4,
        VersionConflict = 5,
        RemoteConnectionRequestErrorMaybeVersionConflict = 6,
        InvalidData = 7,
        Unknown = 8
    }
}
