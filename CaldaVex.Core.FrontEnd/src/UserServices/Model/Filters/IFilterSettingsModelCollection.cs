/*
 * A model collection of filter settings that can also register a filter with its id, type, name
 * and message matcher.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System;

    internal interface IFilterSettingsModelCollection : IModelCollection<IFilterSettingsModel>, IDisposable
    {
        void AddFilter(string filterId, IFilterType filterType, string name, IMessageMatcher messageMatcher);
    }
}
