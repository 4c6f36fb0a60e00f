using Domain;
using Infrastructure.ORM;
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

        /// <summary>
        /// A new item of the imported kind; items that belong to a project (occurrences, room levels) get the current one.
        /// </summary>
        public TEntity CreateNewItem<TEntity>() where TEntity : DbParametricItem, new() {
            var item = new TEntity();
            switch (item) {
                case Occurrence occurrence:
                    occurrence.ProjectId = project.Id;
                    break;
                case RoomLevel roomLevel:
                    roomLevel.ProjectId = project.Id;
                    break;
            }
            return item;
        }
    }
}
