/*
 * Holds one or more import attributes shown together, plus a mandatory flag. The single-attribute
 * constructors wrap the attribute in a one-element list, and the flag defaults to false.
 */
namespace Integration.Concepts.Import
{
    using System.Collections.Generic;
    using System.Linq;

    public class ImportAttributesRow
    {
        public ImportAttributesRow(IImportAttribute attribute)
            : this(new List<IImportAttribute> { attribute }, false)
        {
        }

        public ImportAttributesRow(IImportAttribute attribute, bool isMandatoryOnImport)
            : this(new List<IImportAttribute> { attribute }, isMandatoryOnImport)
        {
        }

        public ImportAttributesRow(IEnumerable<IImportAttribute> attributes)
            : this(attributes, false)
        {
        }

        public ImportAttributesRow(IEnumerable<IImportAttribute> attributes, bool isMandatoryOnImport)
        {
            // The sequence is stored as given, not copied, so later changes to a caller's list
            // show through.
            this.Attributes = attributes;
            this.IsMandatoryOnImport = isMandatoryOnImport;
        }

        public bool IsExtended
        {
            // Recounted on every read. Two attributes give true; one gives false.
            get { return this.Attributes.Count() > 1; }
        }

        public IEnumerable<IImportAttribute> Attributes { get; }

        public bool IsMandatoryOnImport { get; }
    }
}
