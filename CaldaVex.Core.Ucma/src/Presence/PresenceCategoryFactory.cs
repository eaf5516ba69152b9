/*
 * Builds presence categories from fixed XML templates. Each Create method checks its arguments and
 * fills a template with string.Format. It then passes a category name, instance id, container id,
 * the XML and an expiry policy to the injected wrapped factory, and returns what that factory
 * builds. Text values that end up inside the XML go through SecurityElement.Escape first, while
 * integers and lower-cased booleans are inserted as they are. Apart from the wrapped factory and
 * the static templates no state is kept, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Each public method produces one category under one of five names: device, state,
    /// contactCard, note or services.
    /// </summary>
    internal sealed class PresenceCategoryFactory : IPresenceCategoryFactory
    {
        #region Constants
        /// <summary>
        /// Aggregate state body: {0} is the integer availability and {1} the device string from
        /// ClientDeviceTypeToCategoryXmlString. Unlike the machine-state template it has no manual
        /// attribute and no end element.
        /// </summary>
        private const string AggregateStateCategoryXmlTemplate = @"<state xmlns=""http://schemas.microsoft.com/2006/09/sip/state"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:type=""aggregateState""><availability>{0}</availability><delimiter xmlns=""http://schemas.microsoft.com/2006/09/sip/commontypes""/><device>{1}</device></state>";

        /// <summary>
        /// {0} gets a lower-case true or false, because bool.ToString yields True or False and XML
        /// booleans are lower case.
        /// </summary>
        private const string ContactCardCategoryXmlTemplate = @"<contactCard xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns=""http://schemas.microsoft.com/2006/09/sip/contactcard""><automaton>{0}</automaton></contactCard>";

        /// <summary>
        /// Device body with {3} used twice, so text capture and render always carry the same flag;
        /// every other modality is fixed to false. The literal newlines become part of the
        /// published XML.
        /// </summary>
        private const string DeviceCategoryXmlTemplate = "<device xmlns=\"http://schemas.microsoft.com/2006/09/sip/device\" endpointId=\"{0}\" gruu=\"{1}\">\n" +
                                                         "<capabilities preferred=\"false\" uri=\"{2}\">\n" +
                                                         "<text capture=\"{3}\" render=\"{3}\" publish=\"false\"></text>\n" +
                                                         "<gifInk capture=\"false\" render=\"false\" publish=\"false\"></gifInk>\n" +
                                                         "<isfInk capture=\"false\" render=\"false\" publish=\"false\"></isfInk>\n" +
                                                         "<breakthrough render=\"false\" capture=\"false\" publish=\"false\"></breakthrough>\n" +
                                                         "<applicationSharing render=\"false\" capture=\"false\" publish=\"false\"></applicationSharing>\n" +
                                                         "<remoteCallControl render=\"false\" capture=\"false\" publish=\"false\"></remoteCallControl>\n" +
                                                         "<voice render=\"false\" capture=\"false\" publish=\"false\"></voice>\n" +
                                                         "<video render=\"false\" capture=\"false\" publish=\"false\"></video>\n" +
                                                         "<CCCP render=\"false\" capture=\"false\" publish=\"false\"></CCCP>\n" +
                                                         "</capabilities>\n" +
                                                         "<machineName>Presence Endpoint Host</machineName>\n" +
                                                         "</device>";

        /// <summary>
        /// Supplies the device element text for both state templates; a device type outside these
        /// three keys makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<ClientDeviceType, string> ClientDeviceTypeToCategoryXmlString = new Dictionary<ClientDeviceType, string>
        {
            { ClientDeviceType.Local, "computer" },
            { ClientDeviceType.Mobile, "mobile" },
            { ClientDeviceType.Web, "web" }
        };

        /// <summary>
        /// Machine state body with manual set to false; {0} is the availability and {1} the device
        /// string.
        /// </summary>
        private const string MachineStateCategoryXmlTemplate = @"<state xmlns=""http://schemas.microsoft.com/2006/09/sip/state"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" manual=""false"" xsi:type=""machineState"">" + 
                                                               "\n<availability>{0}</availability>\n" + 
                                                               @"<delimiter xmlns=""http://schemas.microsoft.com/2006/09/sip/commontypes""/>" + 
                                                               "\n<device>{1}</device>\n" + 
                                                               @"<end xmlns=""http://schemas.microsoft.com/2006/09/sip/commontypes""/>" + 
                                                               "\n</state>";

        /// <summary>
        /// Fixed body with no placeholders, so its availability and activity range never depend on
        /// input, whatever container it is published to.
        /// </summary>
        private const string DoNotDisturbUserStateCategoryContainer3Xml = @"<state manual=""true"" xsi:type=""userState"" xmlns=""http://schemas.microsoft.com/2006/09/sip/state"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">" +
                                                                          "\n<availability>6900</availability>\n" +
                                                                          @"<activity token=""urgent-interruptions-only"" minAvailability=""6900"" maxAvailability=""8999""/></state>";

        /// <summary>
        /// Manual user state carrying only an integer availability in {0}, with no device or
        /// activity element.
        /// </summary>
        private const string UserStateCategoryXmlTemplate = @"<state xmlns=""http://schemas.microsoft.com/2006/09/sip/state"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" manual=""true"" xsi:type=""userState"">" +
                                                            "\n<availability>{0}</availability>\n" +
                                                            "</state>";

        /// <summary>
        /// {0} is the escaped local user id in the uri attribute and {1} the escaped note text; an
        /// empty note still yields an empty body element.
        /// </summary>
        private const string UserNoteCategoryXmlTemplate = "<note xmlns=\"http://schemas.microsoft.com/2006/09/sip/note\">\n" +
                                                         "<body type=\"personal\" uri=\"{0}\">{1}</body>\n" +
                                                         "</note>";

        /// <summary>
        /// Advertises text render and capture for the single service whose uri is {0}.
        /// </summary>
        private const string ServicesCategoryXmlTemplate = "<services xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://schemas.microsoft.com/2006/09/sip/service\">\n" +
                                                           "<service uri=\"{0}\">\n" +
                                                           "<capabilities>\n" +
                                                           "<text render=\"true\" capture=\"true\"/>\n" +
                                                           "</capabilities>\n" +
                                                           "</service>\n" +
                                                           "</services>";

        /// <summary>
        /// Photo contact card where {3} fills both hash elements, quoted only in the exchange
        /// photo, and {2} is the updated attribute. {0} and {1} sit between already entity-encoded
        /// ewsUrl and primarySMTP markers, so the uri text carries them as encoded markup. The
        /// leading CRLF and indentation are published too.
        /// </summary>
        private const string ContactCardPhotoCategoryXmlTemplate = "\r\n" +
                                                                   "            <contactCard xmlns=\"http://schemas.microsoft.com/2006/09/sip/contactcard\">\r\n" +
                                                                   "                <displayADPhoto>true</displayADPhoto>\r\n" +
                                                                   "                <photo type=\"enterprise\"><uri></uri><hash>{3}</hash></photo>\r\n" +
                                                                   "                <photo type=\"exchange\" updated=\"{2}\"><uri>&lt;ewsUrl&gt;{0}&lt;/ewsUrl&gt;&lt;primarySMTP&gt;{1}&lt;/primarySMTP&gt;</uri><hash>\"{3}\"</hash></photo>\r\n" +
                                                                   "            </contactCard>";
        #endregion

        /// <summary>
        /// Builds the actual category objects; every Create method ends by delegating to it.
        /// </summary>
        private readonly IWrappedPresenceCategoryFactory presenceCategoryFactory;

        public PresenceCategoryFactory(IWrappedPresenceCategoryFactory presenceCategoryFactory)
        {
            // Checked once here so the Create methods can use the field without their own null
            // checks.
            AssertionHelper.NotNull(presenceCategoryFactory, "presenceCategoryFactory");

            this.presenceCategoryFactory = presenceCategoryFactory;
        }

        /// <summary>
        /// Published with the Endpoint expiry policy. For example, if supportedModalities includes
        /// InstantMessaging, HasFlag returns True, which is lowered to true for both text capture
        /// and render.
        /// </summary>
        public IWrappedPresenceCategoryWithMetadata CreateDeviceCategory(long instanceId, int containerId, string localUserId, string endpointId, string gruu, SupportedModalities supportedModalities)
        {
            AssertionHelper.NotNull(localUserId, "localUserId");
            AssertionHelper.NotNull(gruu, "gruu");

            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");
            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            // Arguments follow placeholder order: endpointId {0}, gruu {1}, localUserId {2}, the
            // instant messaging flag {3}.
            string xml = string.Format(DeviceCategoryXmlTemplate, SecurityElement.Escape(endpointId), SecurityElement.Escape(gruu), SecurityElement.Escape(localUserId), supportedModalities.HasFlag(SupportedModalities.InstantMessaging).ToString().ToLower(CultureInfo.InvariantCulture));

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("device", instanceId, containerId, xml, WrappedExpiryPolicy.Endpoint);
        }

        /// <summary>
        /// Takes the same inputs as CreateAggregateStateCategory but publishes with the Endpoint
        /// policy, while the aggregate state uses Persistent.
        /// </summary>
        public IWrappedPresenceCategoryWithMetadata CreateMachineStateCategory(int machineState, long instanceId, int containerId, ClientDeviceType clientDeviceType)
        {
            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");
            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            // The dictionary lookup runs before the wrapped factory is called, so an unmapped
            // device type fails without creating any category.
            string xml = string.Format(MachineStateCategoryXmlTemplate, machineState, ClientDeviceTypeToCategoryXmlString[clientDeviceType]);

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", instanceId, containerId, xml, WrappedExpiryPolicy.Endpoint);
        }

        public IWrappedPresenceCategoryWithMetadata CreateAggregateStateCategory(int machineState, long instanceId, int containerId, ClientDeviceType clientDeviceType)
        {
            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");
            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            string xml = string.Format(AggregateStateCategoryXmlTemplate, machineState, ClientDeviceTypeToCategoryXmlString[clientDeviceType]);

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", instanceId, containerId, xml, WrappedExpiryPolicy.Persistent);
        }

        /// <summary>
        /// The category name contactCard is shared with CreateUserPhotoCategory; the two differ
        /// only in the body and the instance id they are given.
        /// </summary>
        public IWrappedPresenceCategoryWithMetadata CreateContactCardCategory(bool isAutomaton, long instanceId, int containerId)
        {
            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");
            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            string xml = string.Format(ContactCardCategoryXmlTemplate, isAutomaton.ToString().ToLower(CultureInfo.InvariantCulture));

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("contactCard", instanceId, containerId, xml, WrappedExpiryPolicy.Persistent);
        }

        public IWrappedPresenceCategoryWithMetadata CreateUserNoteCategory(string userNote, string localUserId, int containerId)
        {
            AssertionHelper.NotNull(userNote, "userNote");
            AssertionHelper.NotNull(localUserId, "localUserId");

            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            string xml = string.Format(UserNoteCategoryXmlTemplate, SecurityElement.Escape(localUserId), SecurityElement.Escape(userNote));

            // Instance id is fixed at 0 instead of being validated, which is why the note and
            // services methods take no instance id.
            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("note", 0, containerId, xml, WrappedExpiryPolicy.Persistent);
        }

        public IWrappedPresenceCategoryWithMetadata CreateServicesCategory(string localUserId, int containerId)
        {
            AssertionHelper.NotNull(localUserId, "localUserId");

            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            // Only the user id varies; the capability set comes entirely from the template.
            string xml = string.Format(ServicesCategoryXmlTemplate, SecurityElement.Escape(localUserId));

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("services", 0, containerId, xml, WrappedExpiryPolicy.Persistent);
        }

        /// <summary>
        /// The state is formatted as a plain integer, so nothing needs escaping.
        /// </summary>
        public IWrappedPresenceCategoryWithMetadata CreateUserStateCategory(int userState, long instanceId, int containerId)
        {
            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");
            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            string xml = string.Format(UserStateCategoryXmlTemplate, userState);

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", instanceId, containerId, xml, WrappedExpiryPolicy.Persistent);
        }

        /// <summary>
        /// Takes no state argument: the fixed urgent-interruptions-only constant is published as
        /// is, with no formatting step.
        /// </summary>
        public IWrappedPresenceCategoryWithMetadata CreateUrgentInterruptionsOnlyUserStateCategory(long instanceId, int containerId)
        {
            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");
            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", instanceId, containerId, DoNotDisturbUserStateCategoryContainer3Xml, WrappedExpiryPolicy.Persistent);
        }

        /// <summary>
        /// All four strings must be non-empty, unlike the other methods, which accept empty text.
        /// time is inserted as given, so its format is decided by the caller.
        /// </summary>
        public IWrappedPresenceCategoryWithMetadata CreateUserPhotoCategory(string ewsUrl, string userEmail, string time, string hash, long instanceId, int containerId)
        {
            AssertionHelper.NotNullOrEmpty(ewsUrl, "ewsUrl");
            AssertionHelper.NotNullOrEmpty(userEmail, "userEmail");
            AssertionHelper.NotNullOrEmpty(time, "time");
            AssertionHelper.NotNullOrEmpty(hash, "hash");
            UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");
            UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

            // Each value is escaped once. The &lt; and &gt; markers around the first two values
            // are already literal entities in the template and are not passed through Escape.
            string xml = string.Format(ContactCardPhotoCategoryXmlTemplate, SecurityElement.Escape(ewsUrl), SecurityElement.Escape(userEmail), SecurityElement.Escape(time), SecurityElement.Escape(hash));

            return presenceCategoryFactory.CreatePresenceCategoryWithMetadata("contactCard", instanceId, containerId, xml, WrappedExpiryPolicy.Persistent);
        }
    }
}
