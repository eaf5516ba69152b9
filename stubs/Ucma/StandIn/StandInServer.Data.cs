// Stand-in, in process, for the data the Skype for Business server keeps: the users it takes from Active Directory
// (here the directory stand-in's LDIF, stubs/Ldap/directory.ldif, read by the directory stand-in's reader) and the
// rooms of its persistent chat pool (the pool's own data file, persistentchat.txt). The build ships both beside the assembly; the first
// StandInServer.Current knows them, as a host run needs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaVex.Stubs.Ldap;
using Directory = CaldaVex.Stubs.Ldap.Directory;

namespace Microsoft.Rtc.StandIn
{
    public sealed partial class StandInServer
    {
        /// <summary>The directory's users, in LDIF: the users of Active Directory that the server knows.</summary>
        private const string DirectoryFileName = "directory.ldif";

        /// <summary>The persistent chat pool's SIP URI and rooms: a line "pool URI", then lines "room NAME | DESCRIPTION | MEMBERS | MANAGERS".</summary>
        private const string PersistentChatFileName = "persistentchat.txt";

        private const string SipAddressAttribute = "msRTCSIP-PrimaryUserAddress";
        private const string PoolLine = "pool ";
        private const string RoomLine = "room ";

        /// <summary>A server that knows the users and rooms of the data files in <paramref name="dataDirectory"/>; a missing file holds none.</summary>
        private static StandInServer Load(string dataDirectory)
        {
            var server = new StandInServer();
            string directoryFile = Path.Combine(dataDirectory, DirectoryFileName);
            if (File.Exists(directoryFile))
            {
                server.SeedDirectoryUsers(directoryFile);
            }
            string persistentChatFile = Path.Combine(dataDirectory, PersistentChatFileName);
            if (File.Exists(persistentChatFile))
            {
                server.SeedPersistentChat(persistentChatFile);
            }
            return server;
        }

        /// <summary>
        /// Seeds each entry of the directory stand-in's LDIF file that has a SIP address as a user, with its displayName,
        /// mail and userPassword (an attribute's first value).
        /// </summary>
        private void SeedDirectoryUsers(string ldifFile)
        {
            foreach (LdapEntry entry in Directory.Load(ldifFile).InScope(string.Empty, 2).Where(e => e.First(SipAddressAttribute) != null))
            {
                SeedUser(entry.First(SipAddressAttribute), entry.First("displayName"), entry.First("mail"), entry.First(Directory.PasswordAttribute));
            }
        }

        /// <summary>Sets the pool's SIP URI and seeds its rooms from the pool's data file ('#' starts a comment).</summary>
        private void SeedPersistentChat(string dataFile)
        {
            List<string> lines = File.ReadAllLines(dataFile).Select(l => l.Split('#')[0].Trim()).Where(l => l.Length > 0).ToList();
            PersistentChatPoolUri = lines.Single(l => l.StartsWith(PoolLine, StringComparison.Ordinal)).Substring(PoolLine.Length).Trim();
            foreach (string line in lines.Where(l => l.StartsWith(RoomLine, StringComparison.Ordinal)))
            {
                string[] fields = line.Substring(RoomLine.Length).Split('|').Select(f => f.Trim()).ToArray();
                SeedRoom(fields[0], fields[1], Uris(fields[2]), fields.Length > 3 ? Uris(fields[3]) : null);
            }
        }

        private static string[] Uris(string field) => field.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
    }
}
