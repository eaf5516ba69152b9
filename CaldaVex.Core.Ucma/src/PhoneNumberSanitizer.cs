/*
 * Reduces a telephone URI to its bare number by removing a leading tel: prefix and a
 * defaultprofile phone-context suffix; text without them is returned unchanged.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    internal sealed class PhoneNumberSanitizer : IPhoneNumberSanitizer
    {
        private const string TelephoneNumberSuffix = ";phone-context=defaultprofile";

        private const string TelephoneNumberPrefix = "tel:";

        public string SanitizePhoneNumber(string phoneNumber)
        {
            AssertionHelper.NotNull(phoneNumber, "phoneNumber");

            // Only a prefix at the very start is removed, ignoring case.
            if (phoneNumber.StartsWith(PhoneNumberSanitizer.TelephoneNumberPrefix, StringComparison.OrdinalIgnoreCase))
            {
                phoneNumber = phoneNumber.Substring(PhoneNumberSanitizer.TelephoneNumberPrefix.Length);
            }

            int indexOfSuffix = phoneNumber.IndexOf(TelephoneNumberSuffix, StringComparison.OrdinalIgnoreCase);

            if (indexOfSuffix != -1)
            {
                // Cuts at the first occurrence of the suffix, dropping it and anything after it:
                // "TEL:+100;phone-context=defaultprofile" becomes "+100".
                phoneNumber = phoneNumber.Substring(0, indexOfSuffix);
            }

            return phoneNumber;
        }
    }
}
