/*
 * Yields one error when the listen port fails NetworkAddressHelper.IsPortValid. There is no
 * default-port switch, so the value is always checked.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ListenPortMustBeValidValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // This assertion runs on first enumeration of the iterator, not at the call to
            // Validate.
            AssertionHelper.NotNull(data, nameof(data));

            if (!NetworkAddressHelper.IsPortValid(data.ListenPort))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ListenPortInvalid, "The Lync/Skype for Business listen port provided is not a valid port.");
        }
    }
}
