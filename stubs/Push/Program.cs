// Stand-in for the Apple Push Notification service and Firebase Cloud Messaging, run beside the host: it reads the
// push settings from the host's configuration file and listens on loopback at the addresses they name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;

namespace CaldaVex.Stubs.Push
{
    internal static class Program
    {
        /// <summary>
        /// Usage: CaldaVex.Stubs.Push.exe HOST.exe.config [--device TOKEN]... [--apns-certificate FILE.pfx [PASSWORD]]
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: CaldaVex.Stubs.Push.exe HOST.exe.config [--device TOKEN]... [--apns-certificate FILE.pfx [PASSWORD]]");
                return 2;
            }

            var settings = XDocument.Load(args[0]).Descendants("appSettings").Elements("add")
                .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
            using (var standIn = new PushServiceStandIn())
            {
                for (int i = 1; i < args.Length; i++)
                {
                    if (args[i] == "--device" && i + 1 < args.Length)
                    {
                        standIn.RegisterDevice(args[++i]);
                    }
                    else if (args[i] == "--apns-certificate" && i + 1 < args.Length)
                    {
                        var file = args[++i];
                        var password = i + 1 < args.Length && !args[i + 1].StartsWith("--", StringComparison.Ordinal) ? args[++i] : string.Empty;
                        var port = int.Parse(settings["mobile.apns.port"]);
                        standIn.StartApns(port, new X509Certificate2(file, password));
                        Console.WriteLine("APNs stand-in on loopback port {0} (the host connects to {1}).", port, settings["mobile.apns.hostname"]);
                    }
                }

                standIn.StartFcm(settings["mobile.fcm.url"]);
                Console.WriteLine("FCM stand-in at {0}. Press Enter to stop.", settings["mobile.fcm.url"]);
                Console.ReadLine();
            }

            return 0;
        }
    }
}
