/*
 * Requires an explicit Active Directory naming context unless the default one is selected, and
 * yields at most one error.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ActiveDirectoryNamingContextMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Selecting the default naming context skips the check entirely, whatever value is
            // stored.
            if (data.UseDefaultActiveDirectoryNamingContext)
                yield break;

            // Only a null naming context produces the error; the value is not tested for being
            // empty.
            if (data.ActiveDirectoryNamingContext == null)
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectoryNamingContextNotSpecified, "The Active Directory naming context is not specified.");
        }
    }
}
