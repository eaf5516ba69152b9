using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.UserPhotos;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Reads photo identifiers from contactCard categories: a displayADPhoto flag set to true gives
    /// an Active Directory photo, an exchange photo element gives an Exchange photo (its uri holds
    /// the escaped ewsUrl and primarySMTP elements), and any other photo element with an absolute
    /// web address gives a URI photo.
    /// </summary>
    internal sealed class CategoryDataXmlPhotoIdReader : ICategoryDataXmlPhotoIdReader
    {
        private const string ContactCardCategoryName = "contactCard";
        private const string DisplayActiveDirectoryPhotoElementName = "displayADPhoto";
        private const string PhotoElementName = "photo";
        private const string PhotoTypeAttributeName = "type";
        private const string ExchangePhotoType = "exchange";
        private const string UriElementName = "uri";
        private const string HashElementName = "hash";
        private const string ExchangeWebServicesUrlElementName = "ewsUrl";
        private const string PrimarySmtpAddressElementName = "primarySMTP";

        public IEnumerable<IPhotoId> ReadContent(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories, string userId)
        {
            AssertionHelper.NotNull(presenceCategories, nameof(presenceCategories));
            AssertionHelper.NotNullOrEmpty(userId, nameof(userId));

            var photoIds = new List<IPhotoId>();

            foreach (var presenceCategory in presenceCategories.Where(category => category != null && string.Equals(category.Name, ContactCardCategoryName, StringComparison.Ordinal)))
            {
                string categoryData = presenceCategory.CreateInnerDataXml();
                if (string.IsNullOrWhiteSpace(categoryData))
                {
                    continue;
                }

                XElement contactCard;
                try
                {
                    contactCard = Load(categoryData);
                }
                catch (XmlException exception)
                {
                    Logger.Error("Failed to read photo identifiers from contact card category '{0}' of user '{1}'. See the exception for details.", exception, categoryData, userId);
                    continue;
                }

                foreach (var element in contactCard.Elements())
                {
                    if (element.Name.LocalName == DisplayActiveDirectoryPhotoElementName)
                    {
                        if (string.Equals(element.Value.Trim(), "true", StringComparison.OrdinalIgnoreCase))
                        {
                            photoIds.Add(new ActiveDirectoryPhotoId(userId));
                        }
                    }
                    else if (element.Name.LocalName == PhotoElementName)
                    {
                        var photoId = ReadPhotoElement(element, userId);
                        if (photoId != null)
                        {
                            photoIds.Add(photoId);
                        }
                    }
                }
            }

            return photoIds;
        }

        private static IPhotoId ReadPhotoElement(XElement photoElement, string userId)
        {
            string uri = ChildValue(photoElement, UriElementName);
            if (string.IsNullOrWhiteSpace(uri))
            {
                return null;
            }

            // The hash may be quoted, as it is in what this connector publishes.
            string hash = (ChildValue(photoElement, HashElementName) ?? string.Empty).Trim().Trim('"');

            if (string.Equals((string)photoElement.Attribute(PhotoTypeAttributeName), ExchangePhotoType, StringComparison.OrdinalIgnoreCase))
            {
                XElement exchangeLocation;
                try
                {
                    exchangeLocation = Load("<location>" + uri + "</location>");
                }
                catch (XmlException exception)
                {
                    Logger.Warn("Ignoring Exchange photo of user '{0}' as its location '{1}' could not be read. See the exception for details.", exception, userId, uri);
                    return null;
                }

                string ewsUrl = ChildValue(exchangeLocation, ExchangeWebServicesUrlElementName);
                string emailAddress = ChildValue(exchangeLocation, PrimarySmtpAddressElementName);

                return string.IsNullOrWhiteSpace(ewsUrl) || string.IsNullOrWhiteSpace(emailAddress) || hash.Length == 0
                    ? null
                    : new ExchangePhotoId(emailAddress.Trim(), ewsUrl.Trim(), hash);
            }

            Uri photoUri;
            return Uri.TryCreate(uri.Trim(), UriKind.Absolute, out photoUri) && (photoUri.Scheme == Uri.UriSchemeHttp || photoUri.Scheme == Uri.UriSchemeHttps)
                ? new UriPhotoId(photoUri.OriginalString)
                : null;
        }

        private static string ChildValue(XElement element, string localName)
        {
            return element.Elements().Where(child => child.Name.LocalName == localName).Select(child => child.Value).FirstOrDefault();
        }

        private static XElement Load(string xml)
        {
            // No DTD is processed, so the presence data cannot pull in external entities.
            using (var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                return XElement.Load(reader);
            }
        }
    }
}
