/*
 * Reports a missing Active Directory forest name, but only when Active Directory autodiscovery is
 * switched on. The result is a lazily evaluated sequence that holds zero or one error.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ActiveDirectoryForestNameMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // With autodiscovery off, the forest name plays no part here, so the sequence ends
            // empty.
            if (!data.IsActiveDirectoryAutodiscoveryEnabled)
                yield break;

            // A null, empty or whitespace-only forest name counts as missing.
            if (string.IsNullOrWhiteSpace(data.ActiveDirectoryForestName))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectoryForestNameNotSpecified, "The Active Directory forest name is not specified.");
        }
    }
}
