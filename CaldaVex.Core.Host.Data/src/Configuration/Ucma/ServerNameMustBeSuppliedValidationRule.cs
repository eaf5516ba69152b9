/*
 * Requires a server name unless auto-provisioning is enabled, and yields at most one error.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ServerNameMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Like the rest of the iterator body, this check is deferred until enumeration begins.
            AssertionHelper.NotNull(data, nameof(data));

            // Both parts must be true. With auto-provisioning on, any server name is accepted,
            // including none.
            if (string.IsNullOrWhiteSpace(data.ServerName) && !data.IsAutoProvisioningEnabled)
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ServerNameNotSupplied, "The Lync/Skype for Business server name is not specified.");
        }
    }
}
