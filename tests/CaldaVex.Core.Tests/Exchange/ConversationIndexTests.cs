using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Tests.FrontEnd;
using Xunit;

namespace CaldaVex.Core.Tests.Exchange
{
    public class ConversationIndexTests
    {
        [Fact]
        public void ReplyToAResponseLevelWithTheLongDeltaCarriesTheTimeSinceThatResponse()
        {
            var start = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
            // The second level is two years after the first, so its delta is packed with the long shift.
            var times = new Queue<DateTimeOffset>(new[] { start, start.AddDays(730), start.AddDays(730).AddHours(1) });
            var utilities = new ConversationIndexUtilities(AutoDouble.Create<ITimestampProvider>(new List<string>(),
                new Dictionary<string, Func<object[], object>> { { "GetDateTimeOffset", args => times.Dequeue() } }));

            byte[] reply = utilities.CreateDerivedConversationIndex(utilities.CreateDerivedConversationIndex(utilities.CreateConversationIndex())).ToArray();

            // The last level holds the delta big endian, shifted right by 18 bits; the packed times
            // are rounded down, so the delta may exceed the hour by under a second.
            long delta = (long)BitConverter.ToInt32(reply.Skip(27).Take(4).Reverse().ToArray(), 0) << 18;
            Assert.InRange(delta, TimeSpan.FromHours(1).Ticks - (1 << 18), TimeSpan.FromHours(1).Ticks + TimeSpan.TicksPerSecond);
        }
    }
}
