/*
 * Yields one error when the server port fails NetworkAddressHelper.IsPortValid. No flag is
 * consulted, so the check applies even with auto-provisioning on.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ServerPortMustBeValidValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // This assertion fires only on first enumeration, since Validate is an iterator.
            AssertionHelper.NotNull(data, nameof(data));

            if (!NetworkAddressHelper.IsPortValid(data.ServerPort))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ServerPortInvalid, "The Lync/Skype for Business server port provided is not a valid port.");
        }
    }
}
