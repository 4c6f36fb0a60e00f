/*
 * Wraps a Revit family instance as the base component of a system, adding only a text form that
 * prefixes the inherited description and id with "B:".
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public class BaseComponentInModel : ComponentInModel
    {
        public BaseComponentInModel(FamilyInstance instance)
            : base(instance)
        {
        }

        public override string ToString()
        {
            return string.Format("B: {0} ({1})", Description, Id);
        }
    }
}
