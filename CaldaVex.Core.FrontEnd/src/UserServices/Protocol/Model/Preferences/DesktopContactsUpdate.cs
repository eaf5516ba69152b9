namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences
{
  using System.Collections.Generic;

  /// <summary>
  /// The changes to the contacts of the desktop client: the user IDs added and the user IDs removed.
  /// </summary>
  public sealed class DesktopContactsUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="DesktopContactsUpdate"/> type.
    /// </summary>
    /// <param name="addedContacts">The IDs of the users added as contacts.</param>
    /// <param name="removedContacts">The IDs of the users removed from the contacts.</param>
    public DesktopContactsUpdate(IEnumerable<string> addedContacts, IEnumerable<string> removedContacts)
    {
      this.AddedContacts = addedContacts;
      this.RemovedContacts = removedContacts;
    }

    /// <summary>
    /// Gets the IDs of the users added as contacts.
    /// </summary>
    public IEnumerable<string> AddedContacts { get; }

    /// <summary>
    /// Gets the IDs of the users removed from the contacts.
    /// </summary>
    public IEnumerable<string> RemovedContacts { get; }
  }
}
