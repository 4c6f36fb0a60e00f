/*
 * Supplies the view creators with their shared margin and view-point distance and with two
 * template helpers. Offset and ViewPointDistance convert the 200 mm side constants into Revit's
 * internal decimal feet, and subclasses may override them. GetViewTemplateByName finds a template,
 * and ApplyTemplate assigns it to a new view.
 */
using System.Linq;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public abstract class CreateViewBase
    {
        protected const double OFFSET_SIDE_MM = 200; // [mm]
        protected const double OFFSET_FRONT_MM = 200; // [mm]
        protected const double OFFSET_BACK_MM = 200; // [mm]

        protected const double VIEW_POINT_FRONT_MM = 200; // [mm]
        protected const double VIEW_POINT_BACK_MM = 200; // [mm]
        protected const double VIEW_POINT_SIDE_MM = 200; // [mm]

        /// <summary>
        /// 200 mm converts to about 0.656 decimal feet, the unit Revit geometry uses.
        /// </summary>
        protected virtual double Offset => UnitUtils.Convert(OFFSET_SIDE_MM, DisplayUnitType.DUT_MILLIMETERS, DisplayUnitType.DUT_DECIMAL_FEET);
        protected virtual double ViewPointDistance => UnitUtils.Convert(VIEW_POINT_SIDE_MM, DisplayUnitType.DUT_MILLIMETERS, DisplayUnitType.DUT_DECIMAL_FEET);

        /// <summary>
        /// The parameter is only written when the view exposes it as writable; ViewTemplateId is
        /// assigned in every case, so the template ends up set either way.
        /// </summary>
        protected static void ApplyTemplate(View view, View customTemplate)
        {
            var templateParameter = view.get_Parameter(BuiltInParameter.TEMPLATE_VIEW);
            if (templateParameter != null && !templateParameter.IsReadOnly)
                templateParameter.Set(customTemplate.Id);

            // System.InvalidOperationException: View.ViewTemplateId cannot be set while view template is being applied.
            // Set the view template id AFTER using the Parameter
            view.ViewTemplateId = customTemplate.Id;
        }

        /// <summary>
        /// Matches the name exactly and returns the first template found, or null when there is
        /// none; both callers treat null as no template to apply.
        /// </summary>
        protected static View GetViewTemplateByName(string name, Document document)
        {
            var viewTemplatesA = new FilteredElementCollector(document);
            return viewTemplatesA.OfClass(typeof(View)).OfType<View>()
                .Where(view => view.IsTemplate)
                .FirstOrDefault(view => view.Name == name);
        }
    }
}
