/*
 * Creates new items of type T; because T is covariant, a factory of a derived type can be used as
 * a factory of its base type.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal interface IPreferenceItemFactory<out T>
    {
        T CreateInstance();
    }
}
