using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.V193;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// Stored web client preferences that cannot be decoded are reported as invalid data, which the
    /// preferences loader answers with the default preferences.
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
    }
}
