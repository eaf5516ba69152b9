/*
 * Filter as a presence category setting. It has an instance id, version and publish time from the
 * base interface, plus a filter id, name, int codes for notification, filter type and sender
 * scope, specific senders and keyword matching flags. It is equatable with other filter settings.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    internal interface IFilterSetting : IPresenceCategorySetting, IEquatable<IFilterSetting>
    {
        string FilterId { get; }

        int NotificationSettings { get; }

        int FilterType { get; }

        string Name { get; }

        int SenderScope { get; }

        IEnumerable<string> SpecificSenders { get; }

        string Keywords { get; }

        bool MatchWholeWords { get; }

        bool MatchAllWords { get; }
    }
}
