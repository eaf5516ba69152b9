/*
 * Rejects a private file transfer cache directory that is null, empty or only whitespace,
 * regardless of any other setting.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class PrivateFileTransferCacheDirectoryMustBeNonWhitespaceValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Only the presence of content is tested, not whether the directory exists or can be
            // written.
            if (string.IsNullOrWhiteSpace(data.PrivateFileTransferCacheDirectory))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.PrivateFileTransferCacheDirectoryInvalid, "Private file transfer cache directory must not be empty or whitespace only");
        }
    }
}
