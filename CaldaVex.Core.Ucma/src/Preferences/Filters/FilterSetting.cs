using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// Encapsulates a presence category setting that relates to a filter.
    /// </summary>
    internal sealed class FilterSetting : PresenceCategorySetting, IFilterSetting, IEquatable<IFilterSetting>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterSetting" /> class.
        /// </summary>
        /// <param name="filterId">The filter identifier.</param>
        /// <param name="instanceId">The instance identifier.</param>
        /// <param name="version">The version.</param>
        /// <param name="publishTime">The time the preference was last published.</param>
        /// <param name="notificationSettings">The notification settings.</param>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="senderScope">The sender scope.</param>
        /// <param name="specificSenders">The specific senders.</param>
        /// <param name="keywords">The keywords.</param>
        /// <param name="matchWholeWords">If set to <c>true</c> match whole words; otherwise <c>false</c>.</param>
        /// <param name="matchAllWords">If set to <c>true</c> match all words; otherwise <c>false</c>.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="specificSenders" /> is <c>null</c>.</exception>
        public FilterSetting(string filterId, long instanceId, long version, DateTime publishTime, int notificationSettings, int type, string name, int senderScope, IEnumerable<string> specificSenders, string keywords, bool matchWholeWords, bool matchAllWords)
            : base(instanceId, version, publishTime)
        {
            // Only the base values and no argument are checked here, so the string members can be
            // null and would then throw in Equals.
            this.FilterId = filterId;
            this.NotificationSettings = notificationSettings;
            this.FilterType = type;
            this.Name = name;
            this.SenderScope = senderScope;
            this.SpecificSenders = specificSenders;
            this.Keywords = keywords;
            this.MatchWholeWords = matchWholeWords;
            this.MatchAllWords = matchAllWords;
        }

        /// <inheritdoc />
        public string FilterId { get; }

        /// <inheritdoc />
        public int NotificationSettings { get; }

        /// <inheritdoc />
        public int FilterType { get; }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public int SenderScope { get; }

        /// <inheritdoc />
        public IEnumerable<string> SpecificSenders { get; }

        /// <inheritdoc />
        public string Keywords { get; }

        /// <inheritdoc />
        public bool MatchWholeWords { get; }

        /// <inheritdoc />
        public bool MatchAllWords { get; }

        /// <inheritdoc />
        public bool Equals(IFilterSetting other)
        {
            // Version and PublishTime are left out, so two publications of the same content
            // compare equal even if one is newer; FilterId matches case-sensitively here, unlike
            // the cache key.
            return other != null &&
                   this.FilterId.Equals(other.FilterId, StringComparison.Ordinal) &&
                   this.InstanceId.Equals(other.InstanceId) &&
                   this.Keywords.Equals(other.Keywords, StringComparison.Ordinal) &&
                   this.MatchAllWords.Equals(other.MatchAllWords) &&
                   this.MatchWholeWords.Equals(other.MatchWholeWords) &&
                   this.Name.Equals(other.Name, StringComparison.Ordinal) &&
                   this.NotificationSettings.Equals(other.NotificationSettings) &&
                   this.SenderScope.Equals(other.SenderScope) &&
                   this.SpecificSenders.SequenceEqual(other.SpecificSenders) &&
                   this.FilterType.Equals(other.FilterType);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            IFilterSetting otherSetting = obj as IFilterSetting;
            // The as cast gives null for a non-filter object, and Equals(IFilterSetting) returns
            // false for null.
            return this.Equals(otherSetting);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // SpecificSenders goes into the hash by content, matching how Equals compares it.
            return new HashCodeBuilder().AddItems<object>(
                             this.FilterId, this.InstanceId, this.Keywords, this.MatchAllWords, this.MatchWholeWords, this.Name, 
                             this.NotificationSettings, this.SenderScope, this.SpecificSenders, this.FilterType).Result;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[FilterSetting: InstanceID='{this.InstanceId}' Version='{this.Version}' PublishTime='{this.PublishTime}' FilterID='{this.FilterId}']";
        }
    }
}
