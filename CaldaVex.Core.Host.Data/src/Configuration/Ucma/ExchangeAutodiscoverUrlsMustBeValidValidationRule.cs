/*
 * Validates the custom Exchange autodiscover URL list, but only when EWS autodiscovery is on and
 * the default URLs are not used. A null or empty list yields one error. Otherwise each entry is
 * checked on its own, so several errors can be yielded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    internal sealed class ExchangeAutodiscoverUrlsMustBeValidValidationRule : IValidationRule<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
    {
        [NotNull, ItemNotNull]
        public IEnumerable<ValidationError<UcmaValidationErrorCode>> Validate([NotNull] IReadOnlyUcmaAdaptorConfiguration data)
        {
            // Validate is an iterator, so this assertion fires only when enumeration starts.
            AssertionHelper.NotNull(data, nameof(data));

            if (data.IsExchangeWebServicesAutodiscoveryEnabled)
            {
                // Using the default URLs makes the custom list irrelevant, so the sequence ends
                // without errors.
                if (data.UseDefaultExchangeAutodiscoverUrls)
                    yield break;

                // A null list and an empty list are treated alike: each produces one error, and
                // the per-entry loop is skipped.
                if (data.ExchangeAutodiscoverUrls == null || !data.ExchangeAutodiscoverUrls.Any())
                {
                    yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ExchangeAutodiscoverUrlsNotSupplied, "The Exchange autodiscover URLs have not been specified.");
                }
                else
                {
                    foreach (string autodiscoverUrl in data.ExchangeAutodiscoverUrls)
                    {
                        if (string.IsNullOrWhiteSpace(autodiscoverUrl))
                            yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ExchangeAutodiscoverUrlNotSupplied, "An Exchange autodiscover URL is empty.");

                        // The whitespace guard stops a blank entry from also being reported as
                        // invalid, so each entry yields at most one error. Only absolute URIs
                        // pass.
                        if (!string.IsNullOrWhiteSpace(autodiscoverUrl) && !Uri.TryCreate(autodiscoverUrl, UriKind.Absolute, out Uri _))
                            yield return new ValidationError<UcmaValidationErrorCode>(UcmaValidationErrorCode.ExchangeAutodiscoverUrlInvalid, "An Exchange autodiscover URL is not a valid URL.");
                    }
                }
            }
        }
    }
}
