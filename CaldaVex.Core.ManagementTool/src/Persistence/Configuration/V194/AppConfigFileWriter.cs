/*
 * Edits a loaded app config XDocument in place, covering connection strings, appSettings entries,
 * the configuration version key and the system.net default proxy. Each method finds its container
 * as the first matching descendant in document order. A missing container raises
 * DataWriteException with BadFormat, and a missing required add entry raises MissingData. Keys and
 * names are compared ordinally, so case must match exactly. Nothing reaches a file until the
 * inherited SaveTo is called.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.ManagementTool.Model;

    internal sealed class AppConfigFileWriter : AbstractXmlConfigFileWriter, IAppConfigFileWriter, IConfigFileWriter
    {
        private const string ConnectionStringsElementName = "connectionStrings";
        private const string AppSettingsElementName = "appSettings";
        private const string DefaultProxyElementName = "defaultProxy";

        public AppConfigFileWriter(XDocument document)
            : base(document, "Host app config file")
        {      
        }

        /// <summary>
        /// Only updates an existing entry and never creates one. Unlike the app settings methods,
        /// connectionString is not null-checked, and XElement.SetAttributeValue with null removes
        /// the connectionString attribute rather than setting it.
        /// </summary>
        public void SetConnectionStringSettingValue( string name, string connectionString)
        {
            XElement connectionStrings = Document.Descendants(ConnectionStringsElementName)
                .FirstOrDefault();
            if (connectionStrings == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Could not write connection strings settings value to connection strings settings collection in app config file as the connection strings element was not found.",
                    null,
                    WriteConfigurationFailureReason.BadFormat);
            }

            // Only direct add children are searched. An add element without a name attribute is
            // skipped instead of failing on the null attribute, and if several share the name,
            // only the first is changed.
            XElement addSetting = connectionStrings.Elements("add")
                .FirstOrDefault(e => e.Attribute("name") != null && string.Equals(e.Attribute("name").Value, name, StringComparison.Ordinal));

            if (addSetting == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    $"Could not write settings name '{name}' to connection strings settings collection in app config file as the name element for that setting was not found.",
                    null,
                    WriteConfigurationFailureReason.MissingData);
            }

            addSetting.SetAttributeValue("connectionString", connectionString);
        }

        /// <summary>
        /// Update-only counterpart of SetOrAddSettingValue: a null value is rejected first, and a
        /// key absent from the template is an error rather than being added.
        /// </summary>
        public void SetSettingValue(string key, string value)
        {
            AssertionHelper.NotNull(value, nameof(value));
            XElement appSettings = Document.Descendants(AppSettingsElementName)
                .FirstOrDefault();
            if (appSettings == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Could not write settings key to app settings collection in app config file as the app settings element was not found.",
                    null,
                    WriteConfigurationFailureReason.BadFormat);
            }

            XElement addSetting = appSettings.Elements("add")
                .FirstOrDefault(e => e.Attribute("key") != null && string.Equals(e.Attribute("key").Value, key, StringComparison.Ordinal));

            if (addSetting == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    $"Could not write settings key '{key}' to app settings collection in app config file as the add element for that setting was not found.",
                    null,
                    WriteConfigurationFailureReason.MissingData);
            }

            addSetting.SetAttributeValue("value", value);
        }

        /// <summary>
        /// Uses the same lookup as SetSettingValue, but when the key is missing it appends a new
        /// add element at the end of appSettings. The value is then set on whichever element was
        /// found or created.
        /// </summary>
        public void SetOrAddSettingValue(string key, string value)
        {
            AssertionHelper.NotNull(value, nameof(value));
            XElement appSettings = Document.Descendants(AppSettingsElementName)
                .FirstOrDefault();
            if (appSettings == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Could not write settings key to app settings collection in app config file as the app settings element was not found.",
                    null,
                    WriteConfigurationFailureReason.BadFormat);
            }

            XElement addSetting = appSettings.Elements("add")
                .FirstOrDefault(e => e.Attribute("key") != null && string.Equals(e.Attribute("key").Value, key, StringComparison.Ordinal));

            if (addSetting == null)
            {
                // Add it if it doesn't yet exist.
                addSetting = new XElement("add");
                // The key is set before the element is attached and before the value, so a new
                // entry serializes as add key then value.
                addSetting.SetAttributeValue("key", key);
                appSettings.Add(addSetting);
            }

            addSetting.SetAttributeValue("value", value);           
        }

        /// <summary>
        /// Goes through SetSettingValue, so the document must already contain a
        /// configuration.version entry, otherwise MissingData is thrown.
        /// </summary>
        public void SetVersion(string version)
        {
            SetSettingValue("configuration.version", version);
        }

        /// <summary>
        /// Requires the chain system.net, then defaultProxy, then proxy, and each missing link
        /// raises BadFormat. The enabled attribute is set before the proxy element is looked up, so
        /// when proxy is missing, Document is already changed at the time the exception is thrown.
        /// </summary>
        public void SetDefaultProxySettings(bool isHttpProxyEnabled, bool useSystemDefaultProxy, string proxyAddress, IEnumerable<string> proxyBypassList)
        {
            XElement systemNet = Document.Descendants("system.net")
                .FirstOrDefault();
            if (systemNet == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Could not write proxy settings in app config file as the system.net element was not found.",
                    null,
                    WriteConfigurationFailureReason.BadFormat);
            }

            XElement defaultProxy = systemNet.Elements(DefaultProxyElementName)
                .FirstOrDefault();
            if (defaultProxy == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    "Could not write proxy settings in app config file as the default proxy element was not found.",
                    null,
                    WriteConfigurationFailureReason.BadFormat);
            }

            // LINQ to XML writes a bool through XmlConvert, giving lowercase true or false.
            defaultProxy.SetAttributeValue("enabled", isHttpProxyEnabled);

            XElement proxySetting = defaultProxy.Elements("proxy")
                .FirstOrDefault();

            if (proxySetting == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    $"Could not write proxy settings in app config file as the proxy element was not found.",
                    null,
                    WriteConfigurationFailureReason.BadFormat);
            }

            proxySetting.SetAttributeValue("usesystemdefault", useSystemDefaultProxy);

            // The address is written only for an explicit proxy with a non-blank address. For
            // example, useSystemDefaultProxy true with address x leaves any existing proxyaddress
            // attribute untouched, as does a blank address.
            if (!useSystemDefaultProxy && !string.IsNullOrWhiteSpace(proxyAddress))
            {
                proxySetting.SetAttributeValue("proxyaddress", proxyAddress);
            }

            // Every bypasslist child is removed, then one empty bypasslist is appended at the end
            // of defaultProxy, so the list is replaced rather than merged. An empty input leaves
            // an empty bypasslist. A null input makes Select throw only after the old list is
            // already gone.
            XElement existingBypassList = defaultProxy.Elements("bypasslist")
                    .FirstOrDefault();

            if (existingBypassList != null)
            {
                defaultProxy.Elements("bypasslist").Remove();
            }

            XElement bypassList = new XElement("bypasslist");
            defaultProxy.Add(bypassList);

            // Each entry becomes an add element carrying an address attribute, in input order. For
            // example, two URLs produce two add children.
            foreach (XElement proxyBypass in proxyBypassList.Select(url => new XElement("add", new XAttribute("address", url))))
            {
                bypassList.Add(proxyBypass);
            }
        }
    }
}
