/*
 * Handles host types whose compound structure assigns materials per layer: walls, floors, roofs,
 * ceilings and building pads. GetAll records each type's non-empty layer material ids at
 * collection time. ReplaceMaterial uses that record as a quick relevance check, then edits a fresh
 * compound structure and writes it back only when some layer changed.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Torvoza.Galtenix.Revit.FamilyManagment.Materials
{
    internal class LayeredElement : MaterialElementBase
    {
        private readonly HostObjAttributes element;
        /// <summary>
        /// Snapshot of the layer material ids taken in GetAll. It may repeat an id when layers
        /// share a material, and it serves only as the pre-check in ReplaceMaterial.
        /// </summary>
        private readonly IEnumerable<ElementId> materialIds;

        public LayeredElement(HostObjAttributes element, IEnumerable<ElementId> materialIds)
        {
            this.element = element;
            this.materialIds = materialIds;
        }

        public static IEnumerable<LayeredElement> GetAll(Document doc)
        {
            var classes = new[]
            {
                typeof (WallType),
                typeof (FloorType),
                typeof (RoofType),
                typeof (CeilingType),
                typeof (BuildingPadType),
            };

            var list = new List<LayeredElement>();

            foreach (var clazz in classes)
            {
                var elements = new FilteredElementCollector(doc)
                    .OfClass(clazz)
                    .ToElements();

                foreach (var el in elements)
                {
                    // The cast holds because each listed class derives from HostObjAttributes.
                    var hostObj = (HostObjAttributes)el;
                    var compound = hostObj.GetCompoundStructure();

                    // A type with no compound structure has no layers to inspect, so it is
                    // skipped.
                    if (compound == null)
                        continue;

                    // Layers without a material carry InvalidElementId and are dropped. A type
                    // whose layers all lack materials therefore produces no wrapper.
                    var ids = compound.GetLayers().Select(layer => layer.MaterialId).Where(id => id != ElementId.InvalidElementId).ToList();

                    if (ids.Any())
                    {
                        list.Add(new LayeredElement(hostObj, ids));
                    }
                }
            }

            return list;
        }


        public override bool ReplaceMaterial(IEnumerable<Material> toReplace, Material newMaterial)
        {
            var toReplaceIds = toReplace.Select(x => x.Id).ToList();

            // Exit early when none of the recorded layer materials is being replaced, which avoids
            // fetching and scanning the structure.
            var relevant = materialIds.Any(id => toReplaceIds.Contains(id));

            if (!relevant)
            {
                return false;
            }

            var changedAnything = false;

            // The Revit API returns a copy here, so the layer edits below take effect only after
            // SetCompoundStructure.
            var compound = element.GetCompoundStructure();

            // For example, with layers [A, B, A] and A being replaced by N, layers 0 and 2 become
            // N, and the structure is written back once.
            for (var i = 0; i < compound.LayerCount; i++)
            {
                var id = compound.GetMaterialId(i);
                if (toReplaceIds.Contains(id))
                {
                    compound.SetMaterialId(i, newMaterial.Id);
                    changedAnything = true;
                }
            }

            // The structure is written back only if a layer actually changed, so a stale snapshot
            // match leaves the type untouched.
            if (!changedAnything)
                return false;

            element.SetCompoundStructure(compound);

            return true;
        }
    }
}
