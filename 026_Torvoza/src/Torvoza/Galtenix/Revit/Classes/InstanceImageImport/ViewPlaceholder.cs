/*
 * Carries a view name, a Maybe holding an already existing view, and a CreateViewDelegate for
 * building one.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public class ViewPlaceholder
    {
        public string Name { get; set; }
        public Maybe<View> ExistingView { get; set; }
        public CreateViewDelegate CreateMethod { get; set; }
    }
}
