/*
 * Finds every wall sweep type in a document whose material parameter holds a value, and applies a
 * material swap to it. GetAll walks the element types of the cornice category and wraps each
 * usable parameter. ReplaceMaterial later sets that parameter to the new material when its current
 * material is among those being replaced, and returns whether Set succeeded.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.FamilyManagment.Materials
{
    /// <summary>
    /// Material parameter of a wall sweep type (category OST_Cornices), collected only when it
    /// exists and holds a value.
    /// </summary>
    class WallSweepElement : MaterialElementBase
    {
        private readonly Parameter material;

        private WallSweepElement(Parameter material)
        {
            this.material = material;
        }

        public static IEnumerable<WallSweepElement> GetAll(Document doc)
        {
            var list = new List<WallSweepElement>();

            // Only element types are collected, not placed sweeps, so a change applies to every
            // sweep of that type.
            var sweepTypes = new FilteredElementCollector(doc)
                .OfCategoryId(new ElementId(BuiltInCategory.OST_Cornices))
                .WhereElementIsElementType()
                .ToElements();

            foreach (var sweepType in sweepTypes)
            {
                var material = BruteGetParameter(sweepType, BuiltInParameter.MATERIAL_ID_PARAM);
                // Types without the parameter, or whose parameter holds no value, are skipped, so
                // each instance holds a non-null parameter.
                if (material != null && material.HasValue)
                {
                    list.Add(new WallSweepElement(material));
                }
            }

            return list;
        }

        public override bool ReplaceMaterial(IEnumerable<Material> toReplace, Material newMaterial)
        {
            // Only the ids are compared, so the materials are matched by element id.
            var ids = toReplace.Select(x => x.Id).ToList();

            // A change is made only when the parameter is of material type and its current element
            // id is among the ids being replaced; in any other case nothing is set and the result
            // is false.
            if (material.Definition.ParameterType == ParameterType.Material && ids.Contains(material.AsElementId()))
            {
                return material.Set(newMaterial.Id);
            }

            return false;
        }
    }
}
