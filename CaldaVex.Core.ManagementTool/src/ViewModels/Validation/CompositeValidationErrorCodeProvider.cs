using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
  /// <summary>
  /// Provides the error code for a validation error of a supported type.
  /// Supports any validation error code providers that can either handle a given validation error
  /// or that can handle an inner validation error of the specified validation error.
  /// If more than one validation error code provider supports a given validation error, the first given validation error code provider is used to retrieve the error code.
  /// </summary>
  internal sealed class CompositeValidationErrorCodeProvider : IValidationErrorCodeProvider
  {
    /// <summary>
    /// The sequence is stored as given and enumerated again on every call, so a lazily built
    /// sequence is re-evaluated each time; its order decides which provider wins.
    /// </summary>
    private readonly IEnumerable<IValidationErrorCodeProvider> errorCodeProviders;

    /// <summary>
    /// Creates a composite validation error code provider instance.
    /// </summary>
    /// <param name="errorCodeProviders">The validation error code providers to use.</param>
    /// <exception cref="ArgumentNullException"><paramref name="errorCodeProviders"/> is <see langword="null"/>.</exception>
    public CompositeValidationErrorCodeProvider(IEnumerable<IValidationErrorCodeProvider> errorCodeProviders)
    {
      AssertionHelper.NotNull(errorCodeProviders, nameof(errorCodeProviders));

      this.errorCodeProviders = errorCodeProviders;
    }

    /// <inheritdoc/>
    public bool CanGetErrorCode(IValidationError validationError)
    {
      AssertionHelper.NotNull(validationError, nameof(validationError));

      // Returns false when the sequence is empty, so an empty composite supports no error.
      return errorCodeProviders.Any(provider => provider.CanGetErrorCode(validationError));
    }

    /// <inheritdoc/>
    public Enum GetErrorCode(IValidationError validationError)
    {
      AssertionHelper.NotNull(validationError, nameof(validationError));

      // Checking first turns an unsupported error into an ArgumentException instead of the
      // InvalidOperationException that First would throw on no match.
      if (!CanGetErrorCode(validationError))
      {
        throw new ArgumentException($"Cannot get validation error code for validation error '{validationError}'.", nameof(validationError));
      }

      // Each provider's CanGetErrorCode runs again here, so the first matching provider in
      // sequence order is the one used.
      var errorCodeProvider = errorCodeProviders.First(provider => provider.CanGetErrorCode(validationError));
      return errorCodeProvider.GetErrorCode(validationError);
    }
  }
}
