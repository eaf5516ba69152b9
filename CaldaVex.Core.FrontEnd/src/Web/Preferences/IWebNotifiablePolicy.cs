/*
 * Decides whether something notifies, from whether it is an alert and which filters it matched.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    internal interface IWebNotifiablePolicy
    {
        bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters);
    }
}
