using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using Xunit;

namespace CaldaVex.Core.Tests.Exchange
{
    public class ExchangeTypeConverterTests
    {
        private readonly ExchangeServicesTypeConverter converter = new ExchangeServicesTypeConverter();

        [Fact]
        public void ConversationHistoryItemGoesOverTheWireAndComesBackWithItsExtendedProperties()
        {
            var item = new ConversationHistoryItem(new[] { new EmailAddressDetails("bob@example.test", "Bob") }, new EmailAddressDetails("alice@example.test", "Alice"),
                                                   "Hello", "<p>hi</p>", new byte[] { 1, 2, 3 }, "<conversation/>", true, "hi",
                                                   new[] { "sip:bob@example.test" }, ArchivedConversationType.Private, null);

            var message = converter.GetWrappedMessageItem(item).ToExchange();
            var request = new CreateItemType { MessageDisposition = MessageDispositionType.SaveOnly, MessageDispositionSpecified = true,
                                               Items = new NonEmptyArrayOfAllItemsType { Items = new ItemType[] { message } } };
            var serializer = new XmlSerializer(typeof(CreateItemType));
            var xml = new StringWriter();
            serializer.Serialize(xml, request);

            Assert.Contains("<ItemClass>IPM.Note.Microsoft.Conversation</ItemClass>", xml.ToString());
            Assert.Contains("DistinguishedPropertySetId=\"PublicStrings\" PropertyName=\"ConversationXml.{CA2F170A-A22B-4f0a-B899-93439DEC3FBC}\"", xml.ToString());
            Assert.Contains("<Body BodyType=\"HTML\">&lt;p&gt;hi&lt;/p&gt;</Body>", xml.ToString());

            // The server answers GetItem with the stored message and its ID.
            var stored = (MessageType)((CreateItemType)serializer.Deserialize(new StringReader(xml.ToString()))).Items.Items.Single();
            stored.ItemId = new ItemIdType { Id = "AAMkItem" };
            var loaded = converter.GetConversationItem(stored.ToWrapped());

            Assert.Equal("AAMkItem", loaded.Id);
            Assert.Equal(new byte[] { 1, 2, 3 }, loaded.ConversationIndex);
            Assert.Equal("<conversation/>", loaded.ConversationXml);
        }

        [Fact]
        public void HistorySearchRestrictionMatchesRemotePartyOrHistoryInfoLeavesOutMultipartyAndStartsAtTheDate()
        {
            var expression = converter.JoinSearchExpressions(converter.GetWrappedSearchExpressionForRemoteUserId("sip:bob@example.test"),
                                                             converter.GetWrappedSearchExpressionForReceivedSince(new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.Zero)));

            var restriction = converter.GetWrappedRestrictionForSearchExpression(expression).ToExchange();

            var and = Assert.IsType<AndType>(restriction.Item);
            var user = Assert.IsType<AndType>(and.Items[0]);
            var either = Assert.IsType<OrType>(user.Items[0]);
            Assert.Equal(new[] { "RemoteParty.{664AD731-19D0-4344-93FD-682FE0440D95}", "HistoryInfo.{553F3F08-FC28-41db-859E-63457407F806}" },
                         either.Items.Cast<IsEqualToType>().Select(e => ((PathToExtendedFieldType)e.Item).PropertyName));
            Assert.All(either.Items.Cast<IsEqualToType>(), e => Assert.Equal("sip:bob@example.test", ((ConstantValueType)e.FieldURIOrConstant.Item).Value));
            var multiparty = Assert.IsType<ExcludesType>(user.Items[1]);
            Assert.Equal("8", multiparty.Bitmask.Value);
            var since = Assert.IsType<IsGreaterThanOrEqualToType>(and.Items[1]);
            Assert.Equal(UnindexedFieldURIType.itemDateTimeReceived, ((PathToUnindexedFieldType)since.Item).FieldURI);
            Assert.Equal("2020-01-02T03:04:05", ((ConstantValueType)since.FieldURIOrConstant.Item).Value);
        }

