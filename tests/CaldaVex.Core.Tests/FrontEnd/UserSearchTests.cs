using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim;
using Xunit;
using SortDirection = CaldaVex.Core.FrontEnd.Compatibility.Model.Search.SortDirection;
using UserField = CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField;

namespace CaldaVex.Core.Tests.FrontEnd
{
    public class UserSearchTests
    {
        [Fact]
        public void AFirstNameWithAnotherFieldIsSearchedByTheFirstName()
        {
            var log = new List<string>();
            var searched = new List<string>();
            var handlers = new Dictionary<string, Func<object[], object>>
            {
                ["SearchUsersAsync"] = args => { searched.Add((string)args[0]); return Task.FromException<IncrementalOperationResult<string, User>>(new NotSupportedException()); }
            };
            var helper = new ShimUsersHelper(AutoDouble.Create<IConnector>(log, handlers), AutoDouble.Create<IShimConnectorState>(log, handlers));

            helper.RequestUserList(new Dictionary<UserField, string> { [UserField.FirstName] = "Ann", [UserField.Company] = "Example" }, 0, 10, UserField.DisplayName, SortDirection.Asc);

            Assert.Equal(new[] { "Ann" }, searched);
        }
    }
}
