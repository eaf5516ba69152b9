/*
 * Yields one error when access is restricted by group membership but no group distinguished name
 * is given. In every other case the sequence is empty.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ActiveDirectoryMembershipGroupNameMustBeSuppliedValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Both conditions must hold. An empty group name is accepted while the restriction is
            // off, and a whitespace-only name counts as missing while it is on.
            if (data.IsActiveDirectoryRestrictByGroupMembershipEnabled && string.IsNullOrWhiteSpace(data.ActiveDirectoryRestrictedGroupDistinguishedName))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ActiveDirectoryRestrictedMembershipGroupIsNotSpecified, "The Active Directory group for restricting access is not specified.");
        }
    }
}
