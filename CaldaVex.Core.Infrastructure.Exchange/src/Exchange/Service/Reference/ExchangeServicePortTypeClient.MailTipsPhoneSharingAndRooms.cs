/*
 * Exposes out-of-office, service-configuration, mail-tip, phone-call, sharing, team-mailbox, room,
 * message-tracking and conversation operations on a ClientBase proxy. Explicit interface members
 * take one request wrapper and hand it unchanged to base.Channel, the channel ClientBase provides
 * for the contract. Public convenience overloads take the header and body parts as separate
 * arguments, pack them into a new wrapper and call back in through a cast to the contract
 * interface, so both paths end at the same channel call. Synchronous overloads then split the
 * reply into an out body and a returned ServerVersionInfo, while asynchronous ones return the Task
 * of the whole reply wrapper.
 */
namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    public partial class ExchangeServicePortTypeClient : System.ServiceModel.ClientBase<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType>, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType {
        
        /// <summary>
        /// Asynchronous convenience form for reading out-of-office settings. The impersonation
        /// header and the request body go into a fresh GetUserOofSettingsRequest1 wrapper, and the
        /// Task from the interface member is returned as is. Nothing is awaited here, so the caller
        /// receives a Task of GetUserOofSettingsResponse1 and must read both the server version and
        /// the body from that wrapper itself. Neither argument is checked, so a null is stored in
        /// the wrapper just as passed.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsResponse1> GetUserOofSettingsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest GetUserOofSettingsRequest) {
            // A new wrapper is built on every call, so concurrent calls on the same client do not
            // share any request object created here.
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest1 inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest1();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.GetUserOofSettingsRequest = GetUserOofSettingsRequest;
            // The cast to the contract interface is what reaches the explicitly implemented member
            // that takes the wrapper. Explicit implementations are not visible through the class
            // type, so without the cast this call would not bind to that member.
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetUserOofSettingsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit contract member for writing out-of-office settings. It forwards the caller's
        /// wrapper unchanged to base.Channel and returns the channel's reply wrapper. The
        /// EditorBrowsable Advanced setting hides it from editors that filter advanced members,
        /// which points callers toward the unpacked overload below. It remains reachable by casting
        /// the client to the contract interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsResponse1 CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.SetUserOofSettings(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest1 request) {
            // base.Channel is the ClientBase channel for this contract. Any exception thrown by
            // this call propagates straight to the caller, because nothing in this class catches
            // it.
            return base.Channel.SetUserOofSettings(request);
        }
        
        /// <summary>
        /// Synchronous convenience form of the out-of-office update. It takes the impersonation
        /// header and the request body separately, sends them as one SetUserOofSettingsRequest1,
        /// and returns only the ServerVersionInfo part of the reply. The response body comes back
        /// through the out parameter. Here the reply wrapper type carries the 1 suffix and its body
        /// property does not, which is the reverse of the naming most later operations use.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo SetUserOofSettings(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest SetUserOofSettingsRequest, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsResponse SetUserOofSettingsResponse) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest1 inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest1();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.SetUserOofSettingsRequest = SetUserOofSettingsRequest;
            // Going through the interface member rather than calling base.Channel directly keeps a
            // single path for the call. Any change made in the explicit member therefore applies
            // to this overload as well.
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsResponse1 retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).SetUserOofSettings(inValue);
            // The out parameter is assigned only after the call returns. If the channel throws,
            // the exception leaves before this line, and the caller's variable is not definitely
            // assigned.
            SetUserOofSettingsResponse = retVal.SetUserOofSettingsResponse;
            // The version header from the reply is the return value. Callers that need only the
            // body can ignore it, but they must still supply the out variable.
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async contract member for the out-of-office update. Like its synchronous
        /// sibling, it passes the wrapper straight to base.Channel, here returning the channel's
        /// Task without awaiting it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsResponse1> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.SetUserOofSettingsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest1 request) {
            return base.Channel.SetUserOofSettingsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous convenience form of the out-of-office update. It has no out parameter
        /// because the reply does not exist until the Task completes. The caller therefore gets the
        /// full SetUserOofSettingsResponse1 and reads SetUserOofSettingsResponse and
        /// ServerVersionInfo from it after awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsResponse1> SetUserOofSettingsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest SetUserOofSettingsRequest) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest1 inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetUserOofSettingsRequest1();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.SetUserOofSettingsRequest = SetUserOofSettingsRequest;
            // The interface cast selects the overload that takes the wrapper. Without it, the
            // public two-parameter overload would be the only SetUserOofSettingsAsync visible on
            // the class, and a single wrapper argument would not match it.
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).SetUserOofSettingsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for reading service configuration. It forwards the
        /// GetServiceConfigurationRequest wrapper unchanged to base.Channel and returns the reply
        /// wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetServiceConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationRequest request) {
            return base.Channel.GetServiceConfiguration(request);
        }
        
        /// <summary>
        /// Synchronous convenience form that sends four parts in one wrapper: impersonation,
        /// requested server version, mailbox culture and the configuration query body. The body
        /// parameter and the out parameter carry a 1 suffix and map to the wrapper properties
        /// GetServiceConfiguration and GetServiceConfigurationResponse1. The return value is the
        /// server version taken from the reply.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetServiceConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationType GetServiceConfiguration1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationResponseMessageType GetServiceConfigurationResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MailboxCulture = MailboxCulture;
            // The suffixed name exists only on the argument side; the wrapper property it fills
            // has no suffix.
            inValue.GetServiceConfiguration = GetServiceConfiguration1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetServiceConfiguration(inValue);
            // The body is taken from the reply wrapper before the version is returned. Both come
            // from the same retVal, so they describe one server reply.
            GetServiceConfigurationResponse1 = retVal.GetServiceConfigurationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async member for service configuration. It returns base.Channel's Task for the
        /// reply wrapper unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetServiceConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationRequest request) {
            return base.Channel.GetServiceConfigurationAsync(request);
        }
        
        /// <summary>
        /// Asynchronous convenience form for service configuration. Here the body parameter is
        /// named GetServiceConfiguration with no suffix, which C# allows even though it matches the
        /// method name. It is stored in the wrapper property of the same name, and the returned
        /// Task yields the whole reply wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationResponse> GetServiceConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationType GetServiceConfiguration) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetServiceConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MailboxCulture = MailboxCulture;
            // Inside this method, the bare name GetServiceConfiguration on the right refers to the
            // parameter, not the method, because the parameter is found first by simple name
            // lookup.
            inValue.GetServiceConfiguration = GetServiceConfiguration;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetServiceConfigurationAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for mail tips. It forwards the GetMailTipsRequest wrapper to
        /// base.Channel and returns its reply.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetMailTips(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsRequest request) {
            return base.Channel.GetMailTips(request);
        }
        
        /// <summary>
        /// Synchronous mail-tips form. It sets no impersonation header, only server version,
        /// mailbox culture and the body, so the wrapper's impersonation is left unset by this
        /// overload. The reply's GetMailTipsResponse1 body goes to the out parameter, and its
        /// ServerVersionInfo is returned.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetMailTips(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsType GetMailTips1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsResponseMessageType GetMailTipsResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MailboxCulture = MailboxCulture;
            inValue.GetMailTips = GetMailTips1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetMailTips(inValue);
            // As in every synchronous form in this class, the out assignment happens only after
            // the interface member returns successfully.
            GetMailTipsResponse1 = retVal.GetMailTipsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async mail-tips member. The Task from base.Channel is returned directly, so any
        /// await or continuation belongs to the caller.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetMailTipsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsRequest request) {
            return base.Channel.GetMailTipsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous mail-tips form with the same three parts as the synchronous one. The
        /// wrapper is filled, and the interface member's Task of GetMailTipsResponse is returned
        /// without awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsResponse> GetMailTipsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsType GetMailTips) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMailTipsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MailboxCulture = MailboxCulture;
            inValue.GetMailTips = GetMailTips;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetMailTipsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the phone-playback operation. The PlayOnPhoneRequest wrapper goes
        /// unchanged to base.Channel, and the reply wrapper comes back as returned.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.PlayOnPhone(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneRequest request) {
            return base.Channel.PlayOnPhone(request);
        }
        
        /// <summary>
        /// Synchronous phone-playback form. Its parameter order is impersonation, mailbox culture,
        /// then server version, unlike the service-configuration overloads, which put server
        /// version before culture. These header parameters have different types, so passing them in
        /// the wrong position fails to compile rather than sending swapped headers, except when a
        /// literal null is passed. The reply body comes back through PlayOnPhoneResponse1, and the
        /// server version is the result.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo PlayOnPhone(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneType PlayOnPhone1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneResponseMessageType PlayOnPhoneResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.PlayOnPhone = PlayOnPhone1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).PlayOnPhone(inValue);
            // The out body and the returned version are read from the same retVal, so they belong
            // to one reply.
            PlayOnPhoneResponse1 = retVal.PlayOnPhoneResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async member for phone playback. It returns the channel's Task for
        /// PlayOnPhoneResponse unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.PlayOnPhoneAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneRequest request) {
            return base.Channel.PlayOnPhoneAsync(request);
        }
        
        /// <summary>
        /// Asynchronous phone-playback form using the same impersonation, culture, version order as
        /// the synchronous overload. The filled wrapper goes through the interface member, and its
        /// Task is returned.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneResponse> PlayOnPhoneAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneType PlayOnPhone) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PlayOnPhoneRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.PlayOnPhone = PlayOnPhone;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).PlayOnPhoneAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for reading phone-call information. It forwards the
        /// GetPhoneCallInformationRequest wrapper to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetPhoneCallInformation(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationRequest request) {
            return base.Channel.GetPhoneCallInformation(request);
        }
        
        /// <summary>
        /// Synchronous phone-call information form, with the same header order as the playback
        /// overloads: impersonation, mailbox culture, server version, then the body. The reply's
        /// GetPhoneCallInformationResponse1 goes to the out parameter, and its server version is
        /// returned.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetPhoneCallInformation(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationType GetPhoneCallInformation1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationResponseMessageType GetPhoneCallInformationResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetPhoneCallInformation = GetPhoneCallInformation1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetPhoneCallInformation(inValue);
            // Assigned only once the interface call has returned without throwing.
            GetPhoneCallInformationResponse1 = retVal.GetPhoneCallInformationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async member for phone-call information. The channel's Task passes through
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetPhoneCallInformationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationRequest request) {
            return base.Channel.GetPhoneCallInformationAsync(request);
        }
        
        /// <summary>
        /// Asynchronous phone-call information form. It fills the same four wrapper properties as
        /// the synchronous overload and returns the Task of the whole
        /// GetPhoneCallInformationResponse.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationResponse> GetPhoneCallInformationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationType GetPhoneCallInformation) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetPhoneCallInformationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetPhoneCallInformation = GetPhoneCallInformation;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetPhoneCallInformationAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for disconnecting a phone call. The wrapper reaches base.Channel
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.DisconnectPhoneCall(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallRequest request) {
            return base.Channel.DisconnectPhoneCall(request);
        }
        
        /// <summary>
        /// Synchronous disconnect form taking impersonation, culture, server version and the
        /// disconnect body, in that order. The reply's body goes to DisconnectPhoneCallResponse1,
        /// and the version is returned. If the call throws, nothing is returned and the out
        /// parameter is left unassigned from the caller's point of view.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo DisconnectPhoneCall(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallType DisconnectPhoneCall1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallResponseMessageType DisconnectPhoneCallResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DisconnectPhoneCall = DisconnectPhoneCall1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).DisconnectPhoneCall(inValue);
            // The body is taken from the reply wrapper's suffixed property, matching the naming
            // used by the phone and configuration operations.
            DisconnectPhoneCallResponse1 = retVal.DisconnectPhoneCallResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async disconnect member. It returns base.Channel's Task directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.DisconnectPhoneCallAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallRequest request) {
            return base.Channel.DisconnectPhoneCallAsync(request);
        }
        
        /// <summary>
        /// Asynchronous disconnect form. The four parts go into a fresh DisconnectPhoneCallRequest,
        /// and the interface member's Task is returned without awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallResponse> DisconnectPhoneCallAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallType DisconnectPhoneCall) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DisconnectPhoneCallRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DisconnectPhoneCall = DisconnectPhoneCall;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).DisconnectPhoneCallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for sharing metadata. It forwards the wrapper unchanged to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetSharingMetadata(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataRequest request) {
            return base.Channel.GetSharingMetadata(request);
        }
        
        /// <summary>
        /// Synchronous sharing-metadata form. It sets only the server-version header and the body;
        /// impersonation and mailbox culture are left unset on the wrapper by this overload. The
        /// reply body comes back through the out parameter, and the server version is the result.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetSharingMetadata(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataType GetSharingMetadata1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataResponseMessageType GetSharingMetadataResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetSharingMetadata = GetSharingMetadata1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetSharingMetadata(inValue);
            // Filled from the reply's GetSharingMetadataResponse1 after the call returns.
            GetSharingMetadataResponse1 = retVal.GetSharingMetadataResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async sharing-metadata member. The channel's Task is returned as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetSharingMetadataAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataRequest request) {
            return base.Channel.GetSharingMetadataAsync(request);
        }
        
        /// <summary>
        /// Asynchronous sharing-metadata form with the same two parts as the synchronous overload.
        /// The caller reads the body and version from the completed response wrapper.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataResponse> GetSharingMetadataAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataType GetSharingMetadata) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingMetadataRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetSharingMetadata = GetSharingMetadata;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetSharingMetadataAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for refreshing a sharing folder. It passes the wrapper unchanged to
        /// base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.RefreshSharingFolder(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderRequest request) {
            return base.Channel.RefreshSharingFolder(request);
        }
        
        /// <summary>
        /// Synchronous refresh form. Like the other sharing operations, it sets only server version
        /// and body. The reply's RefreshSharingFolderResponse1 goes to the out parameter, and its
        /// ServerVersionInfo is returned.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo RefreshSharingFolder(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderType RefreshSharingFolder1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderResponseMessageType RefreshSharingFolderResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RefreshSharingFolder = RefreshSharingFolder1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).RefreshSharingFolder(inValue);
            // Assigned only after a successful return from the interface member.
            RefreshSharingFolderResponse1 = retVal.RefreshSharingFolderResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async refresh member. The Task from base.Channel passes straight through.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.RefreshSharingFolderAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderRequest request) {
            return base.Channel.RefreshSharingFolderAsync(request);
        }
        
        /// <summary>
        /// Asynchronous refresh form. It builds the two-part wrapper and returns the interface
        /// member's Task of RefreshSharingFolderResponse.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderResponse> RefreshSharingFolderAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderType RefreshSharingFolder) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RefreshSharingFolderRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RefreshSharingFolder = RefreshSharingFolder;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).RefreshSharingFolderAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for reading a sharing folder. It forwards the wrapper to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetSharingFolder(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderRequest request) {
            return base.Channel.GetSharingFolder(request);
        }
        
        /// <summary>
        /// Synchronous sharing-folder form taking server version and body only. It returns the
        /// server version and hands the body back through GetSharingFolderResponse1.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetSharingFolder(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderType GetSharingFolder1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderResponseMessageType GetSharingFolderResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetSharingFolder = GetSharingFolder1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetSharingFolder(inValue);
            // Taken from the same reply wrapper as the returned version.
            GetSharingFolderResponse1 = retVal.GetSharingFolderResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async sharing-folder member. It returns the channel's Task unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetSharingFolderAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderRequest request) {
            return base.Channel.GetSharingFolderAsync(request);
        }
        
        /// <summary>
        /// Asynchronous sharing-folder form. The body parameter shares the method's name, and it is
        /// the value stored, since the parameter takes precedence over the method inside this body.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderResponse> GetSharingFolderAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderType GetSharingFolder) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetSharingFolderRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetSharingFolder = GetSharingFolder;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetSharingFolderAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for setting a team mailbox. The wrapper goes to base.Channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.SetTeamMailbox(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequest request) {
            return base.Channel.SetTeamMailbox(request);
        }
        
        /// <summary>
        /// Synchronous team-mailbox form. Besides server version and body, it carries a
        /// ManagementRole header, which appears on no other operation in this class; there is no
        /// impersonation header. The reply's SetTeamMailboxResponse1 goes to the out parameter, and
        /// the server version is returned.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo SetTeamMailbox(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequestType SetTeamMailbox1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxResponseMessageType SetTeamMailboxResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            // The management role is placed on the wrapper beside the version header. A null here
            // leaves that property unset; what the service makes of that is not decided in this
            // class.
            inValue.ManagementRole = ManagementRole;
            inValue.SetTeamMailbox = SetTeamMailbox1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).SetTeamMailbox(inValue);
            // Assigned from the reply only after the call returns without throwing.
            SetTeamMailboxResponse1 = retVal.SetTeamMailboxResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async team-mailbox member. The channel's Task is returned directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.SetTeamMailboxAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequest request) {
            return base.Channel.SetTeamMailboxAsync(request);
        }
        
        /// <summary>
        /// Asynchronous team-mailbox form with the same three parts, including ManagementRole. It
        /// returns the Task of the whole SetTeamMailboxResponse.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxResponse> SetTeamMailboxAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequestType SetTeamMailbox) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetTeamMailboxRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.SetTeamMailbox = SetTeamMailbox;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).SetTeamMailboxAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for unpinning a team mailbox. It forwards the wrapper to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.UnpinTeamMailbox(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequest request) {
            return base.Channel.UnpinTeamMailbox(request);
        }
        
        /// <summary>
        /// Synchronous unpin form. Unlike the set operation, it takes no management role, only
        /// server version and body. The reply body comes back through UnpinTeamMailboxResponse1,
        /// and the server version is the result.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo UnpinTeamMailbox(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequestType UnpinTeamMailbox1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxResponseMessageType UnpinTeamMailboxResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UnpinTeamMailbox = UnpinTeamMailbox1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).UnpinTeamMailbox(inValue);
            // Read from the same retVal as the returned version.
            UnpinTeamMailboxResponse1 = retVal.UnpinTeamMailboxResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async unpin member. base.Channel's Task is passed back unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.UnpinTeamMailboxAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequest request) {
            return base.Channel.UnpinTeamMailboxAsync(request);
        }
        
        /// <summary>
        /// Asynchronous unpin form. It fills the two wrapper properties and returns the interface
        /// member's Task.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxResponse> UnpinTeamMailboxAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequestType UnpinTeamMailbox) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnpinTeamMailboxRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UnpinTeamMailbox = UnpinTeamMailbox;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).UnpinTeamMailboxAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for room lists. The wrapper is forwarded to base.Channel as given.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetRoomLists(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsRequest request) {
            return base.Channel.GetRoomLists(request);
        }
        
        /// <summary>
        /// Synchronous room-list form with impersonation, mailbox culture, server version and body,
        /// in the same order as the phone operations. The reply's GetRoomListsResponse1 goes to the
        /// out parameter, and the server version is returned.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetRoomLists(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsType GetRoomLists1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsResponseMessageType GetRoomListsResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetRoomLists = GetRoomLists1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetRoomLists(inValue);
            // Assigned only after the interface call returns.
            GetRoomListsResponse1 = retVal.GetRoomListsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async room-list member. It returns the channel's Task directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetRoomListsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsRequest request) {
            return base.Channel.GetRoomListsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous room-list form. It builds the four-part wrapper and returns the Task of
        /// GetRoomListsResponse for the caller to await.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsResponse> GetRoomListsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsType GetRoomLists) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomListsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetRoomLists = GetRoomLists;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetRoomListsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for reading rooms. It forwards the GetRoomsRequest wrapper unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetRooms(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsRequest request) {
            return base.Channel.GetRooms(request);
        }
        
        /// <summary>
        /// Synchronous rooms form, matching the room-list overload in its headers and their order.
        /// The reply's body goes to GetRoomsResponse1, and the version is returned.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetRooms(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsType GetRooms1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsResponseMessageType GetRoomsResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetRooms = GetRooms1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetRooms(inValue);
            // Taken from the same reply as the returned version.
            GetRoomsResponse1 = retVal.GetRoomsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async rooms member. base.Channel's Task passes through.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetRoomsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsRequest request) {
            return base.Channel.GetRoomsAsync(request);
        }
        
        /// <summary>
        /// Asynchronous rooms form. The four parts go into a new wrapper, and the interface
        /// member's Task is returned without awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsResponse> GetRoomsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsType GetRooms) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetRoomsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetRooms = GetRooms;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetRoomsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for finding message-tracking reports. It forwards the wrapper to
        /// base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.FindMessageTrackingReport(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequest request) {
            return base.Channel.FindMessageTrackingReport(request);
        }
        
        /// <summary>
        /// Synchronous search for message-tracking reports. It sends server version and the search
        /// body with no impersonation or culture header. The body parameter type ends in
        /// RequestType rather than Type, as with the team-mailbox bodies. The reply body returns
        /// through FindMessageTrackingReportResponse1.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo FindMessageTrackingReport(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequestType FindMessageTrackingReport1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportResponseMessageType FindMessageTrackingReportResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.FindMessageTrackingReport = FindMessageTrackingReport1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).FindMessageTrackingReport(inValue);
            // Assigned after the call returns without throwing.
            FindMessageTrackingReportResponse1 = retVal.FindMessageTrackingReportResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async member for finding tracking reports. It returns the channel's Task.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.FindMessageTrackingReportAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequest request) {
            return base.Channel.FindMessageTrackingReportAsync(request);
        }
        
        /// <summary>
        /// Asynchronous form of the tracking-report search. The Task yields the full
        /// FindMessageTrackingReportResponse, from which the caller reads both body and version.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportResponse> FindMessageTrackingReportAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequestType FindMessageTrackingReport) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindMessageTrackingReportRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.FindMessageTrackingReport = FindMessageTrackingReport;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).FindMessageTrackingReportAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for getting a message-tracking report. It passes the wrapper unchanged
        /// to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetMessageTrackingReport(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequest request) {
            return base.Channel.GetMessageTrackingReport(request);
        }
        
        /// <summary>
        /// Synchronous tracking-report fetch with server version and body only. The result is the
        /// server version, and the report body comes through the out parameter.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetMessageTrackingReport(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequestType GetMessageTrackingReport1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportResponseMessageType GetMessageTrackingReportResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetMessageTrackingReport = GetMessageTrackingReport1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetMessageTrackingReport(inValue);
            // Read from the same retVal as the returned version.
            GetMessageTrackingReportResponse1 = retVal.GetMessageTrackingReportResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async report-fetch member. It returns base.Channel's Task unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetMessageTrackingReportAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequest request) {
            return base.Channel.GetMessageTrackingReportAsync(request);
        }
        
        /// <summary>
        /// Asynchronous report-fetch form. It builds a two-part wrapper and returns the Task
        /// without awaiting.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportResponse> GetMessageTrackingReportAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequestType GetMessageTrackingReport) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetMessageTrackingReportRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetMessageTrackingReport = GetMessageTrackingReport;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetMessageTrackingReportAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for finding conversations. It forwards the wrapper to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.FindConversation(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationRequest request) {
            return base.Channel.FindConversation(request);
        }
        
        /// <summary>
        /// Synchronous conversation search. Its header order is server version first, then
        /// impersonation, the reverse of the out-of-office and phone overloads; a mismatched
        /// position fails to compile except when a literal null is passed. The reply's
        /// FindConversationResponse1 goes to the out parameter, and the server version is returned.
        /// </summary>
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo FindConversation(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationType FindConversation1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationResponseMessageType FindConversationResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.FindConversation = FindConversation1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).FindConversation(inValue);
            // Assigned only after the call returns.
            FindConversationResponse1 = retVal.FindConversationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <summary>
        /// Explicit async conversation-search member. The Task from base.Channel is returned
        /// directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.FindConversationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationRequest request) {
            return base.Channel.FindConversationAsync(request);
        }
        
        /// <summary>
        /// Asynchronous conversation search with the same version-then-impersonation order. It
        /// returns the Task of the full FindConversationResponse.
        /// </summary>
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationResponse> FindConversationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationType FindConversation) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.FindConversationRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.FindConversation = FindConversation;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).FindConversationAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for applying a conversation action. Like every explicit member in this
        /// class, it passes the ApplyConversationActionRequest wrapper unchanged to base.Channel
        /// and returns the reply wrapper, from which the caller reads the version header and body.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ApplyConversationActionResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.ApplyConversationAction(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ApplyConversationActionRequest request) {
            return base.Channel.ApplyConversationAction(request);
        }
    }
}
