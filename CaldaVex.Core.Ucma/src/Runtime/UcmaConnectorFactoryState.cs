/*
 * Lifecycle states of a connector factory, from Initial through to Disposed.
 */
namespace CaldaVex.Core.Ucma.Runtime
{
    internal enum UcmaConnectorFactoryState
    {
        Initial,
        Initializing,
        Initialized,
        Disposed
    }
}
