using Domain;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import;
using Integration.Concepts.Import.OccurrenceImporter;

namespace Integration.Office.Import {
    /// <summary>
    /// Holds the project used when new items are created during import.
    /// </summary>
    public class CreateNewItemFactory : ICreateNewItemFactory {

        private readonly IProject project;

        public CreateNewItemFactory (IProject project) {
            this.project = project;
        }
    }
}
