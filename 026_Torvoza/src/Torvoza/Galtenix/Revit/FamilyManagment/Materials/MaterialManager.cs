/*
 * Imports materials from another document into mainDocument and moves every usage of same-named
 * existing materials onto the imported copies. ImportMaterials renames the clashing existing
 * materials and copies each source material across. ReplaceMaterials then gathers wrappers for
 * painted faces, layered types, material parameters, wall sweeps and railings, asks each wrapper
 * to swap materials, and finally deletes the old ones. Progress text is reported through observer.
 * These calls modify mainDocument, so they need an open transaction on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.FamilyManagment.Materials
{
    class MaterialManager
    {
        internal const string MATERIAL_FILE = "MaterialLibrary.rvt";

        private readonly Document mainDocument;
        private readonly IObserver<string> observer;

        public MaterialManager(Document mainDocument, IObserver<string> observer)
        {
            this.mainDocument = mainDocument;
            // A missing observer is replaced by an ObserverCallback, so the OnNext calls below
            // need no null checks.
            this.observer = observer ?? new ObserverCallback<string>();
        }

        /// <summary>
        /// Returns all materials within the given Revit document
        /// </summary>
        /// <param name="sourceDoc"></param>
        /// <returns></returns>
        public static IEnumerable<Material> GetAllMaterials(Document sourceDoc)
        {
            var filteredElementCollector = new FilteredElementCollector(sourceDoc);

            filteredElementCollector.OfClass(typeof(Material));

            // The sequence is lazy, so each enumeration runs the collector again.
            IEnumerable<Material> allMaterials = filteredElementCollector.Cast<Material>();

            return allMaterials;
        }

        /// <summary>
        /// Returns material IDs based on name
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ICollection<ElementId> GetMaterialIdsByName(Document doc, string name)
        {
            const BuiltInParameter BUILT_IN_PARAMETER = BuiltInParameter.MATERIAL_NAME;

            FilterableValueProvider filterableValueProvider = new ParameterValueProvider(new ElementId(BUILT_IN_PARAMETER));

            // The last argument makes the match case-sensitive. The result holds only materials
            // whose MATERIAL_NAME equals name exactly, and it is empty if there are none.
            FilterRule filterRule = new FilterStringRule(filterableValueProvider, new FilterStringEquals(), name, true);

            var filter = new ElementParameterFilter(filterRule, false);

            var filteredElementCollector = new FilteredElementCollector(doc);

            ICollection<ElementId> collection = filteredElementCollector
                .OfClass(typeof(Material))
                .WherePasses(filter)
                .ToElementIds();

            return collection;
        }


        /// <summary>
        /// Import materials from external document
        /// Existing materials with the same name are replaced by the imported ones
        /// </summary>
        /// <param name="sourceDoc"></param>
        /// <param name="materialsImport"></param>
        /// <returns></returns>
        public IEnumerable<Material> ImportMaterials(Document sourceDoc, IEnumerable<Material> materialsImport)
        {
            // The input is materialized once because it is enumerated again below.
            materialsImport = materialsImport.ToList();

            // name -> all elements with the name
            var tempMaterialList = GetAllMaterials(mainDocument).GroupBy(key => key.Name, value => value).ToDictionary(g => g.Key, g => g.Select(x => x).ToList());

            var materialReplacements = new List<MaterialReplacement>();
            foreach (var materialImport in materialsImport)
            {
                List<Material> existingMaterialsWithTheSameName;

                if (tempMaterialList.TryGetValue(materialImport.Name, out existingMaterialsWithTheSameName) && existingMaterialsWithTheSameName.Any())
                {
                    // This materials exists in the project, it will be replaced -> rename the temp list (old) 
                    var newName = materialImport.Name + "OLD";
                    // Renaming the existing materials, for example "Concrete" to "ConcreteOLD",
                    // happens before any copy is made, which frees the original name for the
                    // imported material.
                    existingMaterialsWithTheSameName.ForEach(m => { m.Name = newName; });

                    materialReplacements.Add(new MaterialReplacement(existingMaterialsWithTheSameName, materialImport));
                }
                else
                {
                    // A material with no same-named match gets an empty ToReplace list. It is
                    // still copied, but nothing is repointed to it.
                    materialReplacements.Add(new MaterialReplacement(materialImport));
                }
            }

            foreach (var materialReplacement in materialReplacements)
            {
                observer.OnNext("Copying material '" + materialReplacement.SourceDocMaterial.Name + "'");
                var newMat = CopyMaterial(sourceDoc, materialReplacement.SourceDocMaterial, mainDocument);
                materialReplacement.TargetDocMaterial = newMat;
            }

            // This runs only after every copy has finished, so every TargetDocMaterial is set by
            // the time the wrappers use it.
            ReplaceMaterials(materialReplacements);

            // return newly created elements from the project
            return materialReplacements.Select(x => x.TargetDocMaterial);
        }

        /// <summary>
        /// Replace all usage of old materials with the new ones
        /// </summary>
        /// <param name="materialReplacements"></param>
        private void ReplaceMaterials(List<MaterialReplacement> materialReplacements)
        {
            // When no existing material needs replacing, the document-wide scans below are skipped
            // entirely.
            if(!materialReplacements.Any() || !materialReplacements.SelectMany(x => x.ToReplace).Any())
            {
                return;
            }

            var paintedElements = PaintedElement.GetAll(mainDocument);

            var layeredElements = LayeredElement.GetAll(mainDocument);

            var generalElements = GeneralElement.GetAll(mainDocument);

            var wallSweeps = WallSweepElement.GetAll(mainDocument);

            var railingElements = RailingElement.GetAll(mainDocument);

            // Wrappers are collected once and reused for every replacement. Each wrapper reacts
            // only to ids in the ToReplace list it is given.
            var allElements = new List<MaterialElementBase>();
            allElements.AddRange(paintedElements);
            allElements.AddRange(layeredElements);
            allElements.AddRange(generalElements);
            allElements.AddRange(wallSweeps);
            allElements.AddRange(railingElements);

            // For each material to be replaced, updates every instance of this material with the passed one.
            foreach (var materialReplacement in materialReplacements)
            {
                // The count is per wrapper, not per edit. A layered type with three changed layers
                // counts once, while each painted face is its own wrapper and counts separately.
                var count = 0;
                foreach (var elementBase in allElements)
                {
                    var replace = elementBase.ReplaceMaterial(materialReplacement.ToReplace, materialReplacement.TargetDocMaterial);
                    if (replace)
                    {
                        count++;
                    }
                }

                observer.OnNext(string.Format("Replaced {0} usage of {1}", count, materialReplacement.TargetDocMaterial.Name));
            }

            // The old materials are deleted only after every usage has been repointed to its
            // replacement.
            mainDocument.Delete(materialReplacements.SelectMany(x => x.ToReplace).Select(y => y.Id).ToList());
        }

        /// <summary>
        /// Copies a Material from one document to another
        /// </summary>
        /// <param name="sourceDoc"></param>
        /// <param name="material"></param>
        /// <param name="targetDoc"></param>
        /// <returns></returns>
        private static Material CopyMaterial(Document sourceDoc, Material material, Document targetDoc)
        {
            var copyPasteOptions = new CopyPasteOptions();

            // The handler answers every duplicate type name prompt with Abort.
            copyPasteOptions.SetDuplicateTypeNamesHandler(new DuplicateTypeNamesHandler());

            // Only one id is copied, with no transform, and the first returned id is taken as the
            // new material. First throws if the copy returns no ids.
            var newMat = ElementTransformUtils.CopyElements(sourceDoc, new[] {material.Id}, targetDoc, null, copyPasteOptions).First();

            var mat = targetDoc.GetElement(newMat) as Material;

            return mat;
        }

        private sealed class DuplicateTypeNamesHandler : IDuplicateTypeNamesHandler
        {
            public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
            {
                // silently stop
                return DuplicateTypeAction.Abort;
            }
        }

        /// <summary>
        /// Pairs one source material with the existing materials it supersedes. TargetDocMaterial
        /// is filled in once the copy has been made.
        /// </summary>
        private sealed class MaterialReplacement
        {
            public MaterialReplacement(List<Material> toReplace, Material sourceDocMaterial)
            {
                ToReplace = toReplace;
                SourceDocMaterial = sourceDocMaterial;
            }

            public MaterialReplacement(Material sourceDocMaterial) : this(new List<Material>(), sourceDocMaterial)
            {
            }

            public List<Material> ToReplace { get; }

            public Material SourceDocMaterial { get; }

            public Material TargetDocMaterial { get; set; }
        }
    }
}
