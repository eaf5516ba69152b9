/*
 * Requires a valid absolute Exchange Web Services URL when EWS autodiscovery is off. With
 * autodiscovery on, nothing is checked.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ExchangeWebServicesUrlMustBeValidValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // This assertion runs on first enumeration, because Validate is an iterator.
            AssertionHelper.NotNull(data, nameof(data));

            if (data.IsExchangeWebServicesAutodiscoveryEnabled)
                yield break;

            // A blank URL yields only this not-supplied error.
            if (string.IsNullOrWhiteSpace(data.ExchangeWebServicesUrl))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ExchangeWebServicesUrlNotSupplied, "The Exchange web services URL is not specified.");

            // The whitespace guard keeps a blank URL from also being reported as invalid. A
            // non-blank value must parse as an absolute URI, so a value such as "ews.asmx" fails.
            if (!string.IsNullOrWhiteSpace(data.ExchangeWebServicesUrl) && !Uri.TryCreate(data.ExchangeWebServicesUrl, UriKind.Absolute, out Uri _))
                yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ExchangeWebServicesUrlInvalid, "The Exchange web services URL is not a valid URL.");
        }
    }
}
