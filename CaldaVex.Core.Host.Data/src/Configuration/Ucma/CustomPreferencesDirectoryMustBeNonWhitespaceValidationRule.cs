/*
 * Rejects a custom preferences repository directory that is null, empty or only whitespace. No
 * other setting affects the check.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class CustomPreferencesDirectoryMustBeNonWhitespaceValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Only the presence of non-whitespace content is tested here, not the path's format or
            // existence.
            if (string.IsNullOrWhiteSpace(data.CustomPreferencesRepositoryDirectory))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.CustomPreferencesDirectoryInvalid, "Custom preferences directory must not be empty or whitespace only");
        }
    }
}
