using System;
using System.Globalization;
using System.Text;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Escapes values for LDAP search filters (RFC 4515) and checks LDAP search filter templates, whose single
    /// placeholder <c>{0}</c> is replaced with the value searched for and whose other curly braces are doubled.
    /// </summary>
    public static class LdapSearchFilterTemplateUtilities
    {
        /// <summary>
        /// The value that a template's placeholder is replaced with when the template is checked.
        /// </summary>
        private const string PlaceholderTestValue = "placeholder";

        /// <summary>
        /// Escapes the characters that have a meaning in an LDAP search filter (<c>\ * ( )</c> and NUL) as a backslash
        /// and two hex digits, so that the value matches literally.
        /// </summary>
        /// <param name="value">The value to escape.</param>
        /// <returns>The escaped value.</returns>
        [NotNull]
        public static string EscapeSpecialCharacters([NotNull] this string value)
        {
            AssertionHelper.NotNull(value, nameof(value));

            return Escape(value, false);
        }

        /// <summary>
        /// Escapes a distinguished name for use as a value inside a search filter template: the LDAP filter special
        /// characters as for <see cref="EscapeSpecialCharacters"/>, and the curly braces (as <c>\7b</c> and <c>\7d</c>)
        /// so that the template's placeholder formatting leaves the name unchanged.
        /// </summary>
        /// <param name="distinguishedName">The distinguished name to escape.</param>
        /// <returns>The escaped distinguished name.</returns>
        [NotNull]
        public static string EscapeSpecialCharactersInDistinguishedName([NotNull] string distinguishedName)
        {
            AssertionHelper.NotNull(distinguishedName, nameof(distinguishedName));

            return Escape(distinguishedName, true);
        }

        /// <summary>
        /// Determines whether the given string is a valid LDAP search filter template: it holds the placeholder
        /// <c>{0}</c> and no other, and replacing the placeholder gives a well-formed LDAP search filter.
        /// </summary>
        /// <param name="searchFilterTemplate">The template to check.</param>
        /// <returns><c>true</c> if the template is valid; otherwise, <c>false</c>.</returns>
        public static bool IsValidSearchFilterTemplate(string searchFilterTemplate)
        {
            if (string.IsNullOrWhiteSpace(searchFilterTemplate))
            {
                return false;
            }

            string searchFilter;

            try
            {
                searchFilter = string.Format(CultureInfo.InvariantCulture, searchFilterTemplate, PlaceholderTestValue);
            }
            catch (FormatException)
            {
                return false;
            }

            // A template without the placeholder would match the same entries whatever is searched for.
            if (string.Equals(searchFilter, searchFilterTemplate.Replace("{{", "{").Replace("}}", "}"), StringComparison.Ordinal))
            {
                return false;
            }

            int position = 0;

            return TryParseFilter(searchFilter, ref position) && position == searchFilter.Length;
        }

        private static string Escape(string value, bool escapeCurlyBraces)
        {
            StringBuilder escaped = new StringBuilder(value.Length);

            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                    case '*':
                    case '(':
                    case ')':
                    case '\0':
                        escaped.Append('\\').Append(((int)c).ToString("x2", CultureInfo.InvariantCulture));
                        break;

                    case '{':
                    case '}':
                        if (escapeCurlyBraces)
                        {
                            escaped.Append('\\').Append(((int)c).ToString("x2", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            escaped.Append(c);
                        }

                        break;

                    default:
                        escaped.Append(c);
                        break;
                }
            }

            return escaped.ToString();
        }

        /// <summary>
        /// Parses <c>filter = "(" filtercomp ")"</c> of RFC 4515 at the given position.
        /// </summary>
        private static bool TryParseFilter(string filter, ref int position)
        {
            if (position >= filter.Length || filter[position] != '(')
            {
                return false;
            }

            position++;

            if (position >= filter.Length)
            {
                return false;
            }

            switch (filter[position])
            {
                case '&':
                case '|':
                    position++;
                    int count = 0;

                    while (position < filter.Length && filter[position] == '(')
                    {
                        if (!TryParseFilter(filter, ref position))
                        {
                            return false;
                        }

                        count++;
                    }

                    if (count == 0)
                    {
                        return false;
                    }

                    break;

                case '!':
                    position++;

                    if (!TryParseFilter(filter, ref position))
                    {
                        return false;
                    }

                    break;

                default:
                    if (!TryParseItem(filter, ref position))
                    {
                        return false;
                    }

                    break;
            }

            if (position >= filter.Length || filter[position] != ')')
            {
                return false;
            }

            position++;

            return true;
        }

        /// <summary>
        /// Parses a simple, present, substring or extensible match item: an attribute description (with optional
        /// <c>:dn</c> and matching rule parts), a match operator and a value whose backslashes start two-hex-digit escapes.
        /// </summary>
        private static bool TryParseItem(string filter, ref int position)
        {
            int attributeStart = position;

            while (position < filter.Length && (char.IsLetterOrDigit(filter[position]) || filter[position] == '-' || filter[position] == ';' || filter[position] == '.' || filter[position] == ':'))
            {
                position++;
            }

            if (position == attributeStart || position >= filter.Length)
            {
                return false;
            }

            bool isExtensible = filter.IndexOf(':', attributeStart, position - attributeStart) >= 0;
            char current = filter[position];

            if (current == '~' || current == '>' || current == '<')
            {
                if (isExtensible)
                {
                    return false;
                }

                position++;
            }

            if (position >= filter.Length || filter[position] != '=')
            {
                return false;
            }

            // An extensible match is written attr:rule:=value, so its attribute part ends with the colon.
            if (isExtensible && filter[position - 1] != ':')
            {
                return false;
            }

            position++;

            int valueStart = position;

            while (position < filter.Length && filter[position] != ')')
            {
                char c = filter[position];

                if (c == '(')
                {
                    return false;
                }

                if (c == '\\')
                {
                    if (position + 2 >= filter.Length || !IsHexDigit(filter[position + 1]) || !IsHexDigit(filter[position + 2]))
                    {
                        return false;
                    }

                    position += 2;
                }

                position++;
            }

            return position > valueStart;
        }

        private static bool IsHexDigit(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }
    }
}
