using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Represents a time limited credential, that is created by data relay providers and that the certifying agent validates.
    /// </summary>
    public sealed class WrappedMediaRelayToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedMediaRelayToken"/> class.
        /// </summary>
        /// <param name="userName">The actual User Name. Should be between 1 and 255 long.</param>
        /// <param name="password">The actual Password. Should be between 1 and 255 long.</param>
        /// <param name="duration">The token lifetime in seconds.</param>
        /// <param name="mediaRelays">The Full List of all the Media Relays.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> is <see langword="null" /> or empty.<br/>
        /// -or-<br/>
        /// <paramref name="password"/> is <see langword="null" /> or empty.<br/>
        /// -or-<br/>
        /// <paramref name="mediaRelays"/> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="duration"/> is not in the range of 0 to 2147483647.</exception>
        public WrappedMediaRelayToken(string userName, string password, int duration, IEnumerable<WrappedMediaRelay> mediaRelays)
        {
            // The comments state a limit of 255 characters, but only null and empty are rejected
            // here, so longer values pass.
            AssertionHelper.NotNullOrEmpty(userName, nameof(userName));
            AssertionHelper.NotNullOrEmpty(password, nameof(password));
            // Zero is accepted, so a token with a lifetime of zero seconds can be built.
            AssertionHelper.InRange(0L, int.MaxValue, duration, nameof(duration));
            // An empty relay sequence passes; only null is rejected.
            AssertionHelper.NotNull(mediaRelays, nameof(mediaRelays));

            this.UserName = userName;
            this.Password = password;
            this.Duration = duration;
            // The sequence is stored without being materialised, so a lazy query is enumerated
            // again by every reader, including ToString.
            this.MediaRelays = mediaRelays;
        }

        /// <summary>
        /// The actual User Name. Should be between 1 and 255 long.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// The actual Password. Should be between 1 and 255 long.
        /// </summary>
        public string Password { get; }

        /// <summary>
        /// The token lifetime in seconds.
        /// </summary>
        public int Duration { get; }

        /// <summary>
        /// The Full List of all the Media Relays.
        /// </summary>
        public IEnumerable<WrappedMediaRelay> MediaRelays { get; }

        /// <summary>
        /// Retrieves a formatted string containing all mediaRelayToken info.
        /// </summary>
        /// <returns>A <see cref="string"/> containing <see cref="WrappedMediaRelayToken.UserName"/>, <see cref="WrappedMediaRelayToken.Password"/>, <see cref="WrappedMediaRelayToken.Duration"/>, and a <see cref="string"/> of the concatenated items in <see cref="WrappedMediaRelayToken.MediaRelays"/>.</returns>
        public override string ToString()
        {
            // The password is replaced by one asterisk per character, so the output reveals its
            // length but not its content; for example a 6-character password prints as "******".
            return string.Format("[{0}: {1}='{2}', {3}='{4}', {5}='{6}', {7}='{8}']", "WrappedMediaRelayToken", nameof(this.UserName), this.UserName, nameof(this.Password), new string('*', this.Password.Length), nameof(this.Duration), this.Duration, nameof(this.MediaRelays), string.Join(", ", this.MediaRelays));
        }
    }
}
