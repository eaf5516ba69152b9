/*
 * Requires the local preferences repository directory to be set, yielding one error when it is
 * null, empty or only whitespace.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class LocalPreferencesRepositoryPathMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Because Validate uses yield, a null argument is caught only once the result is
            // enumerated.
            AssertionHelper.NotNull(data, nameof(data));

            // This check is unconditional; no configuration flag exempts it.
            if (string.IsNullOrWhiteSpace(data.LocalPreferencesRepositoryDirectory))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.LocalPreferencesRepositoryPathNotSupplied, "The Lync/Skype for Business local preferences repository path is not specified.");
        }
    }
}
