/*
 * Wraps Exchange service operations as a WCF client in two layers per operation: junk marking, app
 * manifest retrieval, and changes to IM contacts, IM groups and the IM list. Each explicit
 * ExchangeServicePortType member passes a finished request wrapper straight to base.Channel, the
 * proxy that ClientBase holds, and returns the wrapper the channel produces. Each public overload
 * builds that wrapper from separate header and body arguments, then calls the explicit member
 * through an interface cast, because explicitly implemented members cannot be reached through the
 * class type. Synchronous overloads split the reply into an out body and a returned
 * ServerVersionInfo header. Asynchronous overloads pass the whole response wrapper through in a
 * Task. The members shown keep no state of their own beyond the channel the base class supplies.
 */
namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    public partial class ExchangeServicePortTypeClient : System.ServiceModel.ClientBase<ExchangeServicePortType>, ExchangeServicePortType {
        
        /// <remarks/>
        public ServerVersionInfo MarkAsJunk(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MarkAsJunkType MarkAsJunk1, out MarkAsJunkResponseType MarkAsJunkResponse1) {
            // A new request wrapper is built on every call, so no header or body value carries
            // over from an earlier invocation. The three header arguments and the body argument
            // are copied across as given, nulls included, with no checks here.
            MarkAsJunkRequest inValue = new MarkAsJunkRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MarkAsJunk = MarkAsJunk1;
            // Casting this to ExchangeServicePortType selects the interface member that takes a
            // MarkAsJunkRequest, not this five-argument overload. The call blocks until the reply
            // wrapper comes back or an exception is thrown.
            MarkAsJunkResponse retVal = ((ExchangeServicePortType)(this)).MarkAsJunk(inValue);
            // The out parameter is assigned only after the call returns. If the call throws, the
            // exception leaves the method before either the body or the version header reaches the
            // caller.
            MarkAsJunkResponse1 = retVal.MarkAsJunkResponse1;
            // The version header is the return value and the body goes out through
            // MarkAsJunkResponse1. For example, var v = client.MarkAsJunk(imp, culture, ver, body,
            // out var reply) leaves the header in v and the body in reply.
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This is the explicit implementation of the asynchronous interface member.
        /// EditorBrowsableState.Advanced keeps it out of default member lists in editors, so
        /// callers normally see the flattened overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MarkAsJunkResponse> ExchangeServicePortType.MarkAsJunkAsync(MarkAsJunkRequest request) {
            // The channel's Task is returned without awaiting or wrapping it. Its completion,
            // result and any fault are therefore exactly those of the channel call.
            return base.Channel.MarkAsJunkAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<MarkAsJunkResponse> MarkAsJunkAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MarkAsJunkType MarkAsJunk) {
            // No reply is unpacked here. The caller awaits the Task and reads ServerVersionInfo
            // and MarkAsJunkResponse1 from the MarkAsJunkResponse wrapper itself.
            MarkAsJunkRequest inValue = new MarkAsJunkRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MarkAsJunk = MarkAsJunk;
            // The cast dispatches to the explicit MarkAsJunkAsync above, which forwards to the
            // channel. Only building the wrapper happens synchronously; the Task goes back to the
            // caller unawaited.
            return ((ExchangeServicePortType)(this)).MarkAsJunkAsync(inValue);
        }

        /// <summary>
        /// This explicit member sends the GetAppManifests request over the proxy channel and blocks
        /// until a GetAppManifestsResponse arrives or the call fails.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAppManifestsResponse ExchangeServicePortType.GetAppManifests(GetAppManifestsRequest request) {
            // The wrapper is handed over untouched, so any header or body fields the caller left
            // null stay null on the channel side of this method.
            return base.Channel.GetAppManifests(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo GetAppManifests(RequestServerVersion RequestServerVersion, GetAppManifestsType GetAppManifests1, out GetAppManifestsResponseType GetAppManifestsResponse1) {
            // This request carries only RequestServerVersion and the body. Unlike every other
            // overload in this class, no ExchangeImpersonation or MailboxCulture value is taken or
            // set, so those fields are never assigned by this code.
            GetAppManifestsRequest inValue = new GetAppManifestsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetAppManifests = GetAppManifests1;
            // The interface cast is needed because the request-taking GetAppManifests is
            // implemented explicitly and cannot be called through the class type.
            GetAppManifestsResponse retVal = ((ExchangeServicePortType)(this)).GetAppManifests(inValue);
            // The body type here is GetAppManifestsResponseType, matching MarkAsJunk. The other
            // operations in this class return bodies named with ResponseMessageType.
            GetAppManifestsResponse1 = retVal.GetAppManifestsResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This is the asynchronous counterpart of the explicit GetAppManifests member. Like that
        /// member, it is hidden from default editor listings.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAppManifestsResponse> ExchangeServicePortType.GetAppManifestsAsync(GetAppManifestsRequest request) {
            return base.Channel.GetAppManifestsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetAppManifestsResponse> GetAppManifestsAsync(RequestServerVersion RequestServerVersion, GetAppManifestsType GetAppManifests) {
            // Like the synchronous overload, this builds a wrapper with only the version header
            // and the GetAppManifests body set.
            GetAppManifestsRequest inValue = new GetAppManifestsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetAppManifests = GetAppManifests;
            // The caller gets the whole GetAppManifestsResponse and must read
            // GetAppManifestsResponse1 and ServerVersionInfo from it after awaiting.
            return ((ExchangeServicePortType)(this)).GetAppManifestsAsync(inValue);
        }

        /// <summary>
        /// This explicit member forwards AddNewImContactToGroupRequest to the channel. It is the
        /// only route to the channel used by the synchronous overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddNewImContactToGroupResponse ExchangeServicePortType.AddNewImContactToGroup(AddNewImContactToGroupRequest request) {
            return base.Channel.AddNewImContactToGroup(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo AddNewImContactToGroup(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddNewImContactToGroupType AddNewImContactToGroup1, out AddNewImContactToGroupResponseMessageType AddNewImContactToGroupResponse1) {
            // Impersonation, culture and version headers go on the request together with the body.
            // Passing null for a header just leaves that property unset on the wrapper.
            AddNewImContactToGroupRequest inValue = new AddNewImContactToGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddNewImContactToGroup = AddNewImContactToGroup1;
            // The call runs through the interface so that it reaches the explicit member above
            // rather than recursing into this overload.
            AddNewImContactToGroupResponse retVal = ((ExchangeServicePortType)(this)).AddNewImContactToGroup(inValue);
            // The body comes back as an AddNewImContactToGroupResponseMessageType. Whatever result
            // codes it holds are handed to the caller unchecked; this method never inspects them.
            AddNewImContactToGroupResponse1 = retVal.AddNewImContactToGroupResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This explicit asynchronous member passes the request to the channel's Task-based
        /// AddNewImContactToGroupAsync.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddNewImContactToGroupResponse> ExchangeServicePortType.AddNewImContactToGroupAsync(AddNewImContactToGroupRequest request) {
            return base.Channel.AddNewImContactToGroupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddNewImContactToGroupResponse> AddNewImContactToGroupAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddNewImContactToGroupType AddNewImContactToGroup) {
            // This overload builds the same four-field wrapper as the synchronous one, but returns
            // before any network result is known.
            AddNewImContactToGroupRequest inValue = new AddNewImContactToGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddNewImContactToGroup = AddNewImContactToGroup;
            // The returned Task yields the full AddNewImContactToGroupResponse, with the header
            // and the body still together.
            return ((ExchangeServicePortType)(this)).AddNewImContactToGroupAsync(inValue);
        }

        /// <summary>
        /// This explicit member sends AddNewTelUriContactToGroupRequest through base.Channel and
        /// returns the channel's reply wrapper unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddNewTelUriContactToGroupResponse ExchangeServicePortType.AddNewTelUriContactToGroup(AddNewTelUriContactToGroupRequest request) {
            return base.Channel.AddNewTelUriContactToGroup(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo AddNewTelUriContactToGroup(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddNewTelUriContactToGroupType AddNewTelUriContactToGroup1, out AddNewTelUriContactToGroupResponseMessageType AddNewTelUriContactToGroupResponse1) {
            // The body argument is the AddNewTelUriContactToGroupType value. The header fields are
            // filled the same way as for the IM contact operations.
            AddNewTelUriContactToGroupRequest inValue = new AddNewTelUriContactToGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddNewTelUriContactToGroup = AddNewTelUriContactToGroup1;
            // The synchronous call blocks here. Any exception from the channel propagates to the
            // caller with the out parameter left unassigned.
            AddNewTelUriContactToGroupResponse retVal = ((ExchangeServicePortType)(this)).AddNewTelUriContactToGroup(inValue);
            // The body and the header are separated so that the caller receives the body through
            // the out argument and the header as the return value.
            AddNewTelUriContactToGroupResponse1 = retVal.AddNewTelUriContactToGroupResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This asynchronous explicit member is a one-line pass-through to the channel. Keeping it
        /// separate lets the public overload reuse it through the interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddNewTelUriContactToGroupResponse> ExchangeServicePortType.AddNewTelUriContactToGroupAsync(AddNewTelUriContactToGroupRequest request) {
            return base.Channel.AddNewTelUriContactToGroupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddNewTelUriContactToGroupResponse> AddNewTelUriContactToGroupAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddNewTelUriContactToGroupType AddNewTelUriContactToGroup) {
            // The request is built synchronously before the Task is created, so argument values
            // read here are fixed at call time.
            AddNewTelUriContactToGroupRequest inValue = new AddNewTelUriContactToGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddNewTelUriContactToGroup = AddNewTelUriContactToGroup;
            // The Task from the explicit member is returned directly, so awaiting it observes the
            // channel's own result or fault.
            return ((ExchangeServicePortType)(this)).AddNewTelUriContactToGroupAsync(inValue);
        }

        /// <summary>
        /// This explicit member hands AddImContactToGroupRequest to the proxy channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddImContactToGroupResponse ExchangeServicePortType.AddImContactToGroup(AddImContactToGroupRequest request) {
            return base.Channel.AddImContactToGroup(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo AddImContactToGroup(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddImContactToGroupType AddImContactToGroup1, out AddImContactToGroupResponseMessageType AddImContactToGroupResponse1) {
            // The wrapper receives all three headers plus the AddImContactToGroupType body, in the
            // same shape as the other contact operations.
            AddImContactToGroupRequest inValue = new AddImContactToGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddImContactToGroup = AddImContactToGroup1;
            // The interface cast reaches the explicit AddImContactToGroup above, which performs
            // the actual blocking channel call.
            AddImContactToGroupResponse retVal = ((ExchangeServicePortType)(this)).AddImContactToGroup(inValue);
            // AddImContactToGroupResponse1 is read from the wrapper only after a normal return, so
            // it is never set from a failed call.
            AddImContactToGroupResponse1 = retVal.AddImContactToGroupResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This explicit asynchronous member returns the channel's Task for
        /// AddImContactToGroupAsync without adding continuations.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddImContactToGroupResponse> ExchangeServicePortType.AddImContactToGroupAsync(AddImContactToGroupRequest request) {
            return base.Channel.AddImContactToGroupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddImContactToGroupResponse> AddImContactToGroupAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddImContactToGroupType AddImContactToGroup) {
            // There is no out parameter here; the response wrapper stays whole inside the Task.
            AddImContactToGroupRequest inValue = new AddImContactToGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddImContactToGroup = AddImContactToGroup;
            // The wrapper goes through the explicit member above, so the only work done before
            // returning is building the request.
            return ((ExchangeServicePortType)(this)).AddImContactToGroupAsync(inValue);
        }

        /// <summary>
        /// This explicit member sends RemoveImContactFromGroupRequest through the channel, blocking
        /// until the reply or a fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveImContactFromGroupResponse ExchangeServicePortType.RemoveImContactFromGroup(RemoveImContactFromGroupRequest request) {
            return base.Channel.RemoveImContactFromGroup(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo RemoveImContactFromGroup(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveImContactFromGroupType RemoveImContactFromGroup1, out RemoveImContactFromGroupResponseMessageType RemoveImContactFromGroupResponse1) {
            // The removal request carries the same impersonation, culture and version headers as
            // the add operations. Only its body type differs.
            RemoveImContactFromGroupRequest inValue = new RemoveImContactFromGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveImContactFromGroup = RemoveImContactFromGroup1;
            // The cast is required to call the explicit request-taking member. A direct call would
            // bind back to this public overload's signature set.
            RemoveImContactFromGroupResponse retVal = ((ExchangeServicePortType)(this)).RemoveImContactFromGroup(inValue);
            // The body comes back as RemoveImContactFromGroupResponseMessageType. The header comes
            // back separately through the return statement below.
            RemoveImContactFromGroupResponse1 = retVal.RemoveImContactFromGroupResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This is the asynchronous explicit member for RemoveImContactFromGroup, forwarding the
        /// request wrapper to the channel untouched.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveImContactFromGroupResponse> ExchangeServicePortType.RemoveImContactFromGroupAsync(RemoveImContactFromGroupRequest request) {
            return base.Channel.RemoveImContactFromGroupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<RemoveImContactFromGroupResponse> RemoveImContactFromGroupAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveImContactFromGroupType RemoveImContactFromGroup) {
            // This builds the same request as the synchronous overload. The caller must await the
            // Task to learn whether the removal reply arrived.
            RemoveImContactFromGroupRequest inValue = new RemoveImContactFromGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveImContactFromGroup = RemoveImContactFromGroup;
            // The returned Task carries the complete RemoveImContactFromGroupResponse, leaving the
            // caller to unpack the body and the version header.
            return ((ExchangeServicePortType)(this)).RemoveImContactFromGroupAsync(inValue);
        }

        /// <summary>
        /// This explicit member forwards AddImGroupRequest to base.Channel and returns the
        /// AddImGroupResponse it yields.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddImGroupResponse ExchangeServicePortType.AddImGroup(AddImGroupRequest request) {
            return base.Channel.AddImGroup(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo AddImGroup(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddImGroupType AddImGroup1, out AddImGroupResponseMessageType AddImGroupResponse1) {
            // The AddImGroupType body travels with the three header values. None of them are
            // validated or defaulted in this method.
            AddImGroupRequest inValue = new AddImGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddImGroup = AddImGroup1;
            // The blocking call goes through the interface. This is the one point in the method
            // where network I/O happens.
            AddImGroupResponse retVal = ((ExchangeServicePortType)(this)).AddImGroup(inValue);
            // The body is copied to the out argument before the header is returned. Both come from
            // the same reply wrapper retVal.
            AddImGroupResponse1 = retVal.AddImGroupResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This explicit asynchronous member passes the AddImGroup request straight to the
        /// channel's Task-returning method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddImGroupResponse> ExchangeServicePortType.AddImGroupAsync(AddImGroupRequest request) {
            return base.Channel.AddImGroupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddImGroupResponse> AddImGroupAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddImGroupType AddImGroup) {
            // Arguments are copied into a new AddImGroupRequest, so changing the argument
            // variables after this call returns does not affect the wrapper's fields.
            AddImGroupRequest inValue = new AddImGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddImGroup = AddImGroup;
            // The cast dispatches to the explicit AddImGroupAsync, and its Task is returned
            // without being awaited.
            return ((ExchangeServicePortType)(this)).AddImGroupAsync(inValue);
        }

        /// <summary>
        /// This explicit member forwards AddDistributionGroupToImListRequest to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddDistributionGroupToImListResponse ExchangeServicePortType.AddDistributionGroupToImList(AddDistributionGroupToImListRequest request) {
            return base.Channel.AddDistributionGroupToImList(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo AddDistributionGroupToImList(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddDistributionGroupToImListType AddDistributionGroupToImList1, out AddDistributionGroupToImListResponseMessageType AddDistributionGroupToImListResponse1) {
            // The body is an AddDistributionGroupToImListType value. The headers are set exactly
            // as for the IM contact and group operations.
            AddDistributionGroupToImListRequest inValue = new AddDistributionGroupToImListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddDistributionGroupToImList = AddDistributionGroupToImList1;
            // The blocking channel call happens through the explicit member. Its reply wrapper is
            // kept in retVal so that both parts can be read from it.
            AddDistributionGroupToImListResponse retVal = ((ExchangeServicePortType)(this)).AddDistributionGroupToImList(inValue);
            // The body comes back as AddDistributionGroupToImListResponseMessageType through the
            // out argument, and the header comes back as the result.
            AddDistributionGroupToImListResponse1 = retVal.AddDistributionGroupToImListResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This asynchronous explicit member hands the distribution group request to the channel
        /// and returns its Task directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddDistributionGroupToImListResponse> ExchangeServicePortType.AddDistributionGroupToImListAsync(AddDistributionGroupToImListRequest request) {
            return base.Channel.AddDistributionGroupToImListAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddDistributionGroupToImListResponse> AddDistributionGroupToImListAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, AddDistributionGroupToImListType AddDistributionGroupToImList) {
            // The four fields are set on a fresh wrapper. Nothing is sent until the explicit
            // member below reaches the channel.
            AddDistributionGroupToImListRequest inValue = new AddDistributionGroupToImListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddDistributionGroupToImList = AddDistributionGroupToImList;
            // The caller receives the whole AddDistributionGroupToImListResponse and reads the
            // body and ServerVersionInfo after awaiting.
            return ((ExchangeServicePortType)(this)).AddDistributionGroupToImListAsync(inValue);
        }

        /// <summary>
        /// This explicit member sends GetImItemListRequest through the channel and returns
        /// GetImItemListResponse.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetImItemListResponse ExchangeServicePortType.GetImItemList(GetImItemListRequest request) {
            return base.Channel.GetImItemList(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo GetImItemList(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetImItemListType GetImItemList1, out GetImItemListResponseMessageType GetImItemListResponse1) {
            // The GetImItemListType body is placed beside the three headers. This read operation
            // is built the same way as the write operations in this class.
            GetImItemListRequest inValue = new GetImItemListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetImItemList = GetImItemList1;
            // The interface cast routes to the explicit member above, which blocks on the channel
            // until the item list reply is returned.
            GetImItemListResponse retVal = ((ExchangeServicePortType)(this)).GetImItemList(inValue);
            // GetImItemListResponse1 holds the returned body. The caller gets it through the out
            // argument, while the version header is the return value.
            GetImItemListResponse1 = retVal.GetImItemListResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This asynchronous explicit member for GetImItemList is a direct pass-through of the
        /// request wrapper to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetImItemListResponse> ExchangeServicePortType.GetImItemListAsync(GetImItemListRequest request) {
            return base.Channel.GetImItemListAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetImItemListResponse> GetImItemListAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetImItemListType GetImItemList) {
            // This builds the item list request synchronously, then hands it on for the
            // asynchronous send.
            GetImItemListRequest inValue = new GetImItemListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetImItemList = GetImItemList;
            // The Task completes with the whole GetImItemListResponse, so the body is not
            // unwrapped here.
            return ((ExchangeServicePortType)(this)).GetImItemListAsync(inValue);
        }

        /// <summary>
        /// This explicit member forwards GetImItemsRequest to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetImItemsResponse ExchangeServicePortType.GetImItems(GetImItemsRequest request) {
            return base.Channel.GetImItems(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo GetImItems(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetImItemsType GetImItems1, out GetImItemsResponseMessageType GetImItemsResponse1) {
            // The GetImItemsType body names what is requested. The headers are copied across as
            // given.
            GetImItemsRequest inValue = new GetImItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetImItems = GetImItems1;
            // The blocking call goes through the interface. An exception thrown here leaves the
            // out argument unassigned for the caller.
            GetImItemsResponse retVal = ((ExchangeServicePortType)(this)).GetImItems(inValue);
            // The body of type GetImItemsResponseMessageType goes out through the out argument,
            // and the header is returned below.
            GetImItemsResponse1 = retVal.GetImItemsResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This explicit asynchronous member for GetImItems returns the channel's Task unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetImItemsResponse> ExchangeServicePortType.GetImItemsAsync(GetImItemsRequest request) {
            return base.Channel.GetImItemsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetImItemsResponse> GetImItemsAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetImItemsType GetImItems) {
            // The wrapper is filled from the four arguments; no copies of the argument objects are
            // made by this code.
            GetImItemsRequest inValue = new GetImItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetImItems = GetImItems;
            // The cast reaches the explicit GetImItemsAsync, and the resulting Task is returned to
            // the caller unawaited.
            return ((ExchangeServicePortType)(this)).GetImItemsAsync(inValue);
        }

        /// <summary>
        /// This explicit member passes RemoveContactFromImListRequest to the channel and returns
        /// the reply wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveContactFromImListResponse ExchangeServicePortType.RemoveContactFromImList(RemoveContactFromImListRequest request) {
            return base.Channel.RemoveContactFromImList(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo RemoveContactFromImList(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveContactFromImListType RemoveContactFromImList1, out RemoveContactFromImListResponseMessageType RemoveContactFromImListResponse1) {
            // The RemoveContactFromImListType body is set alongside the three headers on a new
            // request.
            RemoveContactFromImListRequest inValue = new RemoveContactFromImListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveContactFromImList = RemoveContactFromImList1;
            // The interface call blocks on the channel. Its wrapper supplies both the out body and
            // the returned header.
            RemoveContactFromImListResponse retVal = ((ExchangeServicePortType)(this)).RemoveContactFromImList(inValue);
            // The body, typed RemoveContactFromImListResponseMessageType, is handed to the caller
            // without inspection.
            RemoveContactFromImListResponse1 = retVal.RemoveContactFromImListResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This asynchronous explicit member forwards the removal request to the channel's
        /// Task-based method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveContactFromImListResponse> ExchangeServicePortType.RemoveContactFromImListAsync(RemoveContactFromImListRequest request) {
            return base.Channel.RemoveContactFromImListAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<RemoveContactFromImListResponse> RemoveContactFromImListAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveContactFromImListType RemoveContactFromImList) {
            // This builds the request synchronously; only the send and the reply are deferred to
            // the returned Task.
            RemoveContactFromImListRequest inValue = new RemoveContactFromImListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveContactFromImList = RemoveContactFromImList;
            // The whole RemoveContactFromImListResponse reaches the caller through the Task.
            return ((ExchangeServicePortType)(this)).RemoveContactFromImListAsync(inValue);
        }

        /// <summary>
        /// This explicit member forwards RemoveDistributionGroupFromImListRequest to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveDistributionGroupFromImListResponse ExchangeServicePortType.RemoveDistributionGroupFromImList(RemoveDistributionGroupFromImListRequest request) {
            return base.Channel.RemoveDistributionGroupFromImList(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo RemoveDistributionGroupFromImList(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveDistributionGroupFromImListType RemoveDistributionGroupFromImList1, out RemoveDistributionGroupFromImListResponseMessageType RemoveDistributionGroupFromImListResponse1) {
            // The distribution group removal body is set with the same three headers used
            // throughout this class.
            RemoveDistributionGroupFromImListRequest inValue = new RemoveDistributionGroupFromImListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveDistributionGroupFromImList = RemoveDistributionGroupFromImList1;
            // The call goes through the explicit member via the interface, blocking until the
            // reply wrapper or an exception.
            RemoveDistributionGroupFromImListResponse retVal = ((ExchangeServicePortType)(this)).RemoveDistributionGroupFromImList(inValue);
            // The body is copied to the out argument. ServerVersionInfo from the same wrapper is
            // returned on the next line.
            RemoveDistributionGroupFromImListResponse1 = retVal.RemoveDistributionGroupFromImListResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This asynchronous explicit member returns the channel's Task for the distribution group
        /// removal as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveDistributionGroupFromImListResponse> ExchangeServicePortType.RemoveDistributionGroupFromImListAsync(RemoveDistributionGroupFromImListRequest request) {
            return base.Channel.RemoveDistributionGroupFromImListAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<RemoveDistributionGroupFromImListResponse> RemoveDistributionGroupFromImListAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveDistributionGroupFromImListType RemoveDistributionGroupFromImList) {
            // Headers and body are assigned to a new RemoveDistributionGroupFromImListRequest
            // before dispatch.
            RemoveDistributionGroupFromImListRequest inValue = new RemoveDistributionGroupFromImListRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveDistributionGroupFromImList = RemoveDistributionGroupFromImList;
            // The Task yields the complete response wrapper, leaving the header and the body
            // together.
            return ((ExchangeServicePortType)(this)).RemoveDistributionGroupFromImListAsync(inValue);
        }

        /// <summary>
        /// This explicit member sends RemoveImGroupRequest through base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveImGroupResponse ExchangeServicePortType.RemoveImGroup(RemoveImGroupRequest request) {
            return base.Channel.RemoveImGroup(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo RemoveImGroup(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveImGroupType RemoveImGroup1, out RemoveImGroupResponseMessageType RemoveImGroupResponse1) {
            // The RemoveImGroupType body travels with the impersonation, culture and version
            // headers.
            RemoveImGroupRequest inValue = new RemoveImGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveImGroup = RemoveImGroup1;
            // The interface cast reaches the explicit RemoveImGroup above, which performs the
            // blocking channel call.
            RemoveImGroupResponse retVal = ((ExchangeServicePortType)(this)).RemoveImGroup(inValue);
            // RemoveImGroupResponse1 is read only after a normal return from the call, then handed
            // out unchecked.
            RemoveImGroupResponse1 = retVal.RemoveImGroupResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This explicit asynchronous member passes the group removal request straight to the
        /// channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveImGroupResponse> ExchangeServicePortType.RemoveImGroupAsync(RemoveImGroupRequest request) {
            return base.Channel.RemoveImGroupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<RemoveImGroupResponse> RemoveImGroupAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, RemoveImGroupType RemoveImGroup) {
            // This overload fills a fresh wrapper from the four arguments, in the same shape as
            // the synchronous RemoveImGroup.
            RemoveImGroupRequest inValue = new RemoveImGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveImGroup = RemoveImGroup;
            // The Task from the explicit member is returned directly, carrying the full
            // RemoveImGroupResponse.
            return ((ExchangeServicePortType)(this)).RemoveImGroupAsync(inValue);
        }

        /// <summary>
        /// This explicit member forwards SetImGroupRequest to the channel and returns
        /// SetImGroupResponse.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetImGroupResponse ExchangeServicePortType.SetImGroup(SetImGroupRequest request) {
            return base.Channel.SetImGroup(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo SetImGroup(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SetImGroupType SetImGroup1, out SetImGroupResponseMessageType SetImGroupResponse1) {
            // The SetImGroupType body and the three headers are copied onto a new request.
            SetImGroupRequest inValue = new SetImGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SetImGroup = SetImGroup1;
            // The blocking send goes through the interface, and retVal holds the single reply
            // wrapper used for both outputs.
            SetImGroupResponse retVal = ((ExchangeServicePortType)(this)).SetImGroup(inValue);
            // The body goes out as SetImGroupResponseMessageType, with the header returned
            // separately.
            SetImGroupResponse1 = retVal.SetImGroupResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This asynchronous explicit member for SetImGroup hands the wrapper to the channel and
        /// returns its Task.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetImGroupResponse> ExchangeServicePortType.SetImGroupAsync(SetImGroupRequest request) {
            return base.Channel.SetImGroupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetImGroupResponse> SetImGroupAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SetImGroupType SetImGroup) {
            // This overload builds the request synchronously and defers only the network exchange.
            SetImGroupRequest inValue = new SetImGroupRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SetImGroup = SetImGroup;
            // The caller awaits the whole SetImGroupResponse and unpacks SetImGroupResponse1 and
            // ServerVersionInfo itself.
            return ((ExchangeServicePortType)(this)).SetImGroupAsync(inValue);
        }

        /// <summary>
        /// This explicit member forwards SetImListMigrationCompletedRequest to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetImListMigrationCompletedResponse ExchangeServicePortType.SetImListMigrationCompleted(SetImListMigrationCompletedRequest request) {
            return base.Channel.SetImListMigrationCompleted(request);
        }
        
        /// <remarks/>
        public ServerVersionInfo SetImListMigrationCompleted(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SetImListMigrationCompletedType SetImListMigrationCompleted1, out SetImListMigrationCompletedResponseMessageType SetImListMigrationCompletedResponse1) {
            // The SetImListMigrationCompletedType body is set with the same three headers as the
            // other IM list operations.
            SetImListMigrationCompletedRequest inValue = new SetImListMigrationCompletedRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SetImListMigrationCompleted = SetImListMigrationCompleted1;
            // The blocking call goes through the interface. If it throws, neither the out body nor
            // the header is produced.
            SetImListMigrationCompletedResponse retVal = ((ExchangeServicePortType)(this)).SetImListMigrationCompleted(inValue);
            // The body comes back as SetImListMigrationCompletedResponseMessageType through the
            // out argument, and the header through the return value.
            SetImListMigrationCompletedResponse1 = retVal.SetImListMigrationCompletedResponse1;
            return retVal.ServerVersionInfo;
        }

        /// <summary>
        /// This asynchronous explicit member returns the channel's Task for
        /// SetImListMigrationCompleted with no wrapping or awaiting.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetImListMigrationCompletedResponse> ExchangeServicePortType.SetImListMigrationCompletedAsync(SetImListMigrationCompletedRequest request) {
            return base.Channel.SetImListMigrationCompletedAsync(request);
        }
    }
}
