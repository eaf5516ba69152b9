/*
 * Asynchronous check on whether group chat is enabled.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IGroupChatEnabledPolicy
    {
        Task AssertGroupChatEnabledAsync();
    }
}
