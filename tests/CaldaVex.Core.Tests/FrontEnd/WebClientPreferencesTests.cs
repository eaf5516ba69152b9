using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences;
using AbstractWebCustomNotificationPreferencesUpdate = CaldaVex.Core.FrontEnd.Web.Protocol.Preferences.AbstractWebCustomNotificationPreferencesUpdate;
using CaldaVex.Core.FrontEnd.Web.Preferences.V193;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// Stored web client preferences that cannot be decoded are reported as invalid data, which the
    /// preferences loader answers with the default preferences; notification preferences that a
    /// failed flush carried are sent again.
    /// </summary>
    public class WebClientPreferencesTests
    {
        [Fact]
        public async Task StoredPreferencesWithAnUnknownValueAreInvalidData()
        {
            var handlers = new Dictionary<string, Func<object[], object>>
            {
                ["LoadCustomPreferenceAsync"] = args => Task.FromResult("{\"MessageLayoutType\":7}")
            };
            var environment = AutoDouble.Create<IReadableCustomPreferencesEnvironment>(new List<string>(), handlers);

            var failure = await Assert.ThrowsAsync<DataReadException<ReadPreferencesFailureReason>>(
                () => new V193WebClientPreferencesReader(new DataContractJsonRepositoryTranslator()).ReadAsync(environment));

            Assert.Equal(ReadPreferencesFailureReason.InvalidData, failure.FailureReason);
        }

        [Fact]
        public void AChatPreferenceChangedAfterAFlushIsStillSentWhenTheFlushFails()
        {
            EventHandler<WebCustomNotificationPreferenceChangedEventArgs> changed = null;
            var handlers = new Dictionary<string, Func<object[], object>>
            {
                ["add_CustomPreferenceChanged"] = args => { changed = (EventHandler<WebCustomNotificationPreferenceChangedEventArgs>)args[0]; return null; },
                ["GetCustomNotificationPreference"] = args => new WebCustomPrivateNotificationPreference((string)args[0], true, WebCustomPrivateNotificationOptions.None, WebCustomPrivateNotificationOptions.None)
            };
            var model = AutoDouble.Create<IWebNotificationPreferencesModel>(new List<string>(), handlers);
            var delta = new WebNotificationPreferencesDelta(model);
            changed(model, new WebCustomNotificationPreferenceChangedEventArgs("sip:ann@example.com"));
            var failed = delta.Flush();

            changed(model, new WebCustomNotificationPreferenceChangedEventArgs("sip:bob@example.com"));
            delta.Revert(failed);

            Assert.Equal(new[] { "sip:ann@example.com", "sip:bob@example.com" },
                delta.Flush().Cast<AbstractWebCustomNotificationPreferencesUpdate>().Select(update => update.ChatId).OrderBy(chatId => chatId));
        }
    }
}
