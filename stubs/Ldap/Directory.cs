// Stand-in for Active Directory's LDAP service: the directory itself, read from an LDIF file (RFC 2849: plain and
// base64 values, folded lines, comments), with the matching of search filters (RFC 4511 section 4.5.1) and the
// account lookup of binds the way a domain controller does them: by distinguished name, by user principal name or
// as DOMAIN\account, where DOMAIN is the NetBIOS or DNS name of a domain's cross-reference entry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

// The UCMA stand-in knows the directory's users too, read by this reader.
[assembly: InternalsVisibleTo("CaldaVex.Stubs.Ucma")]

namespace CaldaVex.Stubs.Ldap
{
    /// <summary>An entry: its distinguished name and its attributes, whose names match case-insensitively.</summary>
    internal sealed class LdapEntry
    {
        public LdapEntry(string distinguishedName)
        {
            DistinguishedName = distinguishedName;
        }

        public string DistinguishedName { get; }

        public Dictionary<string, List<byte[]>> Attributes { get; } = new Dictionary<string, List<byte[]>>(StringComparer.OrdinalIgnoreCase);

        public IEnumerable<string> Strings(string name) => Attributes.TryGetValue(name, out var values) ? values.Select(v => Encoding.UTF8.GetString(v)) : Enumerable.Empty<string>();

        public string First(string name) => Strings(name).FirstOrDefault();
    }

    /// <summary>The entries of the directory.</summary>
    internal sealed class Directory
    {
        /// <summary>The attribute that holds an account's password; it is never returned by a search.</summary>
        public const string PasswordAttribute = "userPassword";

        private const string InChainRule = "1.2.840.113556.1.4.1941";
        private const string BitAndRule = "1.2.840.113556.1.4.803";
        private const string BitOrRule = "1.2.840.113556.1.4.804";

        private readonly List<LdapEntry> entries;

        private Directory(List<LdapEntry> entries)
        {
            this.entries = entries;
        }

        /// <summary>Reads the entries of an LDIF file; each entry also gets its distinguishedName attribute.</summary>
        public static Directory Load(string path)
        {
            var entries = new List<LdapEntry>();
            LdapEntry current = null;
            var lines = new List<string>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith(" ", StringComparison.Ordinal) && lines.Count > 0)
                {
                    lines[lines.Count - 1] += line.Substring(1);
                }
                else if (!line.StartsWith("#", StringComparison.Ordinal))
                {
                    lines.Add(line);
                }
            }

            foreach (string line in lines)
            {
                if (line.Trim().Length == 0)
                {
                    current = null;
                    continue;
                }

                int colon = line.IndexOf(':');
                string name = line.Substring(0, colon);
                bool isBase64 = colon + 1 < line.Length && line[colon + 1] == ':';
                string text = line.Substring(colon + (isBase64 ? 2 : 1)).Trim();
                byte[] value = isBase64 ? Convert.FromBase64String(text) : Encoding.UTF8.GetBytes(text);
                if (current == null)
                {
                    current = new LdapEntry(Encoding.UTF8.GetString(value));
                    if (current.DistinguishedName.Length > 0)
                    {
                        current.Attributes["distinguishedName"] = new List<byte[]> { value };
                    }

                    entries.Add(current);
                    continue;
                }

                if (!current.Attributes.TryGetValue(name, out var values))
                {
                    current.Attributes[name] = values = new List<byte[]>();
                }

                values.Add(value);
            }

