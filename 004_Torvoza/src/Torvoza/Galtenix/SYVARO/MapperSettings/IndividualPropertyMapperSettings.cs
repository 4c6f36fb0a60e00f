/*
 * Hands the individual property mapper a user preference service, calling the injected factory
 * anew on every read instead of keeping its result.
 */
using System;
using Domain;
using Infrastructure.Preferences;

namespace Torvoza.Galtenix.SYVARO.MapperSettings
{
    public class IndividualPropertyMapperSettings : IIndividualPropertyMapperSettings {
        private readonly Func<IUserPreferenceService> getPreferenceService;
        public IndividualPropertyMapperSettings(Func<IUserPreferenceService> getPreferenceService)
        {
            this.getPreferenceService = getPreferenceService;
        }

        public IUserPreferenceService PreferenceService => getPreferenceService();
    }
}
