using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Immutable container for the group chat server address settings of a user's group chat enabled endpoint.
    /// </summary>
    public sealed class GroupChatServerAddressSettings : IGroupChatServerAddressSettings
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="GroupChatServerAddressSettings" /> class.
        /// </summary>
        /// <param name="lookUpServerAddresses">The look up server addresses.</param>
        public GroupChatServerAddressSettings(IEnumerable<Uri> lookUpServerAddresses)
        {
            // Null is rejected here, and an empty sequence is rejected just below. At least one
            // address is required.
            AssertionHelper.NotNull(lookUpServerAddresses, "lookUpServerAddresses");

            // Any() enumerates the sequence once here. The sequence itself is then stored, not a
            // copy, so a lazy sequence will be enumerated again by later readers such as ToString.
            if (!lookUpServerAddresses.Any())
            {
                throw new ArgumentException("No look up server addresses have been provided.", "lookUpServerAddresses");
            }

            // The caller's sequence is kept as given. "Immutable" covers only this property's
            // setter, not the contents of the sequence.
            this.LookUpServerAddresses = lookUpServerAddresses;
        }

        public IEnumerable<Uri> LookUpServerAddresses { get; private set; }

        public override string ToString()
        {
            // string.Join calls each Uri's ToString, so a single address is shown with no
            // separator.
            return "[GroupChatServerAddressSettings: Look Up Server Addresses='" +
                   string.Join(", ", this.LookUpServerAddresses) +
                   "']";
        }
    }
}
