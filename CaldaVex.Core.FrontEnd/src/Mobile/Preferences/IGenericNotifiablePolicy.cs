/*
 * Decides whether to notify for a message, given its alert flag and matched filters.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    internal interface IGenericNotifiablePolicy
    {
        bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters);
    }
}
