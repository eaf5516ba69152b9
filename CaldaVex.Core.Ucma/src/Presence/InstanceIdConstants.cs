/*
 * Fixed instance ids for presence categories, plus the bit widths of the masks used to derive
 * machine state and device instance ids.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Instance ids are long values, while the two mask widths are int bit counts and not ids.
    /// </summary>
    internal static class InstanceIdConstants
    {
        public const long AggregateStateInstanceId = 0L;
        public const long AutomatonContactCardInstanceId = 5L;
        public const long BaseMachineStateInstanceId = 805306368L; //0x30000000
        public const int NumberOfBitsInMaskForMachineStateInstanceId = 4; // 16 machine state instance IDs
        public const int NumberOfBitsInMaskForDeviceInstanceId = 0; // 1 device instance ID
        public const long StaticUserStateInstanceId = 536870912L; //0x20000000
        public const long TimeBoundedUserStateInstanceId = 603979776L; //0x24000000
        public const long PhotoContactCardInstanceId = 6L;
    }
}
