/*
 * Exercises CreatePlanView and CreateSectionView inside a started transaction and checks the view
 * each one returns. For a plan, the floor plan of the instance's level is copied; if the level has
 * none, a new plan is made from the FloorPlan view family type. The plan's crop box is the
 * instance's bounding box widened by Margin, and the named template is applied when one exists.
 * For a section, the crop box follows the instance's facing and spans its height.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Upload instance images: the top view of an instance, made in the Revit stand-in's document.
    // It is a copy of a floor plan of the instance's level, cropped to the instance with a 200 mm margin,
    // named as asked and put under the plug-in's view template.
    public class InstanceViewTests
    {
        /// <summary>
        /// One foot is 304.8 mm, so 200 / 304.8 is about 0.656 ft.
        /// </summary>
        private const double Margin = 200 / 304.8; // 200 mm in feet

        /// <summary>
        /// CreateView takes the open transaction, so the helper starts and commits the transaction
        /// around the call.
        /// </summary>
        private static View CreateTopView(Document doc, FamilyInstance instance, string name)
        {
            using (var tx = new Transaction(doc))
            {
                tx.Start("Create views.");
                var view = new CreatePlanView(doc).CreateView(tx, instance, name);
                tx.Commit();
                return view;
            }
        }

        [Fact]
        public void Copies_the_plan_of_the_instance_level_and_crops_it_around_the_instance()
        {
            var doc = new Document(null, "model");
            var level = new Level(doc);
            var plan = new ViewPlan(doc) { Name = "Level 1", GenLevel = level };
            // The active view sits on another level, so a copy of it would fail the GenLevel
            // check; the source must be the plan of the instance's level.
            doc.ActiveView = new ViewPlan(doc) { Name = "Level 2", GenLevel = new Level(doc) };
            var template = new ViewPlan(doc) { Name = "galtenix-instance-plan-view-template", IsTemplate = true };
            var sink = new FamilyInstance(doc, null)
            {
                LevelId = level.Id,
                BoundingBox = new BoundingBoxXYZ { Min = new XYZ(1, 2, 0), Max = new XYZ(3, 5, 4) }
            };

            var view = (ViewPlan)CreateTopView(doc, sink, "Sink_Kitchen_42_top");

            Assert.NotSame(plan, view);
            Assert.Same(level, view.GenLevel);
            Assert.Equal("Sink_Kitchen_42_top", view.Name);
            // The bounding box min (1, 2) becomes about (0.344, 1.344) and its max (3, 5) about
            // (3.656, 5.656); the 6 is the decimal precision of the comparison.
            Assert.Equal(1 - Margin, view.CropBox.Min.X, 6);
            Assert.Equal(2 - Margin, view.CropBox.Min.Y, 6);
            Assert.Equal(3 + Margin, view.CropBox.Max.X, 6);
            Assert.Equal(5 + Margin, view.CropBox.Max.Y, 6);
            // Only the plan extents are widened; Max.Z is 0 rather than the instance's top of 4.
            Assert.Equal(0, view.CropBox.Max.Z);
            Assert.True(view.CropBoxActive);
            Assert.Equal(template.Id, view.ViewTemplateId);
        }

        [Fact]
        public void Creates_a_new_plan_from_the_floor_plan_type_when_the_level_has_none()
        {
            var doc = new Document(null, "model");
            var level = new Level(doc);
            doc.ActiveView = new ViewPlan(doc) { GenLevel = new Level(doc) };
            // A Section type exists first, so the new plan must pick its type by ViewFamily rather
            // than take the first type found.
            new ViewFamilyType(doc) { ViewFamily = ViewFamily.Section };
            var floorPlanType = new ViewFamilyType(doc) { ViewFamily = ViewFamily.FloorPlan };
            var chair = new FamilyInstance(doc, null) { LevelId = level.Id, BoundingBox = new BoundingBoxXYZ() };
            var plansBefore = new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).Count();

            var view = (ViewPlan)CreateTopView(doc, chair, "Chair_UnnamedRoom_7_top");

            Assert.Equal(plansBefore + 1, new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).Count());
            Assert.Equal(floorPlanType.Id, view.TypeId);
            Assert.Same(level, view.GenLevel);
            // No template view exists in this document, so the template id stays InvalidElementId.
            Assert.Equal(ElementId.InvalidElementId, view.ViewTemplateId);
        }

        // The front section of an instance turned a quarter and standing on a raised level: the
        // section looks along the instance's facing and its box spans the instance's height.
        [Fact]
        public void The_front_section_faces_the_turned_instance_and_spans_its_height()
        {
            var doc = new Document(null, "model");
            new ViewFamilyType(doc) { ViewFamily = ViewFamily.Section };
            var turn = Transform.CreateRotation(XYZ.BasisZ, System.Math.PI / 2);
            // A quarter turn about Z turns BasisY into -X, so the cabinet's facing points along
            // -X.
            turn.Origin = new XYZ(10, 20, 3);
            var cabinet = new FamilyInstance(doc, null)
            {
                Transform = turn,
                FacingOrientation = turn.OfVector(XYZ.BasisY),
                BoundingBox = new BoundingBoxXYZ { Min = new XYZ(9, 19, 3), Max = new XYZ(11, 22, 5) }
            };

            View view;
            using (var tx = new Transaction(doc))
            {
                tx.Start("Create views.");
                view = new CreateSectionView(doc, ViewerPosition.Front).CreateView(tx, cabinet, "Cabinet_front");
                tx.Commit();
            }

            var box = view.CropBox;
            // The crop box's X axis runs along -X, so BasisX is (-1, 0).
            Assert.Equal(-1, box.Transform.BasisX.X, 6);
            Assert.Equal(0, box.Transform.BasisX.Y, 6);
            Assert.Equal(0, box.Min.Y, 6);
            // In the box's own coordinates Y is the height above the instance. The bounding box
            // runs from Z 3 to 5, giving 0 at the bottom and 2 plus Margin at the top, with no
            // margin below.
            Assert.Equal(2 + Margin, box.Max.Y, 6);
        }
    }
}
