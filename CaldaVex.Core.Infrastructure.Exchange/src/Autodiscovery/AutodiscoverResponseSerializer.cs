/*
 * Turns an Autodiscover XML response string into response data objects. The text is loaded as an
 * XDocument, the first Response element in the Autodiscover namespace becomes the result, and each
 * UserResponse beneath it is parsed into an error code, a message, an optional redirect target,
 * the recognised settings and any per-setting errors. Static helpers each parse one element kind
 * and share the namespace constant. Two switch tables map the service's string codes and setting
 * names onto enums, with Unknown for anything unlisted. Malformed XML and a document with no
 * Response element both surface as SerializationException.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Provides a concrete implementation of an <see cref="IAutodiscoverResponseSerializer"/>.
    /// </summary>
    public sealed class AutodiscoverResponseSerializer : IAutodiscoverResponseSerializer 
    {
        /// <summary>
        /// Every element lookup qualifies its name with this namespace, so elements in no namespace
        /// or in another namespace are not found and are read as missing.
        /// </summary>
        private const string XmlAutodiscoverNamespace = @"http://schemas.microsoft.com/exchange/2010/Autodiscover";

        /// <summary>
        /// Deserialize the given <paramref name="data"/> into an <see cref="IAutodiscoverResponse"/>.
        /// </summary>
        /// <returns>
        /// The deserialized <see cref="IAutodiscoverResponse"/>.
        /// </returns>
        /// <remarks>
        /// This method is limited in that it only parses out the standard user settings.
        /// </remarks>
        /// <exception cref="SerializationException">
        /// The given <paramref name="data"/> could not be deserialized.
        /// </exception>
        public IAutodiscoverResponseData DeserializeResponse(string data)
        {
            AssertionHelper.NotNullOrEmpty(data, nameof(data));

            try
            {
                XDocument document;

                using (var reader = new System.IO.StringReader(data))
                {
                    document = XDocument.Load(reader);
                }

                // Select is lazy and FirstOrDefault stops after one match, so only the first
                // Response element is parsed and any later ones are ignored; with none, result is
                // null and the next line throws.
                var result = document.Descendants(XName.Get("Response", XmlAutodiscoverNamespace))
                                     .Select(ParseSingleResponse)
                                     .FirstOrDefault();

                return result ?? throw new SerializationException("Failed to deserialize the response as it does not contain an autodiscover result.");
            }
            catch (XmlException e)
            {
                // Only XmlException raised while loading is translated here; the original is kept
                // as the inner exception.
                throw new SerializationException("Failed to deserialize the response as it is malformed. See the inner exception for details.", e);
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and a null name from a missing Name element also
        /// falls to Unknown; for example "internalEwsUrl" maps to Unknown and that setting is later
        /// dropped.
        /// </summary>
        private static UserSettingName GetUserSettingName(string name)
        {
            switch (name)
            {
                case "InternalEwsUrl":
                    return UserSettingName.InternalEwsUrl;
                case "ExternalEwsUrl":
                    return UserSettingName.ExternalEwsUrl;
                default:
                    return UserSettingName.Unknown;
            }
        }

        private static IAutodiscoverResponseData ParseSingleResponse(XElement element)
        {
            AssertionHelper.NotNull(element, nameof(element));

            // Element reads direct children only, so a missing ErrorCode yields null, which
            // GetErrorCode maps to Unknown, while a missing ErrorMessage stays null.
            var errorCode = GetErrorCode(element.Element(XName.Get("ErrorCode", XmlAutodiscoverNamespace))?.Value);
            var errorMessage = element.Element(XName.Get("ErrorMessage", XmlAutodiscoverNamespace))?.Value;

            // Descendants finds UserResponse elements at any depth in document order, and ToList
            // evaluates them immediately so that any parsing error is raised inside
            // DeserializeResponse.
            var userResponses = element.Descendants(XName.Get("UserResponse", XmlAutodiscoverNamespace)).Select(ParseSingleUserResponse).ToList();

            return new AutodiscoverResponseData(errorCode, errorMessage, userResponses);
        }

        private static AutodiscoverUserResponse ParseSingleUserResponse(XElement element)
        {
            AssertionHelper.NotNull(element, nameof(element));

            var errorCode = GetErrorCode(element.Element(XName.Get("ErrorCode", XmlAutodiscoverNamespace))?.Value);
            var errorMessage = element.Element(XName.Get("ErrorMessage", XmlAutodiscoverNamespace))?.Value;

            var redirectTarget = element.Element(XName.Get("RedirectTarget", XmlAutodiscoverNamespace))?.Value;

            var userSettingErrors = element.Descendants(XName.Get("UserSettingError", XmlAutodiscoverNamespace)).Select(ParseUserSettingError).ToList();
            // Settings with unrecognised names are filtered out before ToDictionary, so only
            // repeated recognised names can collide; two InternalEwsUrl settings make ToDictionary
            // throw ArgumentException, which the service reports as a serialization failure.
            var userSettings = element.Descendants(XName.Get("UserSetting", XmlAutodiscoverNamespace))
                                      .Select(ParseUserSetting)
                                      .Where(kvp => kvp.Key != UserSettingName.Unknown)
                                      .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // An empty RedirectTarget element yields an empty string; the two branches differ only
            // in passing null for an empty or missing target, so callers see null rather than an
            // empty string.
            if (!string.IsNullOrEmpty(redirectTarget))
            {
                return new AutodiscoverUserResponse(errorCode, errorMessage, redirectTarget, userSettings, userSettingErrors);
            }

            return new AutodiscoverUserResponse(errorCode, errorMessage, null, userSettings, userSettingErrors);
        }

        private static UserSettingError ParseUserSettingError(XElement element)
        {
            AssertionHelper.NotNull(element, nameof(element));

            var errorCode = GetErrorCode(element.Element(XName.Get("ErrorCode", XmlAutodiscoverNamespace))?.Value);
            var errorMessage = element.Element(XName.Get("ErrorMessage", XmlAutodiscoverNamespace))?.Value;
            var settingName = element.Element(XName.Get("SettingName", XmlAutodiscoverNamespace))?.Value;

            return new UserSettingError(errorCode, errorMessage, settingName);
        }

        /// <summary>
        /// A missing Name maps to Unknown and the caller discards the pair, whereas a missing Value
        /// keeps the setting with a null value.
        /// </summary>
        private static System.Collections.Generic.KeyValuePair<UserSettingName, string> ParseUserSetting(XElement element)
        {
            AssertionHelper.NotNull(element, nameof(element));

            var settingName = element.Element(XName.Get("Name", XmlAutodiscoverNamespace))?.Value;
            var settingValue = element.Element(XName.Get("Value", XmlAutodiscoverNamespace))?.Value;

            return new System.Collections.Generic.KeyValuePair<UserSettingName, string>(GetUserSettingName(settingName), settingValue);
        }

        /// <summary>
        /// Codes are compared exactly and case-sensitively, so a missing element (null) or any
        /// unlisted code such as "noerror" becomes Unknown.
        /// </summary>
        private static AutodiscoverErrorCode GetErrorCode(string errorCode)
        {
            switch (errorCode)
            {
                case "NoError":
                    return AutodiscoverErrorCode.NoError;
                case "RedirectAddress":
                    return AutodiscoverErrorCode.RedirectAddress;
                case "RedirectUrl":
                    return AutodiscoverErrorCode.RedirectUrl;
                case "InvalidUser":
                    return AutodiscoverErrorCode.InvalidUser;
                case "InvalidRequest":
                    return AutodiscoverErrorCode.InvalidRequest;
                case "InvalidSetting":
                    return AutodiscoverErrorCode.InvalidSetting;
                case "SettingIsNotAvailable":
                    return AutodiscoverErrorCode.SettingIsNotAvailable;
                case "ServerBusy":
                    return AutodiscoverErrorCode.ServerBusy;
                case "InvalidDomain":
                    return AutodiscoverErrorCode.InvalidDomain;
                case "NotFederated":
                    return AutodiscoverErrorCode.NotFederated;
                case "InternalServerError":
                    return AutodiscoverErrorCode.InternalServerError;
                default:
                    return AutodiscoverErrorCode.Unknown;
            }
        }
    }
}
