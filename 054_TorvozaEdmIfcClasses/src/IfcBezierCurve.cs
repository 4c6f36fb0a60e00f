/*
 * Loads a Bezier curve entirely through IfcBSplineCurve's columns, adding no fields.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;

    public class IfcBezierCurve : IfcBSplineCurve
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
