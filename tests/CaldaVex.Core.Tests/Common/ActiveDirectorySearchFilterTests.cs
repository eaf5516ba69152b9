using System;
using System.Globalization;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ActiveDirectorySearchFilterTests
    {
        [Fact]
        public void TemplateIsValidOnlyWithItsPlaceholderAndAWellFormedFilter()
        {
            Assert.True(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate(ActiveDirectoryConstants.DefaultSearchFilterTemplate));
            Assert.True(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate("(&(objectCategory=person)(mail={0})(cn=a{{b}}))"));

            Assert.False(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate("(&(objectCategory=person)(mail=x))"));
            Assert.False(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate("(&(objectCategory=person)(mail={0})"));
            Assert.False(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate("(mail={0})(cn={1})"));
            Assert.False(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate("(&(mail={0})(cn=a\\zz))"));
            Assert.False(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate("mail={0}"));
        }

        [Fact]
        public void SearchTermCannotChangeTheFilterItIsPutInto()
        {
            Assert.Equal("(mail=a\\2a\\29\\28b\\5c)", string.Format("(mail={0})", "a*)(b\\".EscapeSpecialCharacters()));
        }

        [Fact]
        public void GroupRestrictedTemplateKeepsTheGroupNameThroughTheUserIdFormatting()
        {
            var template = new ActiveDirectorySearchFilterTemplateTransformer().AugmentSearchFilterTemplateWithGroupMembershipRestrictionClause("(&(objectCategory=person)(mail={0}))", "CN=Sales {EU} (Paris),DC=example,DC=test");

            Assert.True(LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate(template));
            Assert.Equal("(&(&(objectCategory=person)(mail=bob@example.test))(memberOf:1.2.840.113556.1.4.1941:=CN=Sales \\7bEU\\7d \\28Paris\\29,DC=example,DC=test))", string.Format(CultureInfo.InvariantCulture, template, "bob@example.test"));
        }
    }
}
