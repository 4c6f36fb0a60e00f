/*
 * Filled by ClassificationParser.Parse; for a System result the component fields stay null and
 * HasComponent false, and for Unknown only Type is set.
 */
namespace Integration.Concepts.Import.Classification
{
    public class ClassificationParserResult
    {
        public ClassificationType Type { get; set; }
        public string Location { get; set; }
        public string SystemClassificationCode { get; set; }
        public string SystemRunNumber { get; set; }
        public string ComponentClassificationCode { get; set; }
        public string ComponentRunNumber { get; set; }
        public bool HasComponent { get; set; }
        public string SystemPart { get; set; }

        public bool NoLocation { get; set; }
    }
}