        [Fact]
        public void ReceivedSinceRestrictionCarriesTheUtcTimeOfADateWithAnOffset()
        {
            var since = converter.GetWrappedSearchExpressionForReceivedSince(new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)));

            var restriction = Assert.IsType<IsGreaterThanOrEqualToType>(converter.GetWrappedRestrictionForSearchExpression(since).ToExchange().Item);
            Assert.Equal("2020-01-02T01:04:05", ((ConstantValueType)restriction.FieldURIOrConstant.Item).Value);
        }

        [Fact]
        public void MissedConversationsFolderIsADeepSearchOfTheInboxForTheMissedItemClass()
        {
            var folder = Assert.IsType<SearchFolderType>(converter.GetWrappedMissedConversationsFolder().ToExchange());

            Assert.Equal("Missed Conversations", folder.DisplayName);
            Assert.Equal(SearchFolderTraversalType.Deep, folder.SearchParameters.Traversal);
            Assert.True(folder.SearchParameters.TraversalSpecified);
            Assert.Equal(DistinguishedFolderIdNameType.inbox, Assert.IsType<DistinguishedFolderIdType>(folder.SearchParameters.BaseFolderIds.Single()).Id);
            var contains = Assert.IsType<ContainsExpressionType>(folder.SearchParameters.Restriction.Item);
            Assert.Equal(UnindexedFieldURIType.itemItemClass, ((PathToUnindexedFieldType)contains.Item).FieldURI);
            Assert.Equal("IPM.Note.Microsoft.Missed", contains.Constant.Value);
            Assert.True(contains.ContainmentModeSpecified && contains.ContainmentMode == ContainmentModeType.Prefixed);
            Assert.True(contains.ContainmentComparisonSpecified && contains.ContainmentComparison == ContainmentComparisonType.IgnoreCase);
        }

        [Fact]
        public void ConversationHistoryFolderIsAPlainFolderWithItsClass()
        {
            var folder = Assert.IsType<FolderType>(converter.GetWrappedConversationHistoryFolder().ToExchange());

            Assert.Equal("Conversation History", folder.DisplayName);
            Assert.Equal("IPF.Note.Microsoft.Conversation", folder.FolderClass);
        }

        [Fact]
        public void WarningResponseIsTreatedAsAFailure()
        {
            var response = new ItemInfoResponseMessageType
            {
                ResponseClass = ResponseClassType.Warning,
                ResponseCode = ResponseCodeType.ErrorNonExistentMailbox,
                Items = new ArrayOfRealItemsType { Items = new ItemType[] { new MessageType { ItemId = new ItemIdType { Id = "x" } } } }
            };

            var wrapped = response.ToWrapped();

            Assert.Equal(WrappedResponseClassType.Warning, wrapped.ResponseClass);
            Assert.Empty(wrapped.Items);
            Assert.Equal(WrappedResponseCode.NonExistentMailbox, wrapped.ResponseCode);
            Assert.Equal(ExchangeRequestFailureReason.Credentials, converter.ConvertResponseCodeToFailureReason(wrapped.ResponseCode));
        }

        [Fact]
        public void FindFolderResponseReadFromTheWireGivesTheFolderIds()
        {
            const string Xml =
                "<m:FindFolderResponse xmlns:m=\"http://schemas.microsoft.com/exchange/services/2006/messages\" xmlns:t=\"http://schemas.microsoft.com/exchange/services/2006/types\">" +
                "<m:ResponseMessages><m:FindFolderResponseMessage ResponseClass=\"Success\"><m:ResponseCode>NoError</m:ResponseCode>" +
                "<m:RootFolder TotalItemsInView=\"1\" IncludesLastItemInRange=\"true\"><t:Folders><t:SearchFolder><t:FolderId Id=\"F1\" ChangeKey=\"K1\"/>" +
                "<t:DisplayName>Missed Conversations</t:DisplayName></t:SearchFolder></t:Folders></m:RootFolder>" +
                "</m:FindFolderResponseMessage></m:ResponseMessages></m:FindFolderResponse>";
            var serializer = new XmlSerializer(typeof(FindFolderResponseType), new XmlRootAttribute("FindFolderResponse") { Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages" });

            var response = (FindFolderResponseType)serializer.Deserialize(new StringReader(Xml));
            var wrapped = response.ResponseMessages.Items.OfType<FindFolderResponseMessageType>().Single().ToWrapped();

            Assert.Equal(WrappedResponseCode.NoError, wrapped.ResponseCode);
            Assert.False(wrapped.RootFolder.AreMoreItemsAvailable);
            Assert.Equal("F1", converter.GetMissedConversationsFolderIdFromFindResponse(wrapped).Id);
        }
    }
}