            return new Directory(entries);
        }

        /// <summary>Normalizes a distinguished name for comparison: lower case, no blanks around separators.</summary>
        public static string NormalizeDn(string dn) => string.Join(",", dn.Split(',').Select(rdn => string.Join("=", rdn.Split('=').Select(part => part.Trim())))).ToLowerInvariant();

        /// <summary>The entries in the scope (0 base, 1 one level, 2 subtree) of a base; null when the base is missing.</summary>
        public List<LdapEntry> InScope(string baseDn, int scope)
        {
            string normalizedBase = NormalizeDn(baseDn);
            if (normalizedBase.Length > 0 && !entries.Any(e => NormalizeDn(e.DistinguishedName) == normalizedBase))
            {
                return null;
            }

            return entries.Where(e =>
            {
                string dn = NormalizeDn(e.DistinguishedName);
                if (scope == 0 || dn.Length == 0)
                {
                    // The root DSE answers only a base search of the empty name.
                    return scope == 0 && dn == normalizedBase;
                }

                string parent = dn.IndexOf(',') < 0 ? string.Empty : dn.Substring(dn.IndexOf(',') + 1);
                return scope == 1 ? parent == normalizedBase : dn == normalizedBase || normalizedBase.Length == 0 || dn.EndsWith("," + normalizedBase, StringComparison.Ordinal);
            }).ToList();
        }

        /// <summary>Finds the account a bind names, by distinguished name, user principal name or DOMAIN\account.</summary>
        public LdapEntry FindAccount(string name)
        {
            IEnumerable<LdapEntry> accounts = entries.Where(e => e.Attributes.ContainsKey(PasswordAttribute));
            int backslash = name.IndexOf('\\');
            if (backslash > 0)
            {
                string domain = name.Substring(0, backslash);
                string account = name.Substring(backslash + 1);
                bool domainKnown = entries.Any(e => e.Strings("nETBIOSName").Concat(e.Strings("dnsRoot")).Contains(domain, StringComparer.OrdinalIgnoreCase));
                return domainKnown ? accounts.FirstOrDefault(e => string.Equals(e.First("sAMAccountName"), account, StringComparison.OrdinalIgnoreCase)) : null;
            }

            return accounts.FirstOrDefault(e => NormalizeDn(e.DistinguishedName) == NormalizeDn(name) || string.Equals(e.First("userPrincipalName"), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Determines whether an entry matches a search filter; values compare case-insensitively.</summary>
        public bool Matches(BerElement filter, LdapEntry entry)
        {
            var children = filter.Tag == 0x87 ? null : filter.Children;
            switch (filter.Tag)
            {
                case 0xa0:
                    return children.All(child => Matches(child, entry));
                case 0xa1:
                    return children.Any(child => Matches(child, entry));
                case 0xa2:
                    return !Matches(children[0], entry);
                case 0xa3:
                case 0xa8:
                    return entry.Strings(children[0].AsString).Any(v => string.Equals(v, children[1].AsString, StringComparison.OrdinalIgnoreCase));
                case 0xa5:
                    return entry.Strings(children[0].AsString).Any(v => Compare(v, children[1].AsString) >= 0);
                case 0xa6:
                    return entry.Strings(children[0].AsString).Any(v => Compare(v, children[1].AsString) <= 0);
                case 0x87:
                    return entry.Attributes.ContainsKey(filter.AsString);
                case 0xa4:
                    return entry.Strings(children[0].AsString).Any(v => MatchesSubstrings(v, children[1].Children));
                case 0xa9:
                    return MatchesExtensible(children, entry);
                default:
                    throw new InvalidDataException(string.Format("Filter choice 0x{0:x2} is not supported.", filter.Tag));
            }
        }

        private static int Compare(string value, string assertion)
        {
            return long.TryParse(value, out long a) && long.TryParse(assertion, out long b) ? a.CompareTo(b) : string.Compare(value, assertion, StringComparison.OrdinalIgnoreCase);
        }

        private static bool MatchesSubstrings(string value, IReadOnlyList<BerElement> parts)
        {
            int position = 0;
            foreach (BerElement part in parts)
            {
                string text = part.AsString;
                if (part.Number == 0)
                {
                    if (!value.StartsWith(text, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }

                    position = text.Length;
                }
                else if (part.Number == 1)
                {
                    int found = value.IndexOf(text, position, StringComparison.OrdinalIgnoreCase);
                    if (found < 0)
                    {
                        return false;
                    }

                    position = found + text.Length;
                }
                else if (value.Length - text.Length < position || !value.EndsWith(text, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>The extensible matches Active Directory's own rules give: the membership chain and bit masks.</summary>
        private bool MatchesExtensible(IReadOnlyList<BerElement> parts, LdapEntry entry)
        {
            string rule = parts.FirstOrDefault(p => p.Number == 1)?.AsString;
            string type = parts.FirstOrDefault(p => p.Number == 2)?.AsString;
            string value = parts.First(p => p.Number == 3).AsString;
            switch (rule)
            {
                case InChainRule:
                    return InChain(entry, type, NormalizeDn(value), new HashSet<string>());
                case BitAndRule:
                case BitOrRule:
                    long mask = long.Parse(value);
                    return entry.Strings(type).Any(v => long.TryParse(v, out long bits) && (rule == BitAndRule ? (bits & mask) == mask : (bits & mask) != 0));
                default:
                    return type != null && entry.Strings(type).Any(v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
            }
        }

        private bool InChain(LdapEntry entry, string type, string target, HashSet<string> seen)
        {
            foreach (string dn in entry.Strings(type).Select(NormalizeDn))
            {
                if (dn == target)
                {
                    return true;
                }

                LdapEntry next = seen.Add(dn) ? entries.FirstOrDefault(e => NormalizeDn(e.DistinguishedName) == dn) : null;
                if (next != null && InChain(next, type, target, seen))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
