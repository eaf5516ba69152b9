using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Wcf
{
    /// <summary>
    /// Runs WCF requests and turns the exceptions WCF throws into <see cref="WcfRequestException"/>s with a failure
    /// reason.
    /// </summary>
    public static class WcfExceptionHelper
    {
        /// <summary>
        /// Runs the given request.
        /// </summary>
        /// <typeparam name="T">The type of the response.</typeparam>
        /// <param name="request">Starts the request.</param>
        /// <returns>A task that completes with the response.</returns>
        /// <exception cref="WcfRequestException">Thrown when the request fails.</exception>
        public static async Task<T> ExecuteAndWrapExceptionsAsync<T>(Func<Task<T>> request)
        {
            AssertionHelper.NotNull(request, nameof(request));

            try
            {
                return await request().ConfigureAwait(false);
            }
            catch (Exception exception) when (TryGetFailureReason(exception, out WcfRequestFailureReason failureReason))
            {
                Logger.Verbose("Wrapping exception of WCF request with failure reason '{0}'.", exception, failureReason);

                throw new WcfRequestException(string.Format("The WCF request failed ({0}). See the inner exception for details.", failureReason), exception, failureReason);
            }
        }

        private static bool TryGetFailureReason(Exception exception, out WcfRequestFailureReason failureReason)
        {
            switch (exception)
            {
                case FaultException _:
                    failureReason = WcfRequestFailureReason.RequestFailed;
                    return true;

                case TimeoutException _:
                    failureReason = WcfRequestFailureReason.Timeout;
                    return true;

                case MessageSecurityException securityException:
                    HttpStatusCode? securityStatusCode = GetStatusCode(securityException);
                    failureReason = securityStatusCode.HasValue ? GetFailureReason(securityStatusCode.Value) : WcfRequestFailureReason.Unauthorized;
                    return true;

                case CommunicationObjectFaultedException _:
                case CommunicationObjectAbortedException _:
                case ObjectDisposedException _:
                case InvalidOperationException _:
                // The channel could not write the request in its message format (e.g. a type its serializer does not
                // know): the request was never sent.
                case SerializationException _:
                    failureReason = WcfRequestFailureReason.CreatedIncorrectly;
                    return true;

                case CommunicationException communicationException when communicationException.InnerException is QuotaExceededException:
                    failureReason = WcfRequestFailureReason.MessageSizeExceeded;
                    return true;

                case EndpointNotFoundException _:
                case ServerTooBusyException _:
                    failureReason = WcfRequestFailureReason.HttpServerError;
                    return true;

                case CommunicationException communicationException:
                    HttpStatusCode? statusCode = GetStatusCode(communicationException);
                    failureReason = statusCode.HasValue ? GetFailureReason(statusCode.Value) : communicationException.InnerException is IOException || communicationException.InnerException is WebException ? WcfRequestFailureReason.IoFailure : WcfRequestFailureReason.UnmappedFailureReason;
                    return true;

                case IOException _:
                    failureReason = WcfRequestFailureReason.IoFailure;
                    return true;

                default:
                    failureReason = default(WcfRequestFailureReason);
                    return false;
            }
        }

        private static WcfRequestFailureReason GetFailureReason(HttpStatusCode statusCode)
        {
            if (statusCode == HttpStatusCode.Unauthorized)
            {
                return WcfRequestFailureReason.Unauthorized;
            }

            if (statusCode == HttpStatusCode.RequestEntityTooLarge)
            {
                return WcfRequestFailureReason.MessageSizeExceeded;
            }

            return (int)statusCode >= 500 ? WcfRequestFailureReason.HttpServerError : WcfRequestFailureReason.UnknownStatusCode;
        }

        private static HttpStatusCode? GetStatusCode(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is WebException webException && webException.Response is HttpWebResponse response)
                {
                    return response.StatusCode;
                }
            }

            return null;
        }
    }
}
