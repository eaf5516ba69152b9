using System;
using System.IO;
using System.Threading;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.StreamHandling;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// A stream that holds a scope (such as an access scope) for as long as it is open: disposing the
    /// stream disposes the wrapped stream and then the scope.
    /// </summary>
    public sealed class ScopedStream : ForwardingStream
    {
        private readonly IDisposable scope;
        private int disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopedStream"/> class.
        /// </summary>
        /// <param name="stream">The wrapped stream.</param>
        /// <param name="scope">The scope held while the stream is open.</param>
        public ScopedStream(Stream stream, IDisposable scope)
            : base(stream)
        {
            AssertionHelper.NotNull(scope, nameof(scope));

            this.scope = scope;
        }

        public override string ToString()
        {
            return "[Scoped Stream: Stream='" + InnerStream + "', Scope='" + scope + "']";
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
            }
            finally
            {
                if (disposing && Interlocked.Exchange(ref disposed, 1) == 0)
                {
                    scope.Dispose();
                }
            }
        }
    }
}
