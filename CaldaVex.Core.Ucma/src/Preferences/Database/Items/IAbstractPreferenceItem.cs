/*
 * Base contract for preference items read from an XML element and written back to one, with a
 * validity check.
 */
using System.Xml.Linq;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal interface IAbstractPreferenceItem
    {
        XElement GetXml(int index, IPreferencesLabel parentLabel);
        AbstractPreferenceItem Init(XElement root);
        bool IsValid();
    }
}
