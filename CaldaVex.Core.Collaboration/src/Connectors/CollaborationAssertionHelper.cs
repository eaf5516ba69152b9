/*
 * Checks a combination of supported modality flags and throws ArgumentException, naming the
 * combination, at the first rule it breaks. Instant messaging or group chat must be set.
 * Multiparty and private audio each require instant messaging. Multiparty audio requires both
 * multiparty and private audio. The method returns normally only if every rule holds.
 */
namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;

    public static class CollaborationAssertionHelper
    {
        public static void ValidModalities(SupportedModalities modalities)
        {
            // A value with GroupChat but not InstantMessaging passes this check. It still fails
            // the next check if Multiparty is also set.
            if (!modalities.HasFlag(SupportedModalities.InstantMessaging)
                && !modalities.HasFlag(SupportedModalities.GroupChat))
            {
                throw new ArgumentException(
                    string.Format(
                        "The given modalities '{0}' are not supported. Instant messaging or group chat must be enabled.",
                        modalities));
            }

            if (modalities.HasFlag(SupportedModalities.Multiparty) &&
                !modalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                throw new ArgumentException(
                    string.Format(
                        "The given modalities '{0}' are not supported. You must specify instant messaging when " +
                        "enabling multiparty.",
                        modalities));
            }

            // The private audio rule is checked before the multiparty audio rules, so a value that
            // breaks several rules reports the earliest one.
            if (modalities.HasFlag(SupportedModalities.PrivateAudio) &&
                !modalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                throw new ArgumentException(
                    string.Format(
                        "The given modalities '{0}' are not supported. You must specify instant messaging when " +
                        "enabling private audio.",
                        modalities));
            }

            // MultipartyAudio needs PrivateAudio, and PrivateAudio needs InstantMessaging. A
            // combination that passes every check with MultipartyAudio set therefore also has
            // Multiparty, PrivateAudio and InstantMessaging set.
            if (modalities.HasFlag(SupportedModalities.MultipartyAudio) &&
                !modalities.HasFlag(SupportedModalities.Multiparty))
            {
                throw new ArgumentException(
                    string.Format(
                        "The given modalities '{0}' are not supported. You must specify multiparty when enabling " +
                        "multiparty audio.",
                        modalities));
            }

            if (modalities.HasFlag(SupportedModalities.MultipartyAudio) &&
                !modalities.HasFlag(SupportedModalities.PrivateAudio))
            {
                throw new ArgumentException(
                    string.Format(
                        "The given modalities '{0}' are not supported. You must specify private audio when enabling " +
                        "multiparty audio.",
                        modalities));
            }
        }
    }
}
