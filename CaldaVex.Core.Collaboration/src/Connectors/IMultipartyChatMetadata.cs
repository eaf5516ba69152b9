namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// An item of metadata describing a created multiparty chat.
    /// </summary>
    public interface IMultipartyChatMetadata
    {
    }
}
