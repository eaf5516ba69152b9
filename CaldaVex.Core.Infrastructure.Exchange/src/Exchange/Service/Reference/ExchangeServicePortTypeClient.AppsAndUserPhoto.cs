/*
 * Builds and sends Exchange web service requests through a WCF client for app install, uninstall
 * and disable, the app marketplace URL, retention policy tags, user photos and an IM list
 * migration flag. For most operations an explicit interface implementation passes a prepared
 * request message straight to the channel that ClientBase provides. Public overloads take the
 * request's values as separate arguments, pack them into that message and call back through the
 * interface. Synchronous overloads split the reply, returning its ServerVersionInfo and passing
 * the body out through an out parameter; asynchronous overloads return the whole response task
 * unchanged.
 */
namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    public partial class ExchangeServicePortTypeClient :
            System.ServiceModel.ClientBase<ExchangeServicePortType>, ExchangeServicePortType {

        #pragma warning disable 1591

        /// <summary>
        /// Packs the four values into one new request object and starts the asynchronous call; the
        /// task yields the full response, so callers read its parts only after awaiting it.
        /// </summary>
        public System.Threading.Tasks.Task<SetImListMigrationCompletedResponse> SetImListMigrationCompletedAsync(
            ExchangeImpersonationType ExchangeImpersonation,
            MailboxCultureType MailboxCulture,
            RequestServerVersion RequestServerVersion,
            SetImListMigrationCompletedType SetImListMigrationCompleted) {

            SetImListMigrationCompletedRequest inValue = new SetImListMigrationCompletedRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SetImListMigrationCompleted = SetImListMigrationCompleted;

            // The cast makes the call bind to the interface member that takes the request message
            // rather than to an overload declared on this class.
            return ((ExchangeServicePortType)this).SetImListMigrationCompletedAsync(inValue);
        }

        /// <summary>
        /// The Advanced state hides this request-message form from default completion lists in
        /// editors that honour EditorBrowsable, steering callers to the unpacked overloads.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserRetentionPolicyTagsResponse ExchangeServicePortType.GetUserRetentionPolicyTags(
            GetUserRetentionPolicyTagsRequest request) {

            // base.Channel is the ClientBase proxy for the contract; nothing is caught or
            // converted here, so channel and service exceptions reach the caller as thrown.
            return base.Channel.GetUserRetentionPolicyTags(request);
        }

        /// <summary>
        /// Returns the ServerVersionInfo of the reply and passes the response body out through
        /// GetUserRetentionPolicyTagsResponse1, so a caller needs both outputs to see the whole
        /// reply.
        /// </summary>
        public ServerVersionInfo GetUserRetentionPolicyTags(
            RequestServerVersion RequestServerVersion,
            GetUserRetentionPolicyTagsType GetUserRetentionPolicyTags1,
            out GetUserRetentionPolicyTagsResponseMessageType GetUserRetentionPolicyTagsResponse1) {

            // A fresh request object is built on every call, so no request state is shared between
            // calls.
            GetUserRetentionPolicyTagsRequest inValue = new GetUserRetentionPolicyTagsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserRetentionPolicyTags = GetUserRetentionPolicyTags1;

            // Without the cast the name would resolve among this class's public overloads; through
            // the interface it reaches the explicit implementation above, which takes the request
            // object.
            GetUserRetentionPolicyTagsResponse retVal = ((ExchangeServicePortType)(this)).
                    GetUserRetentionPolicyTags(inValue);

            // The out value and the returned version info are both read from the same retVal, so
            // they always describe one reply.
            GetUserRetentionPolicyTagsResponse1 = retVal.GetUserRetentionPolicyTagsResponse1;

            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// Returns the channel's task without awaiting it, so this method adds no continuation and
        /// does not wait for the service.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUserRetentionPolicyTagsResponse> ExchangeServicePortType.GetUserRetentionPolicyTagsAsync(
            GetUserRetentionPolicyTagsRequest request) {

            return base.Channel.GetUserRetentionPolicyTagsAsync(request);
        }

        /// <summary>
        /// Unlike the synchronous overload, the whole response object comes back in the task, so
        /// ServerVersionInfo and the body are both read from its result.
        /// </summary>
        public System.Threading.Tasks.Task<GetUserRetentionPolicyTagsResponse> GetUserRetentionPolicyTagsAsync(
            RequestServerVersion RequestServerVersion,
            GetUserRetentionPolicyTagsType GetUserRetentionPolicyTags) {

            GetUserRetentionPolicyTagsRequest inValue = new GetUserRetentionPolicyTagsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserRetentionPolicyTags = GetUserRetentionPolicyTags;

            // Same interface cast as in the synchronous path, here selecting the asynchronous
            // member that takes the request message.
            return ((ExchangeServicePortType)(this)).GetUserRetentionPolicyTagsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        InstallAppResponse ExchangeServicePortType.InstallApp(InstallAppRequest request) {
            // Direct hand-off to the channel, with no checking of the request object before it is
            // sent.
            return base.Channel.InstallApp(request);
        }

        /// <summary>
        /// Same split as the other synchronous overloads: the version info is returned, and
        /// InstallAppResponse1 receives the body of the reply.
        /// </summary>
        public ServerVersionInfo InstallApp(RequestServerVersion RequestServerVersion,
                InstallAppType InstallApp1, out InstallAppResponseType InstallAppResponse1) {

            InstallAppRequest inValue = new InstallAppRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.InstallApp = InstallApp1;

            InstallAppResponse retVal = ((ExchangeServicePortType)(this)).InstallApp(inValue);

            InstallAppResponse1 = retVal.InstallAppResponse1;

            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<InstallAppResponse> ExchangeServicePortType.InstallAppAsync(InstallAppRequest request) {
            return base.Channel.InstallAppAsync(request);
        }

        /// <summary>
        /// The parameter shares its name with the request property; inside the method the bare name
        /// means the parameter, which is then stored in inValue.InstallApp.
        /// </summary>
        public System.Threading.Tasks.Task<InstallAppResponse> InstallAppAsync(RequestServerVersion RequestServerVersion, InstallAppType InstallApp) {

            InstallAppRequest inValue = new InstallAppRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.InstallApp = InstallApp;

            return ((ExchangeServicePortType)(this)).InstallAppAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UninstallAppResponse ExchangeServicePortType.UninstallApp(UninstallAppRequest request) {
            return base.Channel.UninstallApp(request);
        }

        /// <summary>
        /// Builds an uninstall request from the two values and, after the call returns, splits the
        /// reply into the returned version info and the out body.
        /// </summary>
        public ServerVersionInfo UninstallApp(RequestServerVersion RequestServerVersion,
                UninstallAppType UninstallApp1, out UninstallAppResponseType UninstallAppResponse1) {

            UninstallAppRequest inValue = new UninstallAppRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UninstallApp = UninstallApp1;

            // Runs synchronously through the interface member, which blocks until the channel
            // returns a reply or throws.
            UninstallAppResponse retVal = ((ExchangeServicePortType)(this)).UninstallApp(inValue);

            UninstallAppResponse1 = retVal.UninstallAppResponse1;

            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UninstallAppResponse> ExchangeServicePortType.UninstallAppAsync(UninstallAppRequest request) {
            return base.Channel.UninstallAppAsync(request);
        }

        /// <summary>
        /// Returns the pending task with the full UninstallAppResponse rather than splitting it as
        /// the synchronous overload does.
        /// </summary>
        public System.Threading.Tasks.Task<UninstallAppResponse> UninstallAppAsync(RequestServerVersion RequestServerVersion, UninstallAppType UninstallApp) {

            UninstallAppRequest inValue = new UninstallAppRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UninstallApp = UninstallApp;

            return ((ExchangeServicePortType)(this)).UninstallAppAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DisableAppResponse ExchangeServicePortType.DisableApp(DisableAppRequest request) {
            return base.Channel.DisableApp(request);
        }

        /// <summary>
        /// Follows the same pattern as InstallApp and UninstallApp; DisableAppResponse1 is assigned
        /// from the reply before the version info is returned.
        /// </summary>
        public ServerVersionInfo DisableApp(RequestServerVersion RequestServerVersion,
                DisableAppType DisableApp1, out DisableAppResponseType DisableAppResponse1) {

            DisableAppRequest inValue = new DisableAppRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DisableApp = DisableApp1;

            DisableAppResponse retVal = ((ExchangeServicePortType)(this)).DisableApp(inValue);

            DisableAppResponse1 = retVal.DisableAppResponse1;

            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DisableAppResponse> ExchangeServicePortType.DisableAppAsync(DisableAppRequest request) {
            return base.Channel.DisableAppAsync(request);
        }

        /// <summary>
        /// The parameter again shares its name with the request property it fills; the asynchronous
        /// call returns the whole DisableAppResponse.
        /// </summary>
        public System.Threading.Tasks.Task<DisableAppResponse> DisableAppAsync(
            RequestServerVersion RequestServerVersion,
            DisableAppType DisableApp) {

            DisableAppRequest inValue = new DisableAppRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DisableApp = DisableApp;

            return ((ExchangeServicePortType)(this)).DisableAppAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAppMarketplaceUrlResponse ExchangeServicePortType.GetAppMarketplaceUrl(GetAppMarketplaceUrlRequest request) {
            return base.Channel.GetAppMarketplaceUrl(request);
        }

        /// <summary>
        /// The out parameter uses the response message type, while the method itself returns only
        /// the reply's ServerVersionInfo.
        /// </summary>
        public ServerVersionInfo GetAppMarketplaceUrl(RequestServerVersion RequestServerVersion,
                GetAppMarketplaceUrlType GetAppMarketplaceUrl1,
                out GetAppMarketplaceUrlResponseMessageType GetAppMarketplaceUrlResponse1) {

            GetAppMarketplaceUrlRequest inValue = new GetAppMarketplaceUrlRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetAppMarketplaceUrl = GetAppMarketplaceUrl1;

            GetAppMarketplaceUrlResponse retVal = ((ExchangeServicePortType)(this)).
                    GetAppMarketplaceUrl(inValue);

            GetAppMarketplaceUrlResponse1 = retVal.GetAppMarketplaceUrlResponse1;

            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAppMarketplaceUrlResponse> ExchangeServicePortType.GetAppMarketplaceUrlAsync(
            GetAppMarketplaceUrlRequest request) {

            return base.Channel.GetAppMarketplaceUrlAsync(request);
        }

        /// <summary>
        /// Asynchronous form of the marketplace URL request; the body stays inside the returned
        /// response object for the caller to read after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<GetAppMarketplaceUrlResponse> GetAppMarketplaceUrlAsync(
            RequestServerVersion RequestServerVersion,
            GetAppMarketplaceUrlType GetAppMarketplaceUrl) {

            GetAppMarketplaceUrlRequest inValue = new GetAppMarketplaceUrlRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetAppMarketplaceUrl = GetAppMarketplaceUrl;

            return ((ExchangeServicePortType)(this)).GetAppMarketplaceUrlAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserPhotoResponse ExchangeServicePortType.GetUserPhoto(
            GetUserPhotoRequest request) {

            return base.Channel.GetUserPhoto(request);
        }

        /// <summary>
        /// Sends one photo request and returns the version info, with the photo response body
        /// passed out through GetUserPhotoResponse1.
        /// </summary>
        public ServerVersionInfo GetUserPhoto(
            RequestServerVersion RequestServerVersion,
            GetUserPhotoType GetUserPhoto1,
            out GetUserPhotoResponseMessageType GetUserPhotoResponse1) {

            GetUserPhotoRequest inValue = new GetUserPhotoRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserPhoto = GetUserPhoto1;

            GetUserPhotoResponse retVal = ((ExchangeServicePortType)(this)).
                    GetUserPhoto(inValue);

            // The body must be assigned before returning, since C# requires every out parameter to
            // be set on each normal exit.
            GetUserPhotoResponse1 = retVal.GetUserPhotoResponse1;

            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUserPhotoResponse> ExchangeServicePortType.GetUserPhotoAsync(GetUserPhotoRequest request) {
            return base.Channel.GetUserPhotoAsync(request);
        }

        /// <summary>
        /// Builds the request the same way as the synchronous overload but returns the full
        /// response task.
        /// </summary>
        public System.Threading.Tasks.Task<GetUserPhotoResponse> GetUserPhotoAsync(
            RequestServerVersion RequestServerVersion,
            GetUserPhotoType GetUserPhoto) {

            GetUserPhotoRequest inValue = new GetUserPhotoRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserPhoto = GetUserPhoto;

            // Through the interface this reaches the explicit asynchronous implementation above,
            // which forwards straight to the channel.
            return ((ExchangeServicePortType)(this)).GetUserPhotoAsync(inValue);
        }

        #pragma warning restore 1591
    }
}
