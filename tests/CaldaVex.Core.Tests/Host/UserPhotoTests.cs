namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Xunit;

    /// <summary>
    ///     User photos from the back end's start, behind the licence gate: a user sets her photo over HTTP from her
    ///     mobile session, and a user who sees her gets the link to it in her user updates.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class UserPhotoTests
    {
        /// <summary>
        ///     A PNG image of one pixel.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        [Fact]
        public async Task PhotoSetFromASessionReachesAWatcherAsALinkThatDownloadsIt()
        {
            using (var backEnd = await BackEnd.StartAsync(new Dictionary<string, string> { { "global.setuserphoto.enabled", "True" } }))
            using (var http = new HttpClient())
            {
                var alice = await backEnd.LogOnAsync("alice@localhost", "Alice-Pa55");
                var bob = await backEnd.LogOnAsync("bob@localhost", "Bob-Pa55");
                var sessionId = await alice.SessionIdAsync();
                await bob.SubscribeAsync("UserInfoScreen", "sip:alice@localhost");

                await alice.ReceiveAsync(frame => frame.Contains("\"$type\":\"SetUserPhotoPermissionUpdate\"") && frame.Contains("\"CanSetUserPhoto\":true"));
                var refused = await SetUserPhotoAsync(http, backEnd.SessionServiceUrl, sessionId, Encoding.UTF8.GetBytes("not a photo"));
                var set = await SetUserPhotoAsync(http, backEnd.SessionServiceUrl, sessionId, Png);
                var update = await bob.ReceiveAsync(frame => frame.Contains("\"$type\":\"UserUpdatesResponse\"") && frame.Contains("\"UserId\":\"sip:alice@localhost\"") && frame.Contains("DownloadUserPhoto"));
                var link = Regex.Unescape(Regex.Match(update, "\"PhotoUrl\":\"([^\"]+)\"").Groups[1].Value);
                var photo = await BackEnd.WithinTimeout(http.GetAsync(link));

                Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
                var refusal = await refused.Content.ReadAsStringAsync();
                Assert.Contains("\"Error\":\"FileUploadFailed\"", refusal);
                Assert.Contains("\"Description\":\"UploadNotSupported\"", refusal);
                Assert.Equal(HttpStatusCode.OK, set.StatusCode);
                Assert.StartsWith(backEnd.SessionServiceUrl + "DownloadUserPhoto?", link);
                Assert.Equal(HttpStatusCode.OK, photo.StatusCode);
                Assert.Equal("image/png", photo.Content.Headers.ContentType.MediaType);
                Assert.Equal(Png, await photo.Content.ReadAsByteArrayAsync());
            }
        }

        private static Task<HttpResponseMessage> SetUserPhotoAsync(HttpClient http, string sessionServiceUrl, string sessionId, byte[] photo)
        {
            var content = new ByteArrayContent(photo);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return BackEnd.WithinTimeout(http.PostAsync(sessionServiceUrl + "SetUserPhoto?sessionid=" + Uri.EscapeDataString(sessionId), content));
        }
    }
}
