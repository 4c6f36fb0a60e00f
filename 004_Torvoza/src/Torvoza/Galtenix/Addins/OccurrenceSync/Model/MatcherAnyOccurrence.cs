/*
 * Matches planned occurrences against external model instances, choosing the attribute
 * configuration from the occurrences' Host values. A batch containing template occurrences is
 * matched using the configuration as translated by the template translator. A batch made only of
 * Host NONE uses the configuration unchanged. A batch mixing kinds throws ArgumentException. Each
 * call builds a new Matcher and passes oneToMany through to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// A matcher that returns a Matcher for Occurrences or Template Occurrences,
    /// depending on which db objects we are dealing with.
    /// </summary>
    public class MatcherAnyOccurrence<TModelInstance> : IMatcher<TModelInstance, IAmPlannedOccurrence>
        where TModelInstance : IExternalItem
    {
        private readonly IAttributeConfiguration configOccurrence;
        private readonly TemplateOccurrenceConfigurationTranslator translatorTemplateConfig;

        public MatcherAnyOccurrence(
            IAttributeConfiguration configOccurrence,
            TemplateOccurrenceConfigurationTranslator translatorTemplateConfig)
        {
            this.configOccurrence = configOccurrence;
            this.translatorTemplateConfig = translatorTemplateConfig;
        }

        /// <summary>
        /// Returns a matcher.
        /// Occurrence Matcher matches all, that meet the config criteria and 
        /// all Template Occurrence Matchers matches all for WITHOUT PlannedOccurrenceRef and FilterCategory.
        /// </summary>
        public SyncMatchResult<TModelInstance, IAmPlannedOccurrence> Match(IEnumerable<IAmPlannedOccurrence> galtenixItems, IEnumerable<TModelInstance> externalElements,
            bool oneToMany = false)
        {
            // Reassigned before the checks because galtenixItems is scanned by up to three Any
            // calls below and then handed on to the matcher. The string is the parameter name used
            // when verifying.
            galtenixItems = galtenixItems.EnumeratedAndVerified("galtenixItems");

            if (galtenixItems.Any(x => x.Host == OccurrenceHost.TEMPLATE_OCCURRENCE))
            {
                // In the template branch every item must be TEMPLATE_OCCURRENCE. For example, a
                // batch of one template occurrence and one NONE occurrence throws here.
                if (galtenixItems.Any(x => x.Host != OccurrenceHost.TEMPLATE_OCCURRENCE))
                {
                    throw new ArgumentException(
                        "All db objects should be either Occurrences or Template Occurrences, not a mixture of both.",
                        "galtenixItems");
                }

                // The translation runs on every call and is not cached between calls.
                return new Matcher<TModelInstance, IAmPlannedOccurrence>(
                    translatorTemplateConfig.Translate(configOccurrence))
                    .Match(galtenixItems, externalElements, oneToMany);
            }
            // This check is reached only when no item is a template occurrence. Any Host other
            // than NONE is rejected, so only all-NONE batches reach the plain matcher. An empty
            // batch fails both Any checks and falls through to the untranslated configuration.
            if (galtenixItems.Any(x => x.Host != OccurrenceHost.NONE))
            {
                throw new ArgumentException(
                        "All db objects should be either Occurrences or Template Occurrences, not a mixture of both.",
                        "galtenixItems");
            }
            
            return new Matcher<TModelInstance, IAmPlannedOccurrence>(configOccurrence)
                .Match(galtenixItems, externalElements, oneToMany);
        }
    }
}
