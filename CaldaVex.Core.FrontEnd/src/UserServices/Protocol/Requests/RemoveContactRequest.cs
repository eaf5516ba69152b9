/*
 * Client request to remove a contact by ID. ContactId has a public setter, so it can change after
 * construction.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  public sealed class RemoveContactRequest
    : BaseClientRequest
  {
    public RemoveContactRequest(int incomingRequestId, string contactId)
      : base(incomingRequestId)
    {
      this.ContactId = contactId;
    }

    public string ContactId { get; set; }
  }
}
