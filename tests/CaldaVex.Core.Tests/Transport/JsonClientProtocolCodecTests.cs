namespace CaldaVex.Core.Tests.Transport
{
    using System.Linq;
    using System.Runtime.Serialization;

    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
    using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;
    using CaldaVex.Core.Host.Transport;
    using Xunit;

    public sealed class JsonClientProtocolCodecTests
    {
        private readonly JsonClientProtocolCodec codec = new JsonClientProtocolCodec();

        [Fact]
        public void MessagePartsAreReadAsTheTypesTheyName()
        {
            var request = (SendMessageRequest)this.codec.DecodeRequest(
                "{\"$type\":\"SendMessageRequest\",\"incomingRequestId\":7,\"chatId\":\"chat-1\",\"content\":" +
                "{\"$type\":\"MessageContent\",\"isAlert\":true,\"body\":[{\"$type\":\"PlainTextMessagePart\",\"text\":\"hi\"}]}}");

            var content = Assert.IsType<MessageContent>(request.Content);
            Assert.True(content.IsAlert);
            Assert.Equal("hi", Assert.IsType<PlainTextMessagePart>(content.Body.Single()).Text);
        }

        [Fact]
        public void MembersNoConstructorParameterTakesSetTheSettableProperties()
        {
            var request = (SetClientPreferencesRequest)this.codec.DecodeRequest(
                "{\"$type\":\"SetClientPreferencesRequest\",\"incomingRequestId\":2,\"clientPreferencesPackage\":" +
                "{\"$type\":\"WebClientPreferencesPackage\",\"hideUserColors\":true,\"markingAsReadMode\":\"Manual\"}}");

            var package = Assert.IsType<WebClientPreferencesPackage>(request.ClientPreferencesPackage);
            Assert.True(package.HideUserColors);
            Assert.Equal(MarkingAsReadMode.Manual, package.MarkingAsReadMode);
        }

        [Fact]
        public void AnInterfaceTypedMemberWithoutItsTypeNameIsRefused()
        {
            var exception = Assert.Throws<SerializationException>(() => this.codec.DecodeRequest(
                "{\"$type\":\"UpdatePushTokenRequest\",\"incomingRequestId\":3,\"devicePushToken\":{\"pushToken\":\"p\"}}"));

            Assert.Contains("IDevicePushToken", exception.Message);
        }

        [Fact]
        public void AResponseIsWrittenWithItsTypeNameAndDataMembers()
        {
            string text = this.codec.EncodeResponse(new ClientPreferencesUpdateResponse(
                new WebClientPreferencesPackage { HideUserColors = true }));

            Assert.StartsWith("{\"$type\":\"ClientPreferencesUpdateResponse\",\"ClientPreferencesPackage\":" +
                              "{\"$type\":\"WebClientPreferencesPackage\",", text);
            Assert.Contains("\"HideUserColors\":true", text);
            Assert.Contains("\"MarkingAsReadMode\":\"Automatic\"", text);
        }
    }
}
