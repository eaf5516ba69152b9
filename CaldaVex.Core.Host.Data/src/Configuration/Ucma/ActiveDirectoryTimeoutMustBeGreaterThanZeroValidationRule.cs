/*
 * Rejects an Active Directory timeout that is not strictly positive, yielding a single error.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ActiveDirectoryTimeoutMustBeGreaterThanZeroValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // The comparison is <=, so a zero span fails as well as a negative one. For example, 0
            // s and -5 s both yield the error, while 1 ms passes.
            if (data.ActiveDirectoryTimeout <= TimeSpan.FromSeconds(0))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectoryTimeoutInvalid, "The Active Directory timeout is less than zero seconds.");
        }
    }
}
