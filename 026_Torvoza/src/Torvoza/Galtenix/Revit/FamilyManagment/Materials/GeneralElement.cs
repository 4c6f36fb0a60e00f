/*
 * Wraps elements that store a material in at least one material-typed parameter, so those
 * references can be repointed to another material. GetAll scans the document once per listed class
 * and keeps each element that has such a parameter. ReplaceMaterial later rewrites every material
 * parameter of the wrapped element whose value is one of the replaced materials.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Torvoza.Galtenix.Revit.FamilyManagment.Materials
{
    internal class GeneralElement : MaterialElementBase
    {
        private readonly Element element;

        /// <summary>
        /// Private, so instances come only from GetAll, which has already confirmed the element has
        /// a material parameter.
        /// </summary>
        private GeneralElement(Element element)
        {
            this.element = element;
        }

        public static IEnumerable<GeneralElement> GetAll(Document doc)
        {
            var classes = new[]
            {
                typeof (FamilySymbol),
                typeof (FamilyInstance),
                typeof (Part),
                typeof (TopographySurface),
                typeof (ElementType),
                typeof (ModelText),
            };

            var list = new List<GeneralElement>();

            // Each class gets its own collector, and the results from all of them are appended to
            // one list.
            foreach (var clazz in classes)
            {
                var elements = new FilteredElementCollector(doc)
                    .OfClass(clazz)
                    .ToElements();

                foreach (var el in elements)
                {
                    // The break after the first material parameter adds each element once; an
                    // element with three material parameters still yields a single wrapper.
                    foreach (Parameter parameter in el.Parameters)
                    {
                        if (parameter.Definition.ParameterType == ParameterType.Material)
                        {
                            list.Add(new GeneralElement(el));
                            break;
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Checks every material parameter, not just the first. If two parameters both point to
        /// replaced materials, both are set to the new id and the call returns true once.
        /// </summary>
        public override bool ReplaceMaterial(IEnumerable<Material> toReplace, Material newMaterial)
        {
            // The ids are materialized once so the caller's sequence is not re-enumerated for
            // every parameter.
            var ids = toReplace.Select(x => x.Id).ToList();

            var changedAnything = false;
            foreach (Parameter parameter in element.Parameters)
            {
                if (parameter.Definition.ParameterType == ParameterType.Material)
                {
                    if (ids.Contains(parameter.AsElementId()))
                    {
                        parameter.Set(newMaterial.Id);
                        changedAnything = true;
                    }
                }
            }

            return changedAnything;
        }
    }
}
