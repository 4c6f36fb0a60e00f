/*
 * Plain carrier for a parsed classification number. When Type is Unknown the parsers set nothing
 * else, and HasComponent and the component fields are filled only for components.
 */
using System;

namespace Integration.Concepts.Import.Classifications
{
    public class ClassificationNumberParserResult
    {
        public ObjectType Type { get; set; }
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
