/*
 * Reads the custom label for the alternative id from the database preference alt-id-custom.
 */
using System;
using Infrastructure.Preferences;
using static Infrastructure.Preferences.DbPreferenceServiceExtensions;

namespace Domain
{
	public class IndividualPropertyMapperSettings : IIndividualPropertyMapperSettings
	{
		readonly Func<IDbPreferenceService> getPreferenceService;

		public IndividualPropertyMapperSettings(Func<IDbPreferenceService> getPreferenceService)
		{
			this.getPreferenceService = getPreferenceService;
		}

		/// <summary>
		/// The preference service is fetched on each read, so the label reflects the stored value
		/// at that moment, not at construction.
		/// </summary>
		public string CustomLabel => getPreferenceService().GetPreference<string>("alt-id-custom");
	}
}
