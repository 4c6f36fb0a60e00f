/*
 * Configuration builder for occurrence imports, adding nothing to the base class.
 */
using Domain;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class OccurrenceConfigurationBuilder : ConfigurationBuilderBase<Occurrence>
    {
        public OccurrenceConfigurationBuilder()
        {
        }
    }
}
