/*
 * Supplies, for a Revit spatial element, the family instances it contains in the configured
 * categories, each wrapped as a RevitInstance; both constructor arguments are required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class InstancesInRoomProvider : IDependentModelItemsProvider<RevitInstance, RevitSpatialElement>
    {
        private readonly IList<Category> categories;
        private readonly IRevitCommandData data;

        public InstancesInRoomProvider(IRevitCommandData data, IEnumerable<Category> categories) 
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (categories == null)
                throw new ArgumentNullException("categories");
            this.data = data;
            // A list passed in is kept by reference without copying, so later changes the caller
            // makes to it affect what GetModelItems returns.
            this.categories = categories as IList<Category> ?? categories.ToList();
        }

        public IEnumerable<RevitInstance> GetModelItems(RevitSpatialElement container)
        {
            // Queries the spatial element again on every call, and because Select is lazy,
            // instances are only wrapped when the result is enumerated.
            return
                container.RevitElement.FamilyInstances(categories)
                    .Select(i => new RevitInstance(i));
        }
    }
}
