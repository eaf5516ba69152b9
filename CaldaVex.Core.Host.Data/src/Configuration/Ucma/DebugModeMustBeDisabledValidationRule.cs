/*
 * Yields an error whenever UseUntrustedConnection is set, so any configuration in that mode fails
 * validation.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class DebugModeMustBeDisabledValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // This flag alone decides the outcome; no other setting is consulted.
            if (data.UseUntrustedConnection)
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.DebugModeEnabled, "The Lync/Skype for Business troubleshooting mode must not be enabled.");
        }
    }
}
