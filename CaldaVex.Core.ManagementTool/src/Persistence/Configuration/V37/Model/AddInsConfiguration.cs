using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Represents the pure add in configuration settings, of which there are very few.
	/// </summary>
	internal sealed class AddInsConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="AddInsConfiguration"/> class.
		/// </summary>
		/// <param name="areAddinsEnabled">
		/// Determines whether or not add in importing should be enabled.
		/// </param>
		/// <param name="addinRewriteRules">
		/// The rewrite rules that determine which add ins should be imported.
		/// </param>
		public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
		{
			// Both values are stored as given. A null flag means no value, and the dictionary is
			// held by reference, so later changes to it by the caller show through here.
			this.AreAddinsEnabled = areAddinsEnabled;
			this.AddinRewriteRules = addinRewriteRules;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Determines whether or not addins are enabled.
		/// </summary>
		public bool? AreAddinsEnabled { get; private set; }

		/// <summary>
		/// The rules that describe which add in to use for each subjective role in the system.
		/// </summary>
		public IDictionary<string, string> AddinRewriteRules { get; private set; }
		#endregion
		#endregion
	}
}
