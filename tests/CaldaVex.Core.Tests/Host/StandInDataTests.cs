namespace CaldaVex.Core.Tests.Host
{
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Xunit;

    /// <summary>
    ///     The back end started as its program starts it, with the stand-ins' own data and nothing seeded: the users of
    ///     the directory stand-in's LDIF and the persistent chat pool's rooms, as in a host run.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class StandInDataTests
    {
        [Fact]
        public async Task DirectoryUserLogsOnWithTheDirectoryPasswordAndJoinsThePoolsRoom()
        {
            using (var backEnd = await BackEnd.StartAsync())
            {
                var alice = await backEnd.LogOnAsync("alice@localhost", "Alice-Pa55");
                await alice.ReceiveAsync(frame => frame.Contains("\"LoggedInUserId\":\"sip:alice@localhost\""));

                await alice.SendAsync("SearchForGroupsRequest", "\"name\":\"Team\"");
                var directory = await alice.ReceiveAsync(frame => frame.Contains("\"$type\":\"GroupDirectoryResponse\"") && frame.Contains("ma-chan://localhost/"));
                var room = Regex.Match(directory, "ma-chan://localhost/[0-9a-f-]+").Value;
                await alice.SubscribeAsync("ChatRoomConversationScreen", room);
                await alice.SendAsync("JoinGroupRequest", "\"groupId\":\"" + room + "\",\"lastKnownGroupName\":\"Team\"");

                await alice.ReceiveAsync(frame => frame.Contains(room) && frame.Contains("\"JoinedState\":\"Joined\""));
            }
        }
    }
}
