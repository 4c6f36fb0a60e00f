/*
 * Lists the family instances of the given categories that belong to a room or other spatial
 * element. Each one is wrapped as a RevitInstance tied to the command data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class InstancesInRoomProvider : IDependentModelItemsProvider<RevitInstance, RevitSpatialElement>
    {
        private readonly IList<Category> categories;
        private readonly IRevitCommandData data;

        public InstancesInRoomProvider(IRevitCommandData data, IEnumerable<Category> categories)
        {
            // Both arguments are required, so a null fails at construction rather than on the
            // first query.
            if (data == null) throw new ArgumentNullException("data");
            if (categories == null) throw new ArgumentNullException("categories");

            this.data = data;
            // Reuses the sequence if it is already a list; otherwise it copies it once, so later
            // queries don't re-enumerate the caller's sequence.
            this.categories = categories as IList<Category> ?? categories.ToList();
        }

        public IEnumerable<RevitInstance> GetModelItems(RevitSpatialElement container)
        {
            // This is deferred: each enumeration calls RevitUtils again and creates new
            // RevitInstance wrappers for the container's element.
            return RevitUtils.FamilyInstances(container.RevitElement, categories).Select(i => new RevitInstance(i, data));
        }
    }
}
