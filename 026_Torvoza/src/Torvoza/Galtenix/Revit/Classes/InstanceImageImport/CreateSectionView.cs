/*
 * Creates a section view looking at a family instance from one of four sides chosen at
 * construction. The section frame sits at the instance origin, with X along the instance's facing
 * orientation and Y pointing up. That frame is turned about its local Y axis by the angle mapped
 * to the viewer position. The box spans the instance's world-Y extent plus Offset on each side,
 * and vertically from the instance bottom to its top plus Offset, both measured from the origin.
 * Its depth runs from 0 back to the view-point distance, and the view takes the first Section
 * type, the given name and the fixed-name template when present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public class CreateSectionView : CreateViewBase, ICreateView
    {
        private const string CUSTOM_VIEW_TEMPLATE_NAME = "galtenix-instance-section-view-template";

        private readonly Document doc;
        private readonly ViewerPosition viewerPosition;

        /// <summary>
        /// Angles in radians about the section's local vertical axis, turning the view in quarter
        /// steps: Right is pi/2 (90 degrees), Back pi (180), Left 1.5 pi (270).
        /// </summary>
        private readonly Dictionary<ViewerPosition, double> angles = new Dictionary<ViewerPosition, double>()
        {
            { ViewerPosition.Front, 0 },
            { ViewerPosition.Right, Math.PI / 2 }, // rotate pi/2 around y axis (angles in rad)
            { ViewerPosition.Back, Math.PI },
            { ViewerPosition.Left, 1.5 * Math.PI }
        };

        public CreateSectionView(Document doc, ViewerPosition viewerPosition)
        {
            this.doc = doc;
            this.viewerPosition = viewerPosition;
        }

        public View CreateView(Transaction tx, FamilyInstance instance, string viewName)
        {
            if (tx.GetStatus() != TransactionStatus.Started)
                throw new ArgumentException("This operation can only be performed within an open transaction.", nameof(tx));

            // First throws InvalidOperationException when the document has no Section view family
            // type.
            var viewFamilyType = new FilteredElementCollector(this.doc)
                .OfClass(typeof(ViewFamilyType))
                .Cast<ViewFamilyType>()
                .First(x => x.ViewFamily == ViewFamily.Section);

            var instanceBox = instance.get_BoundingBox(null);

            // Depth is read along world Y of the axis-aligned bounding box, not along the
            // instance's own facing, so it is also used as the box width for every viewer
            // position.
            var depthOfInstanceBox = (instanceBox.Max - instanceBox.Min).Y;

            var transform = instance.GetTransform();
            var xVec = instance.FacingOrientation;
            var yVec = XYZ.BasisZ;

            var sectionTransform = Transform.Identity;
            sectionTransform.Origin = transform.Origin;
            sectionTransform.BasisX = xVec;
            sectionTransform.BasisY = yVec;
            // X cross Z completes a right-handed frame; for facing (0,1,0) this gives BasisZ
            // (1,0,0).
            sectionTransform.BasisZ = xVec.CrossProduct(yVec);

            double viewPointDistance;
            // Back and Left add half the instance depth to the far clip; with 200 mm, about 0.656
            // ft, and a 2 ft deep instance, depth becomes 1.656 ft.
            switch (this.viewerPosition)
            {
                case ViewerPosition.Front:
                case ViewerPosition.Right:
                    viewPointDistance = this.ViewPointDistance;
                    break;
                // take the depth of the instance instead of creating absolut distances for each instance
                case ViewerPosition.Back:
                case ViewerPosition.Left:
                    viewPointDistance = this.ViewPointDistance + depthOfInstanceBox / 2;
                    break;
                default:
                    // Reached only for a ViewerPosition value without a case here, which also has
                    // no entry in the angle map.
                    throw new ArgumentOutOfRangeException();
            }

            // Example: depth 2 ft, Offset 0.656 ft, instance top 3 ft above the origin gives max
            // (1.656, 3.656, 0); min Z is -viewPointDistance, and no Offset is added below the
            // instance.
            var max = new XYZ(depthOfInstanceBox / 2 + this.Offset, instanceBox.Max.Z - transform.Origin.Z + this.Offset, 0);
            var min = new XYZ(-depthOfInstanceBox / 2 - this.Offset, instanceBox.Min.Z - transform.Origin.Z, -viewPointDistance);

            // The rotation is multiplied on the right, so it turns the box within the
            // instance-aligned frame around its vertical axis rather than around world axes.
            var sectionBox = new BoundingBoxXYZ()
            {
                Transform = sectionTransform.Multiply(Transform.CreateRotation(XYZ.BasisY, this.angles[this.viewerPosition])),
                Max = max,
                Min = min,
            };

            var newView = ViewSection.CreateSection(this.doc, viewFamilyType.Id, sectionBox);

            newView.Name = viewName;

            // Apply view template
            var viewTemplate = GetViewTemplateByName(CUSTOM_VIEW_TEMPLATE_NAME, this.doc);

            if (viewTemplate != null)
                ApplyTemplate(newView, viewTemplate);

            return newView;
        }
    }
}
