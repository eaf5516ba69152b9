/*
 * Client request to add a contact identified by both a contact ID and a user name. Neither value
 * is checked for null.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  public sealed class AddContactRequest
    : BaseClientRequest
  {
    public AddContactRequest(int incomingRequestId, string contactId, string contactUserName)
      : base(incomingRequestId)
    {
      this.ContactId = contactId;
      this.ContactUserName = contactUserName;
    }

    public string ContactId { get; }
    public string ContactUserName { get; }
  }
}
