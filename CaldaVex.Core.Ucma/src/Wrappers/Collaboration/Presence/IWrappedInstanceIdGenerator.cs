/*
 * Declares making a long instance id from a string and a mask bit count.
 */
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public interface IWrappedInstanceIdGenerator
    {
        long CreateInstanceId(string id, int numberOfBitsInMask);
    }
}
