/*
 * Adapts a generic ClaimsIdentity data validator into a claims identity validation policy. The
 * constructor stores the validator once, and both checks share it: AssertIdentityValid runs it
 * through ValidityAssertionHelper and rethrows a typed ValidationException as
 * NotSupportedException, while IsIdentityValid calls Validate directly and treats an empty result
 * sequence as valid.
 */
using System;
using System.Linq;
using System.Security.Claims;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// An implementation of <see cref="IClaimsIdentityValidationPolicy"/> that
   /// specifies validation using an <see cref="IDataValidator{T,TError}"/>.
   /// </summary>
   /// <typeparam name="TValidationErrorCode">
   /// The type from which validation error codes are derived.
   /// </typeparam>
   public sealed class DataValidatorClaimsIdentityValidationPolicy<TValidationErrorCode> : IClaimsIdentityValidationPolicy
   {
      public DataValidatorClaimsIdentityValidationPolicy([NotNull] IDataValidator<ClaimsIdentity, TValidationErrorCode> dataValidator)
      {
         AssertionHelper.NotNull(dataValidator, nameof(dataValidator));

         this.dataValidator = dataValidator;
      }

      public void AssertIdentityValid(ClaimsIdentity claimsIdentity)
      {
         AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

         try
         {
            ValidityAssertionHelper.AssertDataValid(dataValidator, claimsIdentity, "claims identity");
         }
         catch (ValidationException<TValidationErrorCode> validationException)
         {
            // Only a ValidationException of this policy's error code type is converted here. The
            // original is kept as the inner exception, so callers can still read the validation
            // details.
            throw new NotSupportedException("The given claims identity does not meet the validation requirements. See the inner exception for details.", validationException);
         }
      }

      public bool IsIdentityValid(ClaimsIdentity claimsIdentity)
      {
         AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

         // Any() stops at the first reported item, so a lazily yielding validator is not
         // enumerated in full.
         return dataValidator.Validate(claimsIdentity).Any() == false;
      }

      public override string ToString()
      {
         return "[Data Validator Claims Identity Validation Policy: Data Validator='" + dataValidator + "']";
      }

      #region fields

      private readonly IDataValidator<ClaimsIdentity, TValidationErrorCode> dataValidator;

      #endregion
   }
}
