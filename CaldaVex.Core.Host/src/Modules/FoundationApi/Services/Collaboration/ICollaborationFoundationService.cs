namespace CaldaVex.Core.Host.Modules.FoundationApi.Services.Collaboration
{
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    /// <summary>
    ///     The Foundation API's collaboration service: the calls of the agent that the caller's token names, on its
    ///     channels (<c>contact:&lt;user&gt;</c>, <c>chat-room:&lt;id&gt;</c>).
    /// </summary>
    [ServiceContract]
    public interface ICollaborationFoundationService
    {
        [OperationContract]
        [WebGet(UriTemplate = "channels")]
        Stream GetChannels();

        [OperationContract]
        [WebGet(UriTemplate = "channels/search?term={searchTerm}")]
        Stream SearchChannels(string searchTerm);

        [OperationContract]
        [WebGet(UriTemplate = "messages?channel={channelId}&take={take}")]
        Stream GetChannelMessages(string channelId, int take);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "messages")]
        Stream SendMessage(Stream message);

        [OperationContract]
        [WebGet(UriTemplate = "events?since={lastReceivedEventId}")]
        Stream GetEvents(long lastReceivedEventId);
    }
}
