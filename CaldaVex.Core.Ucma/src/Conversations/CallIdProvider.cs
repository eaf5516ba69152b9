using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Provides the ability to create IC3-compliant call IDs for use with the MCU.
    /// This is needed to ensure both the client and service's trace logs can be linked
    /// together using call correlation IDs (a.k.a the call ID).
    /// This is needed to comply with the MPOP (Microsoft Partner Operations POP).
    /// <para/>
    /// This class follows the IC3 correlation ID format that were introduced
    /// as part of the unified trace logging initiative throughout the Microsoft Business Operations
    /// of Lync, Exchange, Yammer etc.
    /// <para/>
    /// The client CID is populated with a canonical UUID represented as a string
    /// (e.g. 74910ED1-543E-4F77-B920-38090D307F3C) for external calls;
    /// for internal calls, the CID may be sent as an empty string. The client CID should be carried
    /// in the extensible client request header by setting the Value field to the client CID and
    /// setting the Type field to ClientRequestID.
    /// </summary>
    internal sealed class CallIdProvider : ICallIdProvider
    {
        /// <summary>
        /// The prefix to use for all call IDs.
        /// </summary>
        private const string CallIdPrefix = "ucma-audio:";

        /// <summary>
        /// The unique identifier provider.
        /// </summary>
        private readonly IUniqueIdProvider idProvider;

        /// <summary>
        /// Initialises a new instance of the <see cref="CallIdProvider"/> class
        /// with the provided <see cref="IUniqueIdProvider"/>.
        /// </summary>
        /// <param name="idProvider">
        /// The unique identifier provider.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="idProvider"/> is <c>null</c>.
        /// </exception>
        public CallIdProvider(IUniqueIdProvider idProvider)
        {
            AssertionHelper.NotNull(idProvider, nameof(idProvider));

            this.idProvider = idProvider;
        }

        /// <summary>
        /// Creates a new, unique call ID.
        /// </summary>
        /// <returns>
        /// The call ID.
        /// </returns>
        public string CreateCallId()
        {
            // The prefix is prepended to the generated ID, giving "ucma-audio:" followed by that
            // ID; AssertCallIdValid checks for this prefix.
            return CallIdPrefix + idProvider.GetNewUniqueId();
        }

        /// <summary>
        /// Asserts that the given call ID is valid i.e. it is not null or empty, and it begins with the required prefix.
        /// </summary>
        /// <param name="callId">
        /// The call ID.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <para><paramref name="callId"/> is <c>null</c>.</para>
        /// <para>- OR -</para>
        /// <para><paramref name="callId"/> is <see cref="string.Empty"/>.</para>
        /// <para><paramref name="callId"/> does not begin with the call ID prefix,
        /// '<c>ucma-audio:</c>'.</para>
        /// </exception>
        public void AssertCallIdValid(string callId)
        {
            // NotNullOrEmpty may throw ArgumentNullException for null, which derives from
            // ArgumentException as documented.
            AssertionHelper.NotNullOrEmpty(callId, nameof(callId));
            // The case-insensitive match accepts "UCMA-AUDIO:x" as well. Only the prefix is
            // checked, so "ucma-audio:" alone is accepted.
            if (!callId.StartsWith(CallIdPrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The given call ID '" + callId + "' is invalid.");
            }
        }
    }
}
