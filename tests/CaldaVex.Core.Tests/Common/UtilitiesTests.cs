using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Utilities;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class UtilitiesTests
    {
        private event EventHandler<EventArgs> Raised;

        [Fact]
        public void SafeRaiseCallsEveryHandlerEvenWhenOneThrows()
        {
            var calls = new List<string>();
            Raised += (s, e) => throw new InvalidOperationException("first handler fails");
            Raised += (s, e) => calls.Add("second");

            EventUtilities.SafeRaise(this, ref Raised, EventArgs.Empty);

            Assert.Equal(new[] { "second" }, calls);
        }

        [Fact]
        public void SafeRaiseBuildsNoArgumentsWithoutHandlers()
        {
            EventHandler<EventArgs> none = null;

            this.SafeRaise(ref none, () => throw new InvalidOperationException("the factory must not run"));
        }
    }
}
