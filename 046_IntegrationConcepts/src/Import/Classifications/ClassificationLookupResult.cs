/*
 * Plain mutable holder for the outcome of a classification lookup, carrying existence and validity
 * flags, ids, run numbers and codes. Nothing in the class sets defaults beyond the language ones
 * or checks that the flags agree with each other, so callers own that consistency.
 */
namespace Integration.Concepts.Import.Classifications
{
    public class ClassificationLookupResult
    {
        public bool SystemExists { get; set; }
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
        /// Kept next to the flags; nothing here ties it to ValidClassification being false.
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
