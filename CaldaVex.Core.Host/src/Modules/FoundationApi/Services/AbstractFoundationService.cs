namespace CaldaVex.Core.Host.Modules.FoundationApi.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Security.Claims;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Web;
    using System.Text;

    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.Agent;
    using CaldaVex.Core.FrontEnd.FoundationApi.Collaboration;
    using CaldaVex.Core.FrontEnd.FoundationApi.Provisioning;
    using CaldaVex.Core.Host.Transport;

    /// <summary>
    ///     What the three Foundation API services share: bodies are JSON in the client protocol's format (the
    ///     configuration classes by their constructors' parameter names), failures are answered with an HTTP status
    ///     and a JSON object naming the error, and callers carry the authentication service's token as
    ///     <c>Authorization: Bearer &lt;token&gt;</c>.
    /// </summary>
    public abstract class AbstractFoundationService
    {
        private static readonly JsonClientProtocolCodec Codec = new JsonClientProtocolCodec();

        internal AbstractFoundationService(FoundationApiModule module)
        {
            Module = module;
        }

        internal FoundationApiModule Module { get; }

        /// <summary>
        ///     Reads a request body as a value of the given type.
        /// </summary>
        protected static T Read<T>(Stream body)
        {
            using (var reader = new StreamReader(body, Encoding.UTF8))
            {
                return Codec.Decode<T>(reader.ReadToEnd());
            }
        }

        /// <summary>
        ///     Runs an operation and answers with its result as JSON (no content for none), or with the status and
        ///     the message of its failure.
        /// </summary>
        protected static Stream Respond(Func<object> operation)
        {
            object result;
            var status = HttpStatusCode.OK;
            try
            {
                result = operation();
            }
            catch (Exception ex)
            {
                status = StatusOf(ex);
                Logger.Info("A Foundation API call failed with '{0}': {1}", status, ex.Message);
                result = new Dictionary<string, string> { { "error", ex.GetType().Name }, { "message", ex.Message } };
            }

            var response = WebOperationContext.Current.OutgoingResponse;
            response.StatusCode = result == null ? HttpStatusCode.NoContent : status;
            response.ContentType = "application/json; charset=utf-8";
            return new MemoryStream(result == null ? new byte[0] : Encoding.UTF8.GetBytes(Codec.Encode(result)));
        }

        /// <summary>
        ///     Gets the claims of the token the request carries.
        /// </summary>
        /// <exception cref="TokenValidationException">The request carries no valid token.</exception>
        protected ClaimsIdentity Authenticate()
        {
            const string Scheme = "Bearer ";
            var header = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Authorization];
            if (header == null || !header.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase))
            {
                throw new TokenValidationException("The request carries no bearer token.", TokenValidationFailureReason.Other);
            }

            return Module.TokenHandler.ValidateToken(header.Substring(Scheme.Length).Trim()).ClaimsIdentity;
        }

        private static HttpStatusCode StatusOf(Exception exception)
        {
            switch (exception)
            {
                case TokenValidationException _:
                    return HttpStatusCode.Unauthorized;
                case UnauthorizedAccessException _:
                case NoChannelPermissionException _:
                case SendMessageNotAllowedException _:
                    return HttpStatusCode.Forbidden;
                case NotFoundException _:
                case AgentNotFoundException _:
                    return HttpStatusCode.NotFound;
                case AlreadyExistsException _:
                case AgentAlreadyExistsException _:
                case DifferentThrottleTypeException _:
                    return HttpStatusCode.Conflict;
                case RequestThrottledException _:
                    return (HttpStatusCode)429;
                case SerializationException _:
                case ArgumentException _:
                case ChannelRequestFailedException _:
                    return HttpStatusCode.BadRequest;
                case TimeoutException _:
                    return HttpStatusCode.GatewayTimeout;
                default:
                    return HttpStatusCode.InternalServerError;
            }
        }

        /// <summary>
        ///     Lets every request body through as raw bytes, whatever its content type, to the operations that read it
        ///     as a stream.
        /// </summary>
        internal sealed class RawContentTypeMapper : WebContentTypeMapper
        {
            public override WebContentFormat GetMessageFormatForContentType(string contentType)
            {
                return WebContentFormat.Raw;
            }
        }
    }
}
