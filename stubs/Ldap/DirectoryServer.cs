// Stand-in for Active Directory's LDAP service: an LDAPv3 server (RFC 4511) over TCP on loopback that answers simple
// binds (anonymous, or an account and its password), searches (base, one level and subtree, with size limits and
// the requested attributes; the root DSE at the empty name) and unbinds, from the entries of an LDIF file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CaldaVex.Stubs.Ldap
{
    /// <summary>Serves the entries of a directory over LDAP until it is disposed.</summary>
    public sealed class DirectoryServer : IDisposable
    {
        private const int Success = 0;
        private const int SizeLimitExceeded = 4;
        private const int NoSuchObject = 32;
        private const int InvalidCredentials = 49;
        private const int UnwillingToPerform = 53;

        private readonly Directory directory;
        private readonly TcpListener listener;

        /// <summary>Starts serving the entries of the given LDIF file on the given loopback port (0 takes a free one).</summary>
        public DirectoryServer(string ldifPath, int port)
        {
            directory = Directory.Load(ldifPath);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(AcceptAsync);
        }

        /// <summary>Gets the port the server listens on.</summary>
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Dispose()
        {
            listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception exception) when (exception is ObjectDisposedException || exception is SocketException)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    BerElement message;
                    while ((message = Ber.Read(stream)) != null)
                    {
                        var parts = message.Children;
                        long messageId = parts[0].AsInteger;
                        BerElement operation = parts[1];
                        if (operation.Tag == 0x42)
                        {
                            return;
                        }

                        foreach (byte[] response in Answer(operation))
                        {
                            byte[] bytes = Ber.Constructed(Ber.Sequence, Ber.Int(Ber.Integer, messageId), response);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (Exception exception) when (exception is IOException || exception is InvalidDataException || exception is ObjectDisposedException)
                {
                    Console.Error.WriteLine("LDAP stand-in: closing a connection: {0}", exception.Message);
                }
            }
        }

        private IEnumerable<byte[]> Answer(BerElement operation)
        {
            switch (operation.Tag)
            {
                case 0x60:
                    return new[] { Bind(operation.Children) };
                case 0x63:
                    return Search(operation.Children);
                case 0x50:
                    return Enumerable.Empty<byte[]>();
                default:
                    throw new InvalidDataException(string.Format("LDAP operation 0x{0:x2} is not supported.", operation.Tag));
            }
        }

        private byte[] Bind(IReadOnlyList<BerElement> request)
        {
            string name = request[1].AsString;
            BerElement authentication = request[2];
            if (authentication.Tag != 0x80)
            {
                return Result(0x61, UnwillingToPerform, "Only simple binds are supported.");
            }

            string password = authentication.AsString;
            if (name.Length == 0 && password.Length == 0)
            {
                return Result(0x61, Success, string.Empty);
            }

            LdapEntry account = password.Length == 0 ? null : directory.FindAccount(name);
            bool valid = account != null && account.Strings(Directory.PasswordAttribute).Contains(password, StringComparer.Ordinal);
            Console.WriteLine("LDAP stand-in: bind as '{0}' {1}.", name, valid ? "accepted" : "refused");
            return valid ? Result(0x61, Success, string.Empty) : Result(0x61, InvalidCredentials, "80090308: LdapErr: AcceptSecurityContext error, data 52e");
        }

        private IEnumerable<byte[]> Search(IReadOnlyList<BerElement> request)
        {
            string baseDn = request[0].AsString;
            int scope = (int)request[1].AsInteger;
            long sizeLimit = request[3].AsInteger;
            bool typesOnly = request[5].Contents.Length > 0 && request[5].Contents[0] != 0;
            BerElement filter = request[6];
            var requested = request[7].Children.Select(a => a.AsString).ToList();
            var responses = new List<byte[]>();

            List<LdapEntry> candidates = directory.InScope(baseDn, scope);
            if (candidates == null)
            {
                responses.Add(Result(0x65, NoSuchObject, string.Format("No entry has the name '{0}'.", baseDn)));
                return responses;
            }

            var found = candidates.Where(entry => directory.Matches(filter, entry)).ToList();
            foreach (LdapEntry entry in sizeLimit > 0 ? found.Take((int)sizeLimit) : found)
            {
                responses.Add(Ber.Constructed(0x64, Ber.String(entry.DistinguishedName), Ber.Constructed(Ber.Sequence, Selected(entry, requested).Select(attribute =>
                    Ber.Constructed(Ber.Sequence, Ber.String(attribute.Key), Ber.Constructed(Ber.Set, typesOnly ? new byte[0][] : attribute.Value.Select(v => Ber.Element(Ber.OctetString, v))))))));
            }

            Console.WriteLine("LDAP stand-in: search under '{0}' found {1}.", baseDn, found.Count);
            responses.Add(sizeLimit > 0 && found.Count > sizeLimit ? Result(0x65, SizeLimitExceeded, "Size limit exceeded.") : Result(0x65, Success, string.Empty));
            return responses;
        }

        /// <summary>The attributes a search asked for: all for none or "*", none for "1.1"; the password never.</summary>
        private static IEnumerable<KeyValuePair<string, List<byte[]>>> Selected(LdapEntry entry, List<string> requested)
        {
            bool all = requested.Count == 0 || requested.Contains("*");
            return entry.Attributes.Where(attribute => !string.Equals(attribute.Key, Directory.PasswordAttribute, StringComparison.OrdinalIgnoreCase)
                && (all || requested.Contains(attribute.Key, StringComparer.OrdinalIgnoreCase)));
        }

        private static byte[] Result(byte tag, int code, string message)
        {
            return Ber.Constructed(tag, Ber.Int(Ber.Enumerated, code), Ber.String(string.Empty), Ber.Element(Ber.OctetString, Encoding.UTF8.GetBytes(message)));
        }
    }
}
