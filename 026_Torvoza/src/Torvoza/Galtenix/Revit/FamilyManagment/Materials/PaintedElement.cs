/*
 * Finds faces that have been painted with a material and repaints them. GetAll scans every
 * non-type element whose category reports material quantities or is named "Wall Sweeps". It walks
 * each element's geometry through nested instances, solids, faces and face regions, creating one
 * wrapper per painted face with a valid material. ReplaceMaterial repaints the stored face when
 * the material recorded at collection time is being replaced.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.FamilyManagment.Materials
{
    internal class PaintedElement : MaterialElementBase
    {
        private readonly Document doc;
        private readonly Element element;
        /// <summary>
        /// This is the face's material as read during GetAll. It is not re-read when
        /// ReplaceMaterial runs.
        /// </summary>
        private readonly Material assignedMaterial;
        private readonly Face face;

        public PaintedElement(Document doc, Element element, Material assignedMaterial, Face face)
        {
            this.doc = doc;
            this.element = element;
            this.assignedMaterial = assignedMaterial;
            this.face = face;
        }

        /// <summary>
        /// Returns all painted objects
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static IEnumerable<PaintedElement> GetAll(Document doc)
        {
            var elementsUsingMaterials = new List<Element>();

            // This collects every non-type element in the document, so the cost grows with model
            // size.
            var threeD = new FilteredElementCollector(doc).WhereElementIsNotElementType().ToList();

            foreach (var threeDele in threeD)
            {
                if (threeDele.Category != null && threeDele.Category.HasMaterialQuantities)
                {
                    elementsUsingMaterials.Add(threeDele);
                }
                else if (threeDele.Category != null && threeDele.Category.Name == "Wall Sweeps")
                {
                    elementsUsingMaterials.Add(threeDele);
                }
            }

            var returnlist = new List<PaintedElement>();

            foreach (var threeDele in elementsUsingMaterials)
            {
                // Elements with no geometry under default options return null and are skipped.
                var geometryElement = threeDele.get_Geometry(new Options());

                if (geometryElement == null)
                {
                    continue;
                }

                var resolveGeometryElement = ResolveGeometryElement(geometryElement, threeDele, doc);

                returnlist.AddRange(resolveGeometryElement);
            }

            return returnlist;
        }

        /// <summary>
        /// A face has a single material, so the method stops at the first match and repaints that
        /// face only.
        /// </summary>
        public override bool ReplaceMaterial(IEnumerable<Material> toReplace, Material newMaterial)
        {
            foreach (var material in toReplace)
            {
                if (assignedMaterial.Id == material.Id)
                {
                    doc.Paint(element.Id, face, newMaterial.Id);
                    return true;
                }
            }

            return false;
        }


        private static List<PaintedElement> ResolveGeometryElement(GeometryElement geometryElement, Element element3D, Document doc)
        {
            var list = new List<PaintedElement>();

            foreach (var geomObj in geometryElement)
            {
                list.AddRange(ResolveGeometryObject(geomObj, element3D, doc));
            }

            return list;
        }

        private static IEnumerable<PaintedElement> ResolveGeometryObject(GeometryObject geomObj, Element element3D, Document doc)
        {
            var list = new List<PaintedElement>();

            // Only solids and geometry instances are explored; other geometry objects contribute
            // nothing.
            if (geomObj is Solid)
            {
                var solidele = geomObj as Solid;
                list.AddRange(ResolveSolids(solidele, element3D, doc));
            }
            else if (geomObj is GeometryInstance)
            {
                var geoInst = geomObj as GeometryInstance;
                var instGeomEle = geoInst.GetSymbolGeometry();
                var symbol = geoInst.Symbol;
                // Nested geometry is resolved against the instance's symbol, so the wrappers it
                // produces store the symbol as the painted element.
                list.AddRange(ResolveGeometryElement(instGeomEle, symbol, doc));
            }

            return list;
        }

        private static IEnumerable<PaintedElement> ResolveSolids(Solid solidElement, Element threeDele, Document doc)
        {
            var list = new List<PaintedElement>();

            // Both the face and each of its regions are checked. A face with two painted regions
            // can yield up to three wrappers.
            foreach (Face geomFace in solidElement.Faces)
            {
                list.AddRange(ResolveFace(geomFace, threeDele, doc));

                if (geomFace.HasRegions)
                {
                    foreach (var reg in geomFace.GetRegions())
                    {
                        list.AddRange(ResolveFace(reg, threeDele, doc));
                    }
                }
            }

            return list;
        }

        private static IEnumerable<PaintedElement> ResolveFace(Face geomFace, Element threeDeleParent, Document doc)
        {
            var list = new List<PaintedElement>();

            // IsPainted is asked of the element's own document, while the material lookup below
            // uses the doc passed in.
            if (threeDeleParent.Document.IsPainted(threeDeleParent.Id, geomFace))
            {
                var matElementId = geomFace.MaterialElementId;

                // A painted face reporting InvalidElementId has no material to replace, so no
                // wrapper is created for it.
                if (matElementId != ElementId.InvalidElementId)
                {
                    var mate = (Material)doc.GetElement(matElementId);

                    list.Add(new PaintedElement(doc, threeDeleParent, mate, geomFace));
                }
            }

            return list;
        }
    }
}
