/*
 * Holds the text of a toast message sent with a conference invitation; the text may be null.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public sealed class WrappedToastMessage
    {
        public WrappedToastMessage(string message)
        {
            this.Message = message;
        }

        public string Message { get; }
    }
}
