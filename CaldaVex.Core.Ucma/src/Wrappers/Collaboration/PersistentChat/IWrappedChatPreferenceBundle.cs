/*
 * Declares a chat preference bundle: a label, a sequence id and zipped data.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedChatPreferenceBundle
    {
        string Label { get; }
        int SequenceId { get; }
        string ZippedData { get; }
    }
}
