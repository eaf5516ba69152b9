/*
 * Immutable holder for one contact's name, URI and delta number. Nothing is validated, so name and
 * URI may be null as passed.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups
{
    public sealed class WrappedContact
    {
        #region Constructors

        public WrappedContact(string name, string uri, int deltaNumber)
        {
            this.Name = name;
            this.Uri = uri;
            this.DeltaNumber = deltaNumber;
        }

        #endregion

        #region Properties

        public string Name { get; }

        public string Uri { get; }

        public int DeltaNumber { get; }

        #endregion
    }
}
