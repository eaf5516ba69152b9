namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// An instant message ready to be sent on an instant messaging flow, in one part
    /// (<see cref="WrappedOutboundInstantMessage"/>) or several (<see cref="WrappedMultipartOutboundInstantMessage"/>).
    /// </summary>
    public interface IWrappedOutboundInstantMessage
    {
    }
}
