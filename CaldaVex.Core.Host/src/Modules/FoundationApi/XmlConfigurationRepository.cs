namespace CaldaVex.Core.Host.Modules.FoundationApi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.Agent;
    using CaldaVex.Core.FrontEnd.FoundationApi.Model;

    /// <summary>
    ///     Keeps the Foundation API's configurations of one kind in an XML file beside the host (<c>Config\Agents.xml</c>,
    ///     <c>Users.xml</c>, <c>Throttles.xml</c>), in the format the management tool's templates ship: an XmlSerializer
    ///     list (<c>ArrayOfAgentConfiguration</c>, ...) with an element per configuration, a child element per property
    ///     and a <c>string</c> element per item of a list. The file is read once and written whole on every change.
    /// </summary>
    internal sealed class XmlConfigurationRepository<T> : IConfigurationRepository<T> where T : AbstractConfiguration
    {
        private readonly object syncRoot = new object();

        private readonly string path;

        private readonly Func<XElement, T> read;

        private readonly Func<T, XElement> write;

        private readonly List<T> configurations;

        /// <summary>
        ///     Initializes a new instance of the <see cref="XmlConfigurationRepository{T}" /> class and reads the file; a
        ///     missing file holds no configuration.
        /// </summary>
        /// <param name="path">The path of the XML file.</param>
        /// <param name="read">Reads a configuration from its element.</param>
        /// <param name="write">Writes a configuration as its element.</param>
        public XmlConfigurationRepository(string path, Func<XElement, T> read, Func<T, XElement> write)
        {
            AssertionHelper.NotNullOrEmpty(path, nameof(path));
            AssertionHelper.NotNull(read, nameof(read));
            AssertionHelper.NotNull(write, nameof(write));

            this.path = path;
            this.read = read;
            this.write = write;
            configurations = File.Exists(path) ? XDocument.Load(path).Root.Elements(typeof(T).Name).Select(read).ToList() : new List<T>();
        }

        public IEnumerable<T> GetAllConfigurations()
        {
            lock (syncRoot)
            {
                return configurations.ToList();
            }
        }

        public T GetConfiguration(string configurationId)
        {
            lock (syncRoot)
            {
                return configurations.FirstOrDefault(c => c.Id == configurationId);
            }
        }

        public void RemoveConfiguration(string configurationId)
        {
            lock (syncRoot)
            {
                configurations.RemoveAll(c => c.Id == configurationId);
                Save();
            }
        }

        /// <summary>
        ///     Writes the configuration in place of the one with its ID, or adds it.
        /// </summary>
        public void PutConfiguration(T configuration)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            lock (syncRoot)
            {
                var index = configurations.FindIndex(c => c.Id == configuration.Id);
                if (index < 0)
                {
                    configurations.Add(configuration);
                }
                else
                {
                    configurations[index] = configuration;
                }

                Save();
            }
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return string.Format("[XML Configuration Repository: Path='{0}']", path);
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
            XNamespace xsd = "http://www.w3.org/2001/XMLSchema";
            new XDocument(new XElement("ArrayOf" + typeof(T).Name, new XAttribute(XNamespace.Xmlns + "xsi", xsi), new XAttribute(XNamespace.Xmlns + "xsd", xsd),
                configurations.Select(write))).Save(path);
        }
    }

    /// <summary>
    ///     The repositories of the three files, with the mapping of each configuration to its element.
    /// </summary>
    internal static class XmlConfigurationRepositories
    {
        public static XmlConfigurationRepository<AgentConfiguration> ForAgents(string path)
        {
            return new XmlConfigurationRepository<AgentConfiguration>(path,
                e => new AgentConfiguration((string)e.Element("Id"), (string)e.Element("LogOnName"), Strings(e, "Channels").Select(c => new Uri(c)).ToList(),
                    (e.Element("MetaData")?.Elements("Item") ?? Enumerable.Empty<XElement>()).ToDictionary(i => (string)i.Attribute("Key"), i => (string)i.Attribute("Value")),
                    (ProvisioningMode)Enum.Parse(typeof(ProvisioningMode), (string)e.Element("ProvisioningMode") ?? "None"), Strings(e, "Users")),
                a => new XElement("AgentConfiguration", new XElement("Id", a.Id), new XElement("LogOnName", a.LogOnName), Strings("Channels", a.Channels?.Select(c => c.OriginalString)),
                    new XElement("MetaData", a.MetaData?.Select(m => new XElement("Item", new XAttribute("Key", m.Key), new XAttribute("Value", m.Value ?? string.Empty)))),
                    new XElement("ProvisioningMode", a.ProvisioningMode), Strings("Users", a.Users)));
        }

        public static XmlConfigurationRepository<UserConfiguration> ForUsers(string path)
        {
            return new XmlConfigurationRepository<UserConfiguration>(path,
                e => new UserConfiguration((string)e.Element("Id"), (string)e.Element("UserName")),
                u => new XElement("UserConfiguration", new XElement("Id", u.Id), new XElement("UserName", u.UserName)));
        }

        public static XmlConfigurationRepository<ThrottleConfiguration> ForThrottles(string path)
        {
            return new XmlConfigurationRepository<ThrottleConfiguration>(path,
                e => new ThrottleConfiguration((string)e.Element("Id"), (ProvisionedThrottleType)Enum.Parse(typeof(ProvisionedThrottleType), (string)e.Element("ThrottleType")),
                    (int)e.Element("Threshold"), Strings(e, "Agents")),
                t => new XElement("ThrottleConfiguration", new XElement("Id", t.Id), new XElement("ThrottleType", t.ThrottleType), new XElement("Threshold", t.Threshold),
                    Strings("Agents", t.Agents)));
        }

        private static List<string> Strings(XElement element, string name)
        {
            return (element.Element(name)?.Elements("string") ?? Enumerable.Empty<XElement>()).Select(s => s.Value).ToList();
        }

        private static XElement Strings(string name, IEnumerable<string> items)
        {
            return new XElement(name, items?.Select(i => new XElement("string", i)));
        }
    }
}
