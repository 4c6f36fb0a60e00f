/*
 * Supplies the Revit family instances inside a spatial element, restricted to the categories given
 * at construction. Each instance found is wrapped in a new RevitInstance.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class InstancesInRoomProvider : IDependentModelItemsProvider<RevitInstance, RevitSpatialElement>
    {
        private readonly IList<Category> categories;
        private readonly IRevitCommandData data;

        public InstancesInRoomProvider(IRevitCommandData data, IEnumerable<Category> categories)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException("data");
            }
            if (categories == null)
            {
                throw new System.ArgumentNullException("categories");
            }
            this.data = data;
            // The categories are copied only when they are not already a list, so a lazy sequence
            // is enumerated once, here.
            this.categories = categories as IList<Category> ?? categories.ToList();
        }

        public IEnumerable<RevitInstance> GetModelItems(RevitSpatialElement container)
        {
            // Select is deferred, so new RevitInstance wrappers are created each time the result
            // is enumerated.
            return container.RevitElement.FamilyInstances(this.categories).Select(i => new RevitInstance(i));
        }
    }
}
