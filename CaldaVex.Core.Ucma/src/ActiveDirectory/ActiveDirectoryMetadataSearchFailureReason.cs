/*
 * Lists the two reasons an Active Directory metadata search can fail.
 */
namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    public enum ActiveDirectoryMetadataSearchFailureReason
    {
        ObjectNotFound = 0,
        SearchFailed = 1
    }
}
