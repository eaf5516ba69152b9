using System.Linq;
using System.Security.Principal;
using CaldaVex.Core.Common.Configuration.Http;
using CaldaVex.Core.Common.Identity;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ConfigurationParsingTests
    {
        [Fact]
        public void UrlReservationGivesItsWildcardPortSchemeAndAccounts()
        {
            var entry = new HttpConfigUrlAclEntry("https://+:8443/", "D:(A;;GX;;;S-1-5-20)(A;;GX;;;S-1-5-32-545)");

            Assert.Equal(HttpConfigUrlAclEntry.StrongWildcardHostName, entry.Url.Host);
            Assert.Equal(8443, entry.Url.Port);
            Assert.Equal("https", entry.Url.Scheme);
            Assert.Equal(new[] { new SecurityIdentifier("S-1-5-20"), new SecurityIdentifier("S-1-5-32-545") }, entry.SecurityIdentifiers);
        }

        [Fact]
        public void SslBindingThumbprintBecomesTheHashTheBindingIsFoundBy()
        {
            var entry = new HttpConfigSslEntry(new System.Net.IPEndPoint(System.Net.IPAddress.Any, 443), "0A1b FF", System.Guid.Empty, "My", System.TimeSpan.Zero, System.TimeSpan.Zero, null, null);

            Assert.Equal("0A-1B-FF", System.BitConverter.ToString(entry.SslHash.ToArray()));
        }

        [Fact]
        public void UserNameIsSplitIntoDomainAndAccountByItsForm()
        {
            var parser = new UserNameParser("CORP");

            var upn = Assert.IsType<ParsedUpn>(parser.ParseUserName("alice@corp.example.test"));
            Assert.Equal(("alice", "corp.example.test"), (upn.LogOnName, upn.DomainName));

            var pair = Assert.IsType<ParsedDomainNameAccountNamePair>(parser.ParseUserName("EU\\bob"));
            Assert.Equal(("EU", "bob"), (pair.DomainName, pair.AccountName));

            var defaulted = Assert.IsType<ParsedDomainNameAccountNamePair>(parser.ParseUserName("carol"));
            Assert.Equal(("CORP", "carol"), (defaulted.DomainName, defaulted.AccountName));

            Assert.Throws<System.FormatException>(() => parser.ParseUserName("a\\b\\c"));
            Assert.Throws<System.FormatException>(() => new UserNameParser(null).ParseUserName("carol"));
        }
    }
}
