// Stand-in for an Exchange server, for the calls the back end builds by hand: Autodiscover's SOAP GetUserSettings (a
// mailbox's EWS URL; InvalidUser for an address it does not hold), the EWS operations GetServerTimeZones and
// SetUserPhoto (every EWS answer carries the server version in its ServerVersionInfo header; a photo that is set is
// kept) and the EWS REST call GetUserPhoto (the kept photo as it was set, whatever size is asked; 404 without one).
// It listens over http on loopback and holds the server version and the mailboxes of a data file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace CaldaVex.Stubs.Exchange
{
    /// <summary>
    /// An Exchange server's Autodiscover and EWS endpoints on loopback.
    /// </summary>
    public sealed class ExchangeStandIn : IDisposable
    {
        private const string AutodiscoverPath = "/autodiscover/autodiscover.svc";
        private const string EwsPath = "/EWS/Exchange.asmx";
        private const string VersionLine = "version ";

        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Autodiscover = "http://schemas.microsoft.com/exchange/2010/Autodiscover";
        private static readonly XNamespace Messages = "http://schemas.microsoft.com/exchange/services/2006/messages";
        private static readonly XNamespace Types = "http://schemas.microsoft.com/exchange/services/2006/types";

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, byte[]> photos = new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Version version;
        private readonly HashSet<string> mailboxes;

        /// <summary>
        /// Reads the data file: a line "version MAJOR.MINOR.BUILD.REVISION" and a mailbox address a line; '#' starts a comment.
        /// </summary>
        public ExchangeStandIn(string dataFile)
        {
            var lines = File.ReadAllLines(dataFile).Select(l => l.Split('#')[0].Trim()).Where(l => l.Length > 0).ToList();
            version = Version.Parse(lines.Single(l => l.StartsWith(VersionLine, StringComparison.Ordinal)).Substring(VersionLine.Length));
            mailboxes = new HashSet<string>(lines.Where(l => !l.StartsWith(VersionLine, StringComparison.Ordinal)), StringComparer.OrdinalIgnoreCase);
        }

        public string AutodiscoverUrl { get; private set; }

        public string EwsUrl { get; private set; }

        /// <summary>
        /// Serves at an http address on this machine (e.g. http://localhost:18383).
        /// </summary>
        public void Start(string baseUrl)
        {
            baseUrl = baseUrl.TrimEnd('/');
            AutodiscoverUrl = baseUrl + AutodiscoverPath;
            EwsUrl = baseUrl + EwsPath;
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        Answer(await listener.GetContextAsync());
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }
                    catch (Exception ex) when (ex is HttpListenerException || ex is IOException)
                    {
                        Console.WriteLine("[Exchange] answer not sent: {0}", ex.Message);
                    }
                }
            });
        }

        public void Dispose() => listener.Close();

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            Console.WriteLine("[Exchange] {0} {1}", request.HttpMethod, request.Url);
            try
            {
                if (request.HttpMethod == "GET" && Is(path, EwsPath + "/s/GetUserPhoto"))
                {
                    var email = request.QueryString["email"];
                    var photo = email != null && photos.TryGetValue(email, out var kept) ? kept : null;
                    Reply(context.Response, photo == null ? 404 : 200, ImageType(photo), photo);
                }
                else if (request.HttpMethod == "POST" && Is(path, AutodiscoverPath))
                {
                    Reply(context.Response, 200, GetUserSettings(Load(request)));
                }
                else if (request.HttpMethod == "POST" && Is(path, EwsPath))
                {
                    var operation = Load(request).Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
                    var answer = operation?.Name == Messages + "GetServerTimeZones" ? GetServerTimeZones(operation)
                        : operation?.Name == Messages + "SetUserPhoto" ? SetUserPhoto(operation) : null;
                    Reply(context.Response, answer == null ? 500 : 200, answer == null
                        ? Envelope(null, new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", $"The stand-in does not serve the request '{operation?.Name}'.")))
                        : Envelope(new XElement(Types + "ServerVersionInfo", new XAttribute("MajorVersion", version.Major), new XAttribute("MinorVersion", version.Minor),
                            new XAttribute("MajorBuildNumber", version.Build), new XAttribute("MinorBuildNumber", version.Revision)), answer));
                }
                else
                {
                    Reply(context.Response, 404, null, null);
                }
            }
            catch (Exception ex) when (ex is XmlException || ex is FormatException)
            {
                Reply(context.Response, 400, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
            }
        }

        private XDocument GetUserSettings(XDocument request)
        {
            var mailbox = request.Descendants(Autodiscover + "Mailbox").FirstOrDefault()?.Value ?? throw new XmlException("The request names no mailbox.");
            var requested = request.Descendants(Autodiscover + "Setting").Select(s => s.Value).ToList();
            var known = mailboxes.Contains(mailbox);
            var served = requested.Where(s => known && (s == "InternalEwsUrl" || s == "ExternalEwsUrl")).ToList();
            var userResponse = new XElement(Autodiscover + "UserResponse",
                new XElement(Autodiscover + "ErrorCode", known ? "NoError" : "InvalidUser"),
                new XElement(Autodiscover + "ErrorMessage", known ? "No error." : $"Invalid user: '{mailbox}'"),
                new XElement(Autodiscover + "UserSettingErrors", requested.Except(served).Where(s => known).Select(s => new XElement(Autodiscover + "UserSettingError",
                    new XElement(Autodiscover + "ErrorCode", "InvalidSetting"), new XElement(Autodiscover + "ErrorMessage", $"The setting '{s}' is not served."), new XElement(Autodiscover + "SettingName", s)))),
                new XElement(Autodiscover + "UserSettings", served.Select(s => new XElement(Autodiscover + "UserSetting",
                    new XElement(Autodiscover + "Name", s), new XElement(Autodiscover + "Value", EwsUrl)))));
            return Envelope(null, new XElement(Autodiscover + "GetUserSettingsResponseMessage", new XElement(Autodiscover + "Response",
                new XElement(Autodiscover + "ErrorCode", "NoError"), new XElement(Autodiscover + "ErrorMessage"), new XElement(Autodiscover + "UserResponses", userResponse))));
        }

        private static XElement GetServerTimeZones(XElement operation)
        {
            var ids = operation.Descendants(Types + "Id").Select(i => i.Value).ToList();
            var definitions = new XElement(Messages + "TimeZoneDefinitions", (ids.Any() ? ids : TimeZoneInfo.GetSystemTimeZones().Select(z => z.Id))
                .Select(id => new XElement(Types + "TimeZoneDefinition", new XAttribute("Id", id), new XAttribute("Name", id))));
            return new XElement(Messages + "GetServerTimeZonesResponse", new XElement(Messages + "ResponseMessages",
                ResponseMessage("GetServerTimeZonesResponseMessage", null, null, definitions)));
        }

        private XElement SetUserPhoto(XElement operation)
        {
            var email = operation.Elements().FirstOrDefault(e => e.Name.LocalName == "Email")?.Value ?? string.Empty;
            var content = Convert.FromBase64String(operation.Elements().FirstOrDefault(e => e.Name.LocalName == "Content")?.Value ?? string.Empty);
            if (!mailboxes.Contains(email))
            {
                return ResponseMessage("SetUserPhotoResponse", "ErrorNonExistentMailbox", $"No mailbox has the address '{email}'.");
            }

            if (ImageType(content) == null)
            {
                return ResponseMessage("SetUserPhotoResponse", "ErrorInternalServerError", "The photo isn't an image.");
            }

            photos[email] = content;
            return ResponseMessage("SetUserPhotoResponse", null, null);
        }

        /// <summary>
        /// An EWS response message: Success, or Error with its code and text.
        /// </summary>
        private static XElement ResponseMessage(string name, string errorCode, string messageText, object content = null) =>
            new XElement(Messages + name, new XAttribute("ResponseClass", errorCode == null ? "Success" : "Error"),
                errorCode == null ? null : new XElement(Messages + "MessageText", messageText), new XElement(Messages + "ResponseCode", errorCode ?? "NoError"), content);

        private static string ImageType(byte[] data) =>
            data == null || data.Length < 4 ? null
            : data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF ? "image/jpeg"
            : data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G' ? "image/png"
            : data[0] == 'G' && data[1] == 'I' && data[2] == 'F' ? "image/gif" : null;

        private static bool Is(string path, string expected) => string.Equals(path, expected, StringComparison.OrdinalIgnoreCase);

        private static XDocument Load(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return XDocument.Load(reader);
            }
        }

        private static XDocument Envelope(XElement header, XElement body) =>
            new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), header == null ? null : new XElement(Soap + "Header", header), new XElement(Soap + "Body", body)));

        private static void Reply(HttpListenerResponse response, int status, XDocument document) =>
            Reply(response, status, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(document.ToString(SaveOptions.DisableFormatting)));

        private static void Reply(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            if (body != null)
            {
                response.OutputStream.Write(body, 0, body.Length);
            }

            response.Close();
        }
    }
}
