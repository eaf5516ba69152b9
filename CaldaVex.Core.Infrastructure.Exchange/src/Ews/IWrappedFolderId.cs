namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// A folder ID: an explicit <see cref="WrappedFolderId"/> or a <see cref="WrappedDistinguishedFolderId"/>.
    /// </summary>
    internal interface IWrappedFolderId
    {

    }
}
