namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    /// <summary>
    /// One part of a formatted chat room message being sent.
    /// </summary>
    public interface IWrappedOutboundMessagePart
    {
    }
}
