/*
 * Adapts a domain ClassificationEntry to IImportComponentClassification, mapping its Code to
 * Classification and passing Name and Id through; each property reads the stored entry on access,
 * so a null entry makes every getter throw.
 */
namespace Integration.IFCImport.Systems.Model
{
    using Domain;

    public class ImportComponentClassification : IImportComponentClassification
    {
        private readonly ClassificationEntry source;

        public ImportComponentClassification(ClassificationEntry source)
        {
            this.source = source;
        }

        public string Classification
        {
            get
            {
                return this.source.Code;
            }
        }

        public string ClassificationName
        {
            get
            {
                return this.source.Name;
            }
        }

        public int Id
        {
            get
            {
                return this.source.Id;
            }
        }
    }
}
