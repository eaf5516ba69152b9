/*
 * Resolves the Exchange Web Services URL for an email address through three nested levels.
 * GetExchangeServicesUrlAsync restarts discovery whenever an email address redirect comes back.
 * DoAutodiscoveryFromEmailAddressAsync tries each candidate Autodiscover URL in turn.
 * DoAutodiscoveryFromAutodiscoverUrlAsync calls the service for one candidate and follows URL
 * redirects. Each level reports to the level above through its own result types, and that level
 * converts them. Final failures end in ExchangeServicesProvisionException, raised at the top level
 * or directly by the middle level. One AutodiscoverDiagnosticsContext per top-level call is passed
 * down; the lower levels set and clear its current-URL and iteration fields and append actions to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// All six dependencies are required. The three counters record service requests, email address
    /// redirects and URL redirects, and they are incremented only inside
    /// DoAutodiscoveryFromAutodiscoverUrlAsync.
    /// </summary>
    public sealed class AutodiscoverExchangeServicesUrlProvider : IExchangeServicesUrlProvider
    {
        /// <summary>
        /// Shared limit for both redirect loops. The top level allows at most 10 autodiscovery runs
        /// (attempts 0 to 9) across email address redirects. Each candidate URL allows at most 10
        /// service calls across URL redirects. For example, with 3 candidates one run can cost up
        /// to 3 × 10 = 30 calls, and 10 runs up to 300.
        /// </summary>
        private const Int32 MaxRedirectionAttempts = 10;
        
        private readonly IAutodiscoverUrlProvider autodiscoverUrlProvider;
        private readonly IAutodiscoverService autodiscoverService;
        private readonly IOperationMonitor operationMonitor;
        /// <summary>
        /// Incremented only after a service call returns without throwing, so failed, timed-out or
        /// canceled requests are not counted.
        /// </summary>
        private readonly ICounter exchangeAutodiscoveryServiceRequestsCounter;
        /// <summary>
        /// Incremented once for each email address redirect response, before the redirect target is
        /// handed up to the caller.
        /// </summary>
        private readonly ICounter exchangeAutodiscoveryServiceEmailAddressRedirectsCounter;
        /// <summary>
        /// Incremented once for each URL redirect that is followed within a single candidate's
        /// redirect loop.
        /// </summary>
        private readonly ICounter exchangeAutodiscoveryServiceUrlRedirectCounter;


        /// <summary>
        /// Throws through AssertionHelper if any dependency is null; nothing is called on the
        /// dependencies here.
        /// </summary>
        public AutodiscoverExchangeServicesUrlProvider(IAutodiscoverUrlProvider autodiscoverUrlProvider, IAutodiscoverService autodiscoverService, ICounter exchangeAutodiscoveryServiceRequestsCounter, ICounter exchangeAutodiscoveryServiceEmailAddressRedirectsCounter, ICounter exchangeAutodiscoveryServiceUrlRedirectCounter, IOperationMonitor operationMonitor)
        {
            AssertionHelper.NotNull(autodiscoverUrlProvider, "autodiscoverUrlProvider");
            AssertionHelper.NotNull(autodiscoverService, "autodiscoverService");
            AssertionHelper.NotNull(exchangeAutodiscoveryServiceRequestsCounter, "exchangeAutodiscoveryServiceRequestsCounter");
            AssertionHelper.NotNull(exchangeAutodiscoveryServiceEmailAddressRedirectsCounter, "exchangeAutodiscoveryServiceEmailAddressRedirectsCounter");
            AssertionHelper.NotNull(exchangeAutodiscoveryServiceUrlRedirectCounter, "exchangeAutodiscoveryServiceUrlRedirectCounter");
            AssertionHelper.NotNull(operationMonitor, "operationMonitor");

            this.autodiscoverUrlProvider = autodiscoverUrlProvider;
            this.autodiscoverService = autodiscoverService;
            this.exchangeAutodiscoveryServiceRequestsCounter = exchangeAutodiscoveryServiceRequestsCounter;
            this.exchangeAutodiscoveryServiceEmailAddressRedirectsCounter = exchangeAutodiscoveryServiceEmailAddressRedirectsCounter;
            this.exchangeAutodiscoveryServiceUrlRedirectCounter = exchangeAutodiscoveryServiceUrlRedirectCounter;
            this.operationMonitor = operationMonitor;
        }


        /// <summary>
        ///     Gets the Exchange services URL for a given email address by performing an Autodiscover request and result extraction cycle using email address and URL redirects where necessary.
        /// </summary>
        /// <param name="emailAddress">Email address for which to retrieve the Exchange services URL.</param>
        /// <returns>Task to get the Exchange services URL as a string.</returns>
        public async Task<ExchangeServicesUrlResolutionResult> GetExchangeServicesUrlAsync(String emailAddress)
        {
            // A single context per resolution is shared by every lower-level call, so the final
            // bundle holds the actions from all redirects and all candidates.
            var diagnosticsContext = new AutodiscoverDiagnosticsContext();
            // Starts as the caller's address and is replaced by each redirect target; emailAddress
            // itself stays unchanged so that log and exception messages name the original address.
            var redirectEmailAddress = emailAddress;
            for (int redirectionAttempt = 0; redirectionAttempt < MaxRedirectionAttempts; redirectionAttempt++)
            {
                // Records the current address and its position, for example attempt 2 of 10 after
                // two redirects, so that bundles created deeper down include it.
                diagnosticsContext.CurrentEmailAddressRedirectionIterationDiagnosticParameters = new RedirectionIterationDiagnosticParameters(redirectEmailAddress, redirectionAttempt, MaxRedirectionAttempts);
                Logger.Verbose("Beginning autodiscovery for current redirect target email address '{0}' as attempt '{1}' of '{2}'. The original email address was '{3}'.", redirectEmailAddress, redirectionAttempt, MaxRedirectionAttempts, emailAddress);
                // Each run obtains a fresh candidate list for the current address, so a redirect
                // to another domain can lead to entirely different Autodiscover URLs.
                var autodiscoveryResult = await this.DoAutodiscoveryFromEmailAddressAsync(redirectEmailAddress, diagnosticsContext);
                // A success returns immediately, with a bundle snapshot taken now that contains
                // every action recorded so far.
                if (autodiscoveryResult is SuccessfulEmailAddressAutodiscoveryResult successResult)
                {
                    return new ExchangeServicesUrlResolutionResult(successResult.ExchangeServicesUrl, diagnosticsContext.CreateDiagnosticBundle());
                }
                else if (autodiscoveryResult is EmailAddressRedirectEmailAddressAutodiscoveryResult emailAddressRedirectionResult)
                    {
                    // handle autodiscovery result that resulted in an email address redirect result, for example because the user does not exist on the given server,
                    // by trying autodiscovery on redirect email address
                    var redirectTargetEmailAddress = emailAddressRedirectionResult.EmailAddress;
                    Logger.Verbose("Handling receival of email address redirect result '{0}' as attempt '{1}' of '{2}' for email address '{3}' by extracting and following email address redirect. The original email address was '{4}'.", redirectTargetEmailAddress, redirectionAttempt, MaxRedirectionAttempts, redirectEmailAddress, emailAddress);
                    // Cycles between addresses, such as A to B and back to A, keep consuming
                    // attempts until the limit of 10 ends the loop.
                    redirectEmailAddress = redirectTargetEmailAddress;
                    diagnosticsContext.AddAction("Followed email address redirect result '" + redirectEmailAddress + "'.");
                    continue;
                }
                else if (autodiscoveryResult is FailedEmailAddressAutodiscoveryResult failedAutodiscoverUrlProviderResult)
                {
                    // ThrowProvisioningException throws for the four listed failure reasons. For
                    // any other reason it returns, and the loop goes on to its next attempt with
                    // the same address.
                    ThrowProvisioningException(failedAutodiscoverUrlProviderResult, emailAddress, diagnosticsContext);
                }
                else
                {
                    // Reached for any result type other than the three handled above.
                    throw new ExchangeServicesProvisionException("Could not get exchange services URL for user with email address '" + emailAddress + "' as an unknown result was received.", null, ExchangeServicesProvisionFailureReason.Unknown, diagnosticsContext.CreateDiagnosticBundle());
                }
            }

            // Reached when all 10 attempts ended without a success or a thrown failure, typically
            // through a chain of email redirects; the last redirect target is logged but never
            // tried.
            Logger.Verbose("Abandoning following email address redirect '{0}' for email address '{1}' as the maximum number of email address redirects '{2}' have been followed.", redirectEmailAddress, emailAddress, MaxRedirectionAttempts);
            diagnosticsContext.AddAction($"Exceeded the maximum number of URL redirects '{MaxRedirectionAttempts}'.");

            // The failure reason here is Unknown, unlike the UserNotExist and Infrastructure
            // reasons mapped in ThrowProvisioningException.
            throw new ExchangeServicesProvisionException("Could not get exchange services URL for user with email address '" + emailAddress + "' as too many email redirects were received.", null, ExchangeServicesProvisionFailureReason.Unknown, diagnosticsContext.CreateDiagnosticBundle());
        }

        /// <summary>
        /// Maps the middle level's failure reason to a provisioning failure reason. UserNotExists
        /// becomes UserNotExist, while RedirectsExceeded, CandidateUrlsExhausted and Infrastructure
        /// all become Infrastructure. The bundle is built once before the switch, so both throw
        /// paths share the same snapshot.
        /// </summary>
        private static void ThrowProvisioningException(FailedEmailAddressAutodiscoveryResult failedAutodiscoverUrlProviderResult, string emailAddress, AutodiscoverDiagnosticsContext diagnosticContext)
        {
            AssertionHelper.NotNull(diagnosticContext, "diagnosticContext");
            var diagnosticsBundle = diagnosticContext.CreateDiagnosticBundle();
            switch (failedAutodiscoverUrlProviderResult.FailureReason)
            {
                case AutodiscoverUrlProviderFailureReason.UserNotExists:
                    throw new ExchangeServicesProvisionException("Could not get exchange services URL for user with email address '" + emailAddress + "' as an unknown result was received.", null, ExchangeServicesProvisionFailureReason.UserNotExist, diagnosticsBundle);
                case AutodiscoverUrlProviderFailureReason.RedirectsExceeded:
                case AutodiscoverUrlProviderFailureReason.CandidateUrlsExhausted:
                case AutodiscoverUrlProviderFailureReason.Infrastructure:
                    throw new ExchangeServicesProvisionException("Could not get exchange services URL for user with email address '" + emailAddress + "' as an unknown result was received.", null, ExchangeServicesProvisionFailureReason.Infrastructure, diagnosticsBundle);
                default:
                    return;
            }
        }

        /// <summary>
        /// Prefers the external EWS URL and falls back to the internal one; these are the two
        /// settings requested by AutodiscoverRequestSerializer. For example, settings holding only
        /// InternalEwsUrl yield that URL, and settings with neither yield null, which the caller
        /// treats as having no usable URL.
        /// </summary>
        private static String ExtractExchangeServicesUrl(UserSettingsResult userSettingsResult)
        {
            AssertionHelper.NotNull(userSettingsResult, "userSettingsResult");
            var userSettings = userSettingsResult.Settings;
            userSettings.TryGetValue(UserSettingName.InternalEwsUrl, out var internalEwsUrl);
            userSettings.TryGetValue(UserSettingName.ExternalEwsUrl, out var externalEwsUrl);
            return externalEwsUrl ?? internalEwsUrl;
        }
        /// <summary>
        /// Runs one autodiscovery pass for a single address. It obtains the candidate Autodiscover
        /// URLs and tries them in order, returning on the first success, email address redirect or
        /// definitive failure. Some error kinds skip to the next candidate, and running out of
        /// candidates yields CandidateUrlsExhausted.
        /// </summary>
        private async Task<IEmailAddressAutodiscoveryResult> DoAutodiscoveryFromEmailAddressAsync(String emailAddress, AutodiscoverDiagnosticsContext diagnosticsContext)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, "emailAddress");

            IEnumerable<String> candidateAutodiscoverUrls;
            // An ArgumentException from the URL provider ends the whole resolution at once as
            // UserNotExist, keeping the exception as the inner exception; no candidate is tried.
            try
            {
                candidateAutodiscoverUrls = this.autodiscoverUrlProvider.GetCandidateAutodiscoverUrls(emailAddress);
            }
            catch (ArgumentException e)
            {
                throw new ExchangeServicesProvisionException("Could not get candidate Autodiscover URLs as the email address '" + emailAddress + "' is not valid. See the inner exception for details.", e, ExchangeServicesProvisionFailureReason.UserNotExist, diagnosticsContext.CreateDiagnosticBundle());
            }
            diagnosticsContext.AddAction($"Determined '{candidateAutodiscoverUrls.Count()}' candidate Autodiscover URLs '{String.Join(", ", candidateAutodiscoverUrls)}' from candidate Autodiscover URL provider '{this.autodiscoverUrlProvider}' for email address '{emailAddress}'.");
            // iterate for each candidate autodiscover service url until successful result is found or no more candidates exist
            Logger.Verbose("Performing autodiscovery from '{0}' candidate Autodiscover URLs '{1}' obtained from candidate Autodiscover URL provider '{2}' for email address '{3}'.", candidateAutodiscoverUrls.Count(), String.Join(", ", candidateAutodiscoverUrls), this.autodiscoverUrlProvider, emailAddress);
            // An empty candidate list skips the loop entirely and ends in CandidateUrlsExhausted.
            foreach (var candidateAutodiscoverUrl in candidateAutodiscoverUrls)
            {
                try
                {
                    // Set while this candidate is being tried, so that bundles built meanwhile
                    // name it; the finally block clears it on every exit, including return and
                    // continue.
                    diagnosticsContext.CurrentCandidateAutodiscoverUrl = candidateAutodiscoverUrl;
                    Logger.Verbose("Performing Autodiscovery for candidate URL '{0}' for email address '{1}'.", candidateAutodiscoverUrl, emailAddress);
                    var autodiscoverUrlAutodiscoveryResult = await this.DoAutodiscoveryFromAutodiscoverUrlAsync(emailAddress, candidateAutodiscoverUrl, diagnosticsContext);
                    // successful result in form of exchange services url received; return successful email address autodiscovery result with exchange services url
                    if (autodiscoverUrlAutodiscoveryResult is SuccessfulAutodiscoverUrlAutodiscoveryResult successfulResult)
                    {
                        // Converts the lower level's result to this level's equivalent; the pass
                        // stops at the first success even if later candidates remain.
                        return new SuccessfulEmailAddressAutodiscoveryResult(successfulResult.ExchangeServicesUrl);
                    }
                    // new email address redirect received; return email address redirect email address autodiscovery result with redirect email address
                    else if (autodiscoverUrlAutodiscoveryResult is EmailAddressRedirectAutodiscoverUrlAutodiscoveryResult emailAddressRedirectionResult)
                    {
                        return new EmailAddressRedirectEmailAddressAutodiscoveryResult(emailAddressRedirectionResult.EmailAddress);
                    }
                    else if (autodiscoverUrlAutodiscoveryResult is UrlRedirectsExceededAutodiscoverUrlAutodiscoveryResult)
                    {
                        // maximum redirect count has been exceeded for the current autodiscover URL, try next candidate autodiscover URL, if present
                        Logger.Verbose("Handling exceeding of maximum redirects from candidate Autodiscover URL '{0}' for email address '{1}' by moving to next candidate Autodiscover URL.", candidateAutodiscoverUrl, emailAddress);
                        // Also reached when a candidate returned settings without any EWS URL,
                        // because the lower level reports that case with this same result type.
                        continue;
                    }
                    // unknown result; throw exception as inconsistent state
                    else
                    {
                        // The bundle is created before the finally block runs, so it still names
                        // the current candidate URL.
                        throw new ExchangeServicesProvisionException("Could not get Exchange services URL for user with email address '" + emailAddress + "' as an unknown result was received.", null, ExchangeServicesProvisionFailureReason.Unknown, diagnosticsContext.CreateDiagnosticBundle());
                    }
                }
                catch (AutodiscoverServiceException e)
                {
                    // The failure reason decides whether a service error ends the whole pass or
                    // only this candidate. ErrorResponse and InvalidHttpStatusCodeResponse end the
                    // pass as Infrastructure, UserInvalid ends it as UserNotExists, and
                    // RequestFailed or any other reason moves on to the next candidate.
                    switch (e.FailureReason)
                    {
                        // error response or invalid HTTP status code response; declare Autodiscovery as failed
                        case AutodiscoverFailureReason.ErrorResponse:
                        case AutodiscoverFailureReason.InvalidHttpStatusCodeResponse:
                            {
                                Logger.Verbose("Handling Autodiscover service failure from candidate Autodiscover URL '{0}' for email address '{1}' with failed response by declaring Autodiscovery as failed.", candidateAutodiscoverUrl, emailAddress);
                                diagnosticsContext.AddErrorAction("Failed to get user settings for email address '" + emailAddress + "' from autodiscover URL '" + candidateAutodiscoverUrl + "' as the service returned a failed response.", e);
                                // deliberately terminate autodiscovery and declare failure due to internal or service failure
                                return new FailedEmailAddressAutodiscoveryResult(AutodiscoverUrlProviderFailureReason.Infrastructure);
                            }
                        // the service request failed or another failure reason was reported; try next URL, if present
                        case AutodiscoverFailureReason.RequestFailed:
                        default:
                        {
                            Logger.Verbose("Handling Autodiscover service failure from candidate Autodiscover URL '{0}' for email address '{1}' by moving to next candidate URL.", candidateAutodiscoverUrl, emailAddress);
                            diagnosticsContext.AddErrorAction("Failed to get user settings for email address '" + emailAddress + "' from autodiscover URL '" + candidateAutodiscoverUrl + "' as the service request failed.", e);
                            break;
                        }
                        case AutodiscoverFailureReason.UserInvalid:
                        {
                            Logger.Verbose("Handling Autodiscover service failure from candidate Autodiscover URL '{0}' for email address '{1}' with invalid user result by declaring Autodiscovery as failed.", candidateAutodiscoverUrl, emailAddress);
                            diagnosticsContext.AddErrorAction("Failed to get user settings for email address '" + emailAddress + "' from autodiscover URL '" + candidateAutodiscoverUrl + "' as the user is invalid.", e);
                            return new FailedEmailAddressAutodiscoveryResult(AutodiscoverUrlProviderFailureReason.UserNotExists);
                        }
                    }

                    // Only the RequestFailed and default group reaches this point, through its
                    // break; the other groups return.
                    continue;
                }
                catch (TimeoutException e)
                {
                    // The exception is passed to the logger as well as stored in the diagnostics,
                    // and a timeout never ends the pass on its own.
                    Logger.Verbose("Handling Autodiscover service failure from candidate Autodiscover URL '{0}' for email address '{1}' due to timeout by moving to next candidate URL. See the exception for details.", e, candidateAutodiscoverUrl, emailAddress);
                    diagnosticsContext.AddErrorAction("Failed to get user settings for email address '" + emailAddress + "' from autodiscover URL '" + candidateAutodiscoverUrl + "' as the request timed out.", e);
                    // move to next candidate Autodiscover URL
                    continue;
                }
                catch (OperationCanceledException e)
                {
                    // TaskCanceledException derives from OperationCanceledException, so it is
                    // caught here as well; a cancellation does not stop the pass, and the next
                    // candidate is still tried.
                    Logger.Verbose("Handling Autodiscover service failure from candidate Autodiscover URL '{0}' for email address '{1}' due to cancellation by moving to next candidate URL. See the exception for details.", e, candidateAutodiscoverUrl, emailAddress);
                    diagnosticsContext.AddErrorAction("Failed to get user settings for email address '" + emailAddress + "' from autodiscover URL '" + candidateAutodiscoverUrl + "' as the request was canceled.", e);
                    // move to next candidate Autodiscover URL
                    continue;
                }
                finally
                {
                    diagnosticsContext.CurrentCandidateAutodiscoverUrl = null;
                }
            }

            // Reached when every candidate fell through to the next one, or when there were no
            // candidates.
            Logger.Verbose("Abandoning Autodiscovery from '{0}' candidate Autodiscover URLs '{1}' obtained from candidate Autodiscover URL provider '{2}' for email address '{3}' as all candidate Autodiscover URLs have been exhausted.", candidateAutodiscoverUrls.Count(), String.Join(", ", candidateAutodiscoverUrls), this.autodiscoverUrlProvider, emailAddress);
            diagnosticsContext.AddAction($"Exhausted '{candidateAutodiscoverUrls.Count()}' candidate Autodiscover URLs '{String.Join(", ", candidateAutodiscoverUrls)}' from candidate Autodiscover URL provider '{this.autodiscoverUrlProvider}' for email address '{emailAddress}'.");
            // all candidate urls iterated and no successful Autodiscover result received; fail Autodiscover
            return new FailedEmailAddressAutodiscoveryResult(AutodiscoverUrlProviderFailureReason.CandidateUrlsExhausted);
        }
        /// <summary>
        /// Calls the service for one candidate URL and follows URL redirects up to the limit. Each
        /// call runs through the operation monitor with the current URL as its argument. Exceptions
        /// from the call are not caught here; they propagate to the candidate loop, where their
        /// type decides what happens next.
        /// </summary>
        private async Task<IAutodiscoverUrlAutodiscoveryResult> DoAutodiscoveryFromAutodiscoverUrlAsync(String emailAddress, String autodiscoverUrl, AutodiscoverDiagnosticsContext diagnosticsContext)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, "emailAddress");
            AssertionHelper.NotNullOrEmpty(autodiscoverUrl, "autodiscoverUrl");

            // Replaced by each redirect target; autodiscoverUrl keeps the original candidate for
            // the log messages.
            var redirectAutodiscoverUrl = autodiscoverUrl;

            for (int redirectionAttempt = 0; redirectionAttempt < MaxRedirectionAttempts; redirectionAttempt++)
            {
                Logger.Verbose("Performing autodiscovery with current redirect Autodiscover URL '{0}' as attempt '{1}' of '{2}' for email address '{3}'. The original candidate Autodiscover URL was '{4}'.", redirectAutodiscoverUrl, redirectionAttempt, MaxRedirectionAttempts, emailAddress, autodiscoverUrl);
                try
                {
                    // try autodiscovery on redirect URL
                    diagnosticsContext.CurrentAutodiscoverUrlRedirectionIterationDiagnosticParameters = new RedirectionIterationDiagnosticParameters(redirectAutodiscoverUrl, redirectionAttempt, MaxRedirectionAttempts);
                    // The lambda receives the URL as the monitor's argument rather than capturing
                    // redirectAutodiscoverUrl. The counter below is reached only if this call
                    // returns, so a thrown service exception is not counted.
                    var userSettingsResult = await this.operationMonitor.ExecuteAsync(async url => await this.autodiscoverService.GetUserSettingsAsync(emailAddress, url), redirectAutodiscoverUrl);
                    this.exchangeAutodiscoveryServiceRequestsCounter.Increment();
                    // A result of any type other than the three handled here falls through the end
                    // of the try block and repeats the call with the unchanged URL, using up one
                    // attempt.
                    if (userSettingsResult is UserSettingsResult successUserSettingsResult)
                    {
                        diagnosticsContext.AddAction($"Received user settings result '{successUserSettingsResult}' from Autodiscover service.");
                        Logger.Verbose("Handling receival of user settings result '{0}' from Autodiscover URL '{1}' as attempt '{2}' of '{3}' for email address '{4}' by extracting Exchange services URL.", successUserSettingsResult, redirectAutodiscoverUrl, redirectionAttempt, MaxRedirectionAttempts, emailAddress);
                        // handle successful autodiscovery response by extracting the exchange services url and returning successful autodiscover url result
                        var exchangeServicesUrl = ExtractExchangeServicesUrl(successUserSettingsResult);
                        // Reusing the redirects-exceeded result type is what makes the candidate
                        // loop skip to the next URL instead of failing the pass.
                        if (exchangeServicesUrl == null)
                        {
                            // no Exchange services URL in the settings; move on to the next candidate Autodiscover URL
                            diagnosticsContext.AddAction($"Received user settings result '{successUserSettingsResult}' without an Exchange services URL from Autodiscover URL '{redirectAutodiscoverUrl}'.");
                            return new UrlRedirectsExceededAutodiscoverUrlAutodiscoveryResult();
                        }
                        return new SuccessfulAutodiscoverUrlAutodiscoveryResult(exchangeServicesUrl);
                    }
                    else if (userSettingsResult is EmailAddressRedirectUserSettingsResult emailAddressRedirectUserSettingsResult)
                    {
                        diagnosticsContext.AddAction($"Received email address redirect result '{emailAddressRedirectUserSettingsResult}' from Autodiscover service.");
                        Logger.Verbose("Handling receival of email address redirect user settings result '{0}' from Autodiscover URL '{1}' as attempt '{2}' of '{3}' for email address '{4}' by extracting target redirect email address.", emailAddressRedirectUserSettingsResult, redirectAutodiscoverUrl, redirectionAttempt, MaxRedirectionAttempts, emailAddress);
                        this.exchangeAutodiscoveryServiceEmailAddressRedirectsCounter.Increment();
                        // handle autodiscovery response that resulted in an email address redirect result, for example because the user does not exist on the given server, by extracting and returning the redirect email address
                        // in case the redirect email address returns a result, this will cause the overall autodiscovery to restart using the redirect email address at the top level,
                        // causing another run with candidate URLs, etc.
                        return new EmailAddressRedirectAutodiscoverUrlAutodiscoveryResult(emailAddressRedirectUserSettingsResult.RedirectTarget);
                    }
                    // URL redirect response; follow redirect by handling result and trying autodiscover again with new URL from result
                    else if (userSettingsResult is UrlRedirectUserSettingsResult urlRedirectUserSettingsResult)
                    {
                        diagnosticsContext.AddAction($"Received and followed URL redirect result '{urlRedirectUserSettingsResult}' from Autodiscover service.");
                        Logger.Verbose("Handling receival of URL redirect user settings result '{0}' from Autodiscover URL '{1}' as attempt '{2}' of '{3}' for email address '{4}' by extracting and following URL redirect.", urlRedirectUserSettingsResult, redirectAutodiscoverUrl, redirectionAttempt, MaxRedirectionAttempts, emailAddress);
                        // follow the redirect by using the redirect target autodiscover url in the next loop iteration
                        redirectAutodiscoverUrl = urlRedirectUserSettingsResult.RedirectTarget;
                        // Counted once per followed redirect. For example, a candidate that
                        // redirects twice and then succeeds makes three service calls, three
                        // request counts and two URL redirect counts.
                        this.exchangeAutodiscoveryServiceUrlRedirectCounter.Increment();
                        continue;
                    }
                }
                finally
                {
                    // Cleared after every iteration, including returns. Exceptions reach the
                    // candidate loop only after this runs, so bundles made there no longer include
                    // the URL iteration details.
                    diagnosticsContext.CurrentAutodiscoverUrlRedirectionIterationDiagnosticParameters = null;
                }
            }

            // Reached after 10 calls that each ended in a URL redirect or an unrecognized result;
            // the last redirect target is logged but never called.
            Logger.Verbose("Abandoning following URL redirect '{0}' for email address '{1}' as the maximum number of URL redirects '{2}' have been followed for original Autodiscover URL '{3}'.", redirectAutodiscoverUrl, emailAddress, MaxRedirectionAttempts, autodiscoverUrl);
            diagnosticsContext.AddAction($"Exceeded the maximum number of URL redirects '{MaxRedirectionAttempts}'.");
            // exceeded redirect limit for current candidate URL; return result that indicates this to move to next candidate autodiscover url at the next cycle
            return new UrlRedirectsExceededAutodiscoverUrlAutodiscoveryResult();
        }
    }
}
