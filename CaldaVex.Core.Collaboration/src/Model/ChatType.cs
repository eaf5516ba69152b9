/*
 * Lists the chat kinds: private, group and multiparty.
 */
namespace CaldaVex.Core.Collaboration.Model
{
    public enum ChatType
    {
        Private,
        Group,
        Multiparty
    }
}
