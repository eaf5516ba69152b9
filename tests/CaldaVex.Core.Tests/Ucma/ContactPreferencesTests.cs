using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Preferences.Contacts;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// Adding and removing contacts through contact group services and through the IM contacts
    /// preferences label.
    /// </summary>
    public class ContactPreferencesTests
    {
        private sealed class FakeContactGroupServices : IWrappedContactGroupServices
        {
            public event EventHandler<WrappedContactGroupNotificationEventArgs> ContactGroupNotificationReceived;

            public bool UcsEnabled => false;
            public Task AddContactAsync(string contactId, string contactName, bool isSubscribed, string contactData, string contactExtension, int[] groupIds) => Task.CompletedTask;
            public Task SubscribeAsync() => Task.CompletedTask;
            public Task DeleteContactAsync(string contactId) => Task.CompletedTask;
            public Task AddContactGroupAsync(string groupName, string groupData) => Task.CompletedTask;
            public void UnregisterEventHandlers() { }
        }

        [Fact]
        public async Task AddingNoContactsCompletesAtOnce()
        {
            var operation = new AddContactsAsyncOperation(new FakeContactGroupServices(), Enumerable.Empty<IContactPreference>(), new EventReceivalProvider<string>());

            Task<AddContactsResult> task = operation.ProcessAsync();

            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            Assert.Empty((await task).AddedContacts);
            Assert.Empty((await task).FailedContacts);
        }

        [Fact]
        public async Task AnItemWithoutUriInTheLabelDoesNotStopAddingOrRemovingContacts()
        {
            var label = new ImContactsPreferencesLabel();
            label.Items.Add(new ImContactPreferenceItemFactory().CreateInstance());
            var store = new LabelStore<IItemisedPreferencesLabel<IImContactPreferenceItem>>(label);
            var provider = new PreferencesLabelContactPreferencesProvider(store);

            await provider.AddContactsAsync(new[] { new ContactPreference("sip:ann@example.test", Enumerable.Empty<IContactMetadata>()) });
            Assert.True(label.Items.Single(item => item.Uri == "sip:ann@example.test").Joined);

            await provider.RemoveContactsAsync(new[] { "sip:ann@example.test" });
            Assert.False(label.Items.Single(item => item.Uri == "sip:ann@example.test").Joined);
            Assert.Equal(2, store.Saves);
        }
    }
}
