/*
 * Holds AlertPrefix, the literal "[ALERT]" text, as a shared constant.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public static class TextMessageConstants
    {
        public const string AlertPrefix = @"[ALERT]";
    }
}
