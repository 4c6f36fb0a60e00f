/*
 * Wraps the rail structure parameter of railing types so that a material stored in it can be
 * repointed. GetAll finds that parameter on each railing type through a chain of lookups and keeps
 * only those that hold a value. ReplaceMaterial sets the parameter to the new material when its
 * current id is one being replaced.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Torvoza.Galtenix.Revit.FamilyManagment.Materials
{
    class RailingElement : MaterialElementBase
    {
        /// <summary>
        /// This is the parameter found on the railing type, not the type itself, and every edit
        /// goes through it.
        /// </summary>
        private readonly Parameter railStructure;

        private RailingElement(Parameter railStructure)
        {
            this.railStructure = railStructure;
        }

        public static IEnumerable<RailingElement> GetAll(Document doc)
        {
            var list = new List<RailingElement>();

            var railings = new FilteredElementCollector(doc).OfClass(typeof(RailingType)).ToElements().Cast<RailingType>().ToList();

            foreach (var railing in railings)
            {
                var railStructure = GetRailingStructure(railing);
                // Types where the parameter is missing or unset are left out, so ReplaceMaterial
                // never sees a null parameter.
                if (railStructure != null && railStructure.HasValue)
                {
                    list.Add(new RailingElement(railStructure));
                }
            }

            return list;
        }

        private static Parameter GetRailingStructure(RailingType railing)
        {
            // The lookup tries the built-in parameter first, then the parameter's label text, then
            // a fixed name. Each fallback runs only when the previous step returned null.
            var parameter = railing.get_Parameter(BuiltInParameter.RAILING_SYSTEM_RAIL_STRUCTURE);

            if (parameter == null)
            {
                parameter = RevitCompatUtils.CompatLookupParameter(railing, LabelUtils.GetLabelFor(BuiltInParameter.RAILING_SYSTEM_RAIL_STRUCTURE));  
            }
            
            if (parameter == null)
            {
                parameter = RevitCompatUtils.CompatLookupParameter(railing, "Rail Structure (Non-Continuous)");
            }

            return parameter;
        }

        public override bool ReplaceMaterial(IEnumerable<Material> toReplace, Material newMaterial)
        {
            var ids = toReplace.Select(x => x.Id).ToList();

            var changedAnything = false;

            // A parameter that is not material-typed is never compared, and the method returns
            // false for it.
            if (railStructure.Definition.ParameterType == ParameterType.Material)
            {
                if (ids.Contains(railStructure.AsElementId()))
                {
                    // The result comes from Set's own return value, so a rejected write reports
                    // false.
                    changedAnything = railStructure.Set(newMaterial.Id);
                }
            }

            return changedAnything;
        }
    }
}
