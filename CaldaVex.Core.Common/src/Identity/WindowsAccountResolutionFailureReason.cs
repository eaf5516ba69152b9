namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// The reasons a Windows account can fail to be resolved with.
    /// </summary>
    public enum WindowsAccountResolutionFailureReason
    {
        InvalidUserName,
        AccountDoesNotExist
    }
}
