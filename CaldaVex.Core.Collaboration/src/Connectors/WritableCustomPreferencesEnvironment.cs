using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// Represents an environment for saving or removing user preferences.
   /// </summary>
   public sealed class WritableCustomPreferencesEnvironment : IWritableCustomPreferencesEnvironment
   {
      /// <summary>
      /// Instantiates an environment for setting and removing custom preferences.
      /// </summary>
      /// <param name="connector">
      /// The connector through which all changes to custom preferences will be passed.
      /// </param>
      public WritableCustomPreferencesEnvironment([NotNull] IConnector connector)
      {
         AssertionHelper.NotNull(connector, nameof(connector));

         this.connector = connector;
      }

      /// <summary>
      /// Saves one preference by wrapping it in a single-entry dictionary and using the connector's
      /// batch save.
      /// </summary>
      public Task SaveCustomPreferenceAsync(string preferenceKey, string preferenceValue)
      {
         // The key must be non-null because it is a dictionary key. The value is not checked, so
         // null is passed on as is.
         AssertionHelper.NotNull(preferenceKey, nameof(preferenceKey));
         var customPreferences = new Dictionary<string, string>
         {
            [preferenceKey] = preferenceValue
         };
         return connector.SaveCustomPreferencesAsync(customPreferences);
      }

      #region fields

      private readonly IConnector connector;

      #endregion
   }
}
