/*
 * Outcome of a classification lookup: validity, whether the input names a system or a component
 * and whether those exist, the entry and type ids of the location, system and component
 * classifications, the parsed codes and run numbers, and a reason when invalid.
 */
namespace Integration.Concepts.Import.Classification
{
    public class ClassificationLookupResult
    {
        public bool SystemExists { get; set; }
        /// <summary>
        /// Set only once the system is found to exist; zero otherwise.
        /// </summary>
        public int SystemComponentId { get; set; }

        public bool ValidClassification { get; set; }

        public int ComponentId { get; set; }
        public bool ComponentExists { get; set; }

        public bool IsSystem { get; set; }

        public bool IsComponent { get; set; }

        public string SystemRunNumber { get; set; }

        public int SystemClassificationEntryId { get; set; }

        public int SystemClassificationTypeId { get; set; }

        public int LocationClassificationEntryId { get; set; }

        public int LocationClassificationTypeId { get; set; }

        public string ComponentRunNumber { get; set; }

        /// <summary>
        /// Read only when ValidClassification is false; a result returned without an explicit
        /// reason keeps the default, the enum's first member.
        /// </summary>
        public InvalidReason InvalidReason { get; set; }

        public string SystemClassificationName { get; set; }

        public string SystemClassificationCode { get; set; }

        public string ComponentClassificationCode { get; set; }

        public int ComponentClassificationId { get; set; }

        public int ComponentClassificationTypeId { get; set; }

        public bool NoLocation { get; set; }
    }
}
