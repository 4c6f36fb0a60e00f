/*
 * Creates a cropped floor plan view around a family instance, inside a transaction the caller has
 * already started. It first looks for a floor plan on the instance's level, preferring the active
 * view when that is such a plan. It duplicates that plan, or builds a new plan from the first
 * floor-plan view family type when no plan exists on the level. The crop box is the instance's
 * bounding box widened by the inherited Offset in X and Y. The view is then renamed, and the
 * fixed-name template is applied if the document contains it.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public class CreatePlanView : CreateViewBase, ICreateView
    {
        private const string CUSTOM_VIEW_TEMPLATE_NAME = "galtenix-instance-plan-view-template";

        private readonly Document currentDocument;

        public CreatePlanView(Document currentDocument)
        {
            this.currentDocument = currentDocument;
        }

        public View CreateView(Transaction tx, FamilyInstance instance, string viewName)
        {
            // Every Revit change below, from the duplicate or create call through to the template,
            // needs an open transaction, so the check fails fast before any of them.
            if (tx.GetStatus() != TransactionStatus.Started)
                throw new ArgumentException("This operation can only be performed within an open transaction.", nameof(tx));

            var instanceBoundingBox = instance.get_BoundingBox(null);

            // Only X and Y define the plan crop, so Z is flattened to 0; with Offset about 0.656
            // ft (200 mm), an instance spanning X 10 to 12 ft gets a crop from 9.344 to 12.656 ft.
            var cropBox = new BoundingBoxXYZ()
            {
                Max = new XYZ(instanceBoundingBox.Max.X + this.Offset, instanceBoundingBox.Max.Y + this.Offset, 0),
                Min = new XYZ(instanceBoundingBox.Min.X - this.Offset, instanceBoundingBox.Min.Y - this.Offset, 0)
            };

            // This query is lazy and is only enumerated in the branch that creates a new plan,
            // where First throws InvalidOperationException if the document has no floor-plan type.
            var viewFamilyTypes = new FilteredElementCollector(this.currentDocument)
                .OfClass(typeof(ViewFamilyType))
                .Select(elem => new { elem, type = elem as ViewFamilyType })
                .Where(a => a.type.ViewFamily == ViewFamily.FloorPlan)
                .Select(a => a.type);

            // The active view is checked first so the duplicate starts from what the user sees;
            // otherwise the first plan whose level matches the instance's level is taken, and the
            // null-conditional chain skips plans without a level.
            var apiView = this.currentDocument.ActiveView.ViewType == ViewType.FloorPlan
                && this.currentDocument.ActiveView.GenLevel.Id == instance.LevelId
                    ? this.currentDocument.ActiveView
                    : new FilteredElementCollector(this.currentDocument)
                        .OfClass(typeof(ViewPlan))
                        .Select(elem => new { elem, viewPlan = elem as ViewPlan })
                        .Where(a => a.viewPlan?.GenLevel?.Id == instance.LevelId)
                        .Select(a => a.viewPlan)
                        .FirstOrDefault();

            ViewPlan viewPlan;

            if (apiView != null)
            {
                // ViewDuplicateOption.Duplicate copies the view itself without its annotation
                // detailing; the new element id must be fetched back to get the ViewPlan.
                var duplicateViewId = apiView.Duplicate(ViewDuplicateOption.Duplicate);
                viewPlan = (ViewPlan)(this.currentDocument.GetElement(duplicateViewId));
            }
            else
            {
                var firstViewType = viewFamilyTypes.First();
                viewPlan = ViewPlan.Create(this.currentDocument, firstViewType.Id, instance.LevelId);
            }

            viewPlan.CropBox = cropBox;
            viewPlan.CropBoxActive = true;
            viewPlan.CropBoxVisible = true;
            viewPlan.Name = viewName;

            // Apply view template
            var viewTemplate = GetViewTemplateByName(CUSTOM_VIEW_TEMPLATE_NAME, this.currentDocument);

            // A missing template is not an error; the view keeps whatever settings it was
            // duplicated or created with.
            if (viewTemplate != null)
                ApplyTemplate(viewPlan, viewTemplate);

            return viewPlan;
        }
    }
}
