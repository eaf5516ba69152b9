/*
 * User update carrying the user's phone numbers as one sequence, whose reference is stored without
 * null checks.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  public sealed class PhoneNumbersUpdate
    : AbstractUserUpdate
  {
    public PhoneNumbersUpdate(IEnumerable<PhoneNumber> phoneNumbers)
    {
      this.PhoneNumbers = phoneNumbers;
    }

    public IEnumerable<PhoneNumber> PhoneNumbers { get; }
  }
}
