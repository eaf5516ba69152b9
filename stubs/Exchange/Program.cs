// Stand-in for an Exchange server, run beside the host: it reads the EWS URL from the host's configuration file and
// serves Autodiscover, EWS and the user photos at that URL's address on loopback, for the mailboxes of a data file.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Stubs.Exchange
{
    internal static class Program
    {
        /// <summary>
        /// Usage: CaldaVex.Stubs.Exchange.exe HOST.exe.config [MAILBOXES.txt]
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: CaldaVex.Stubs.Exchange.exe HOST.exe.config [MAILBOXES.txt]");
                return 2;
            }

            var ewsUrl = XDocument.Load(args[0]).Descendants("appSettings").Elements("add")
                .Single(e => (string)e.Attribute("key") == "connector.ucma.exchange.ewsurl").Attribute("value").Value;
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mailboxes.txt");
            using (var standIn = new ExchangeStandIn(dataFile))
            {
                standIn.Start(new Uri(ewsUrl).GetLeftPart(UriPartial.Authority));
                Console.WriteLine("Exchange stand-in: Autodiscover at {0}, EWS at {1}. Press Enter to stop.", standIn.AutodiscoverUrl, standIn.EwsUrl);
                Console.ReadLine();
            }

            return 0;
        }
    }
}
