// Stand-in for Active Directory's LDAP service, as a program: serves an LDIF file on a loopback port until stopped.
// Usage: mono CaldaVex.Stubs.Ldap.exe [port, default 10389] [LDIF file, default directory.ldif beside the exe]
using System;
using System.IO;
using System.Threading;

namespace CaldaVex.Stubs.Ldap
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 10389;
            string ldifPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "directory.ldif");
            using (var server = new DirectoryServer(ldifPath, port))
            {
                Console.WriteLine("LDAP stand-in: serving '{0}' on 127.0.0.1:{1}; Ctrl+C stops it.", ldifPath, server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
