/*
 * Defines the contract shared by every material-usage wrapper: ReplaceMaterial repoints whatever
 * the wrapper holds and returns true only if it changed something, and MaterialManager counts
 * those results. It also provides a helper that finds a built-in parameter by scanning an
 * element's parameters.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.FamilyManagment.Materials
{
    abstract class MaterialElementBase
    {
        public abstract bool ReplaceMaterial(IEnumerable<Material> toReplace, Material newMaterial);

        /// <summary>
        /// Walks the ordered parameter list and returns the first parameter whose
        /// InternalDefinition has the requested BuiltInParameter. Parameters with other definition
        /// kinds are skipped, and the method returns null when nothing matches.
        /// </summary>
        protected static Parameter BruteGetParameter(Element element, BuiltInParameter builtInParameter)
        {
            var parameters = RevitCompatUtils.CompatGetOrderedParameters(element);

            foreach (Parameter parameter in parameters)
            {
                if (parameter.Definition is InternalDefinition && ((InternalDefinition) parameter.Definition).BuiltInParameter == builtInParameter)
                {
                    return parameter;
                }
            }

            return null;
        }
    }
}
