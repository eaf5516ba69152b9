using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// An exception that represents a redirect loop or an excessive amount of redirects.
    /// </summary>
    [Serializable]
    public sealed class RedirectExceededException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RedirectExceededException"/> class.
        /// </summary>
        public RedirectExceededException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedirectExceededException"/> class from serialized data.
        /// </summary>
        private RedirectExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
