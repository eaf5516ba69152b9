using System;
using System.Net;
using System.Security.Claims;
using System.ServiceModel;
using System.ServiceModel.Web;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Modules.Mobile.Services
{
    /// <summary>
    /// The mobile module's identification service: answers a user's credentials with the log-on token that a mobile
    /// client's log-on request carries. The token holds the credentials as the claims the mobile module expects; they
    /// are checked when the session signs in, not here.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    [ServiceContract]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public sealed class HostIdentificationService
    {
        /// <summary>
        /// Issues the log-on tokens.
        /// </summary>
        private readonly ITokenProvider tokenProvider;

        /// <summary>
        /// The claim type of the user name.
        /// </summary>
        private readonly string userNameClaimType;

        /// <summary>
        /// The claim type of the password.
        /// </summary>
        private readonly string passwordClaimType;


        /// <summary>
        /// Constructs the service.
        /// </summary>
        /// <param name="tokenProvider">Issues the log-on tokens.</param>
        /// <param name="userNameClaimType">The claim type of the user name.</param>
        /// <param name="passwordClaimType">The claim type of the password.</param>
        public HostIdentificationService(ITokenProvider tokenProvider, string userNameClaimType, string passwordClaimType)
        {
            // Assertions
            AssertionHelper.NotNull(tokenProvider, "tokenProvider");
            AssertionHelper.NotNullOrEmpty(userNameClaimType, "userNameClaimType");
            AssertionHelper.NotNullOrEmpty(passwordClaimType, "passwordClaimType");

            this.tokenProvider = tokenProvider;
            this.userNameClaimType = userNameClaimType;
            this.passwordClaimType = passwordClaimType;
        }

        /// <summary>
        /// Answers the log-on token of the given credentials (<c>POST token</c> with
        /// <c>{"userName":"...","password":"..."}</c>) as a JSON string. Missing or empty credentials are answered with
        /// 400 (Bad Request) and no token.
        /// </summary>
        /// <param name="credentials">The user's credentials.</param>
        /// <returns>The log-on token, or null when none is issued.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "token", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        public string GetLogOnToken(LogOnCredentials credentials)
        {
            // Errors are answered with a status, not thrown: Mono's web hosting cannot write every fault.
            var response = WebOperationContext.Current.OutgoingResponse;
            if (credentials == null || String.IsNullOrEmpty(credentials.UserName) || String.IsNullOrEmpty(credentials.Password))
            {
                Logger.Verbose("Refusing to issue a log-on token without a user name and password.");
                response.StatusCode = HttpStatusCode.BadRequest;
                response.StatusDescription = "A user name and password are required.";
                return null;
            }

            try
            {
                var token = this.tokenProvider.CreateToken(new[]
                {
                    new Claim(this.userNameClaimType, credentials.UserName),
                    new Claim(this.passwordClaimType, credentials.Password)
                });
                Logger.Verbose("Issued a log-on token to user '{0}'.", credentials.UserName);
                return token;
            }
            catch (TokenGenerationException ex)
            {
                Logger.Error("Could not issue a log-on token to user '{0}'.", ex, credentials.UserName);
                response.StatusCode = HttpStatusCode.InternalServerError;
                return null;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format("[Host Identification Service: Token Provider='{0}']", this.tokenProvider);
        }
    }
}
