/*
 * Wraps a domain Occurrence as an import component. Its id, number, name, primary system and
 * permission flag are read through to the occurrence on every access. The classification is held
 * separately: the constructor taking a ClassificationEntry wraps it in an
 * ImportComponentClassification, while the other stores the given interface as is, and either may
 * leave it null.
 */
namespace Integration.IFCImport.Systems.Model
{
    using Domain;

    public class ImportComponent : IImportComponent, IExistingComponent
    {
        private readonly Occurrence source;
        private readonly IImportComponentClassification classification;

        public ImportComponent(Occurrence source, ClassificationEntry classification)
        {
            this.source = source;
            // A null entry yields a null classification rather than a wrapper, and
            // ClassificationCode and GetClassification then reflect that.
            this.classification = classification != null ? new ImportComponentClassification(classification) : null;
        }

        public ImportComponent(Occurrence source, IImportComponentClassification classification)
        {
            this.source = source;
            this.classification = classification;
        }

        public IImportComponentClassification GetClassification()
        {
            return this.classification;
        }

        public string ClassificationCode
        {
            get
            {
                // Returns the placeholder "<NA>" when no classification was given, so this
                // property does not return null for a missing classification.
                return this.classification == null ? "<NA>" : this.classification.Classification;
            }
        }

        public int Id
        {
            get
            {
                return this.source.Id;
            }
        }

        public bool Editable
        {
            get
            {
            return this.source.UserPermission.HasLimitedPermission();
            }
        }

        public string Number
        {
            get
            {
                return this.source.ClassificationNumber;
            }
        }

        public string Name
        {
            get
            {
                return this.source.Label;
            }
        }

        public string Label
        {
            get
            {
                // Joins number and name with a spaced dash, e.g. number "12" and name "Pump" give
                // "12 - Pump"; string.Format turns a null part into an empty string.
                return string.Format("{0} - {1}", this.Number, this.Name);
            }
        }

        public int PrimarySystemId
        {
            get
            {
                return this.source.PrimarySystemId;
            }
        }

        public Occurrence Occurrence
        {
            get
            {
                return this.source;
            }
        }
    }
}
