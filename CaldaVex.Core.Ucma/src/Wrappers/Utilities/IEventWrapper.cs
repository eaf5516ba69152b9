/*
 * Implemented by event wrappers; its single method unregisters their event handlers.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Utilities
{
    public interface IEventWrapper
    {
        void UnregisterEventHandlers();
    }
}
