/*
 * Answers the current length, volume and area unit types by passing each request straight to the
 * database preference service, with no caching, so every call asks the service again.
 */
using Infrastructure.Preferences;
using Infrastructure.Units;

namespace Domain
{
	public class UnitPreferences : IUnitPreferences
	{
		private readonly IDbPreferenceService dbPreferenceService;

		public UnitPreferences( IDbPreferenceService dbPreferenceService )
		{
			this.dbPreferenceService = dbPreferenceService;
		}

		public UnitTypes GetCurrentLengthUnitType()
		{
			return dbPreferenceService.GetCurrentLengthUnitType();
		}

		public UnitTypes GetCurrentVolumeUnitType()
		{
			return dbPreferenceService.GetCurrentVolumeUnitType();
		}

		public UnitTypes GetCurrentAreaUnitType()
		{
			return dbPreferenceService.GetCurrentAreaUnitType();
		}
	}
}
