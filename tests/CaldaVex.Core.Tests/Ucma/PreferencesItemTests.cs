using System;
using System.Globalization;
using System.Linq;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// The dock's chat room and IM contact items as they are kept in the preferences labels.
    /// </summary>
    public class PreferencesItemTests
    {
        [Fact]
        public void ChatRoomItemsSurviveSaveAndLoad()
        {
            var label = new ChatRoomPreferencesLabel();
            var item = new ChatRoomPreferenceItemFactory().CreateInstance();
            item.Name = "General";
            item.Uri = "ma-chan://pool.example.test/2b3b5e0c-0d3f-4f54-9b62-6a3c6f0c9b11";
            item.LastReadMessageId = 42;
            item.LastReadMessageTime = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            label.Items.Add(item);

            var loaded = new ChatRoomPreferencesLabel();
            loaded.Load(label.Save());

            var loadedItem = loaded.Items.Single();
            Assert.Equal("General", loadedItem.Name);
            Assert.Equal("ma-chan://pool.example.test/2b3b5e0c-0d3f-4f54-9b62-6a3c6f0c9b11", loadedItem.Uri);
            Assert.Equal(42, loadedItem.LastReadMessageId);
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc), loadedItem.LastReadMessageTime.ToUniversalTime());
            Assert.True(loadedItem.Joined);
        }

        [Fact]
        public void DatesSavedUnderACultureWithAnotherTimeSeparatorLoadBack()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
                var label = new ChatRoomPreferencesLabel();
                var item = new ChatRoomPreferenceItemFactory().CreateInstance();
                item.Uri = "ma-chan://pool.example.test/2b3b5e0c-0d3f-4f54-9b62-6a3c6f0c9b11";
                item.LastReadMessageTime = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
                label.Items.Add(item);

                var loaded = new ChatRoomPreferencesLabel();
                loaded.Load(label.Save());

                Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc), loaded.Items.Single().LastReadMessageTime.ToUniversalTime());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LoadKeepsOnlyItemsOfTheLabelsOwnType()
        {
            var contacts = new ImContactsPreferencesLabel();
            var contact = new ImContactPreferenceItemFactory().CreateInstance();
            contact.Uri = "sip:ann@example.test";
            contacts.Items.Add(contact);

            var chatRooms = new ChatRoomPreferencesLabel();
            chatRooms.Load(contacts.Save());

            Assert.Empty(chatRooms.Items);
        }

        [Fact]
        public void NegativeLastReadMessageIdIsStoredAsZeroAndEmptyDataGivesNoItems()
        {
            var item = new ChatRoomPreferenceItemFactory().CreateInstance();
            item.LastReadMessageId = -5;

            var label = new ChatRoomPreferencesLabel();
            label.Load(string.Empty);

            Assert.Equal(0, item.LastReadMessageId);
            Assert.Empty(label.Items);
        }
    }
}
