/*
 * String constants for presence category names, spelled in lowercase camel case.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public static class WrappedPresenceCategoryName
    {
        public const string ContactCard = "contactCard";
        /// <summary>
        /// Device has no matching member in WrappedCategoryType.
        /// </summary>
        public const string Device = "device";
        public const string Note = "note";
        public const string Services = "services";
        public const string State = "state";
    }
}
