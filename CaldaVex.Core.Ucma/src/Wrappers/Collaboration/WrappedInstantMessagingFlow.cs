/*
 * Type with only a parameterless constructor and no state.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public class WrappedInstantMessagingFlow
    {
        public WrappedInstantMessagingFlow()
        {
        }
    }
}
