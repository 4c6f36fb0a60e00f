/*
 * Labels a placed family instance by its name, adding its Mark when one is set.
 */
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitInstance : RevitExternalItem<FamilyInstance>
    {
        public RevitInstance(FamilyInstance item, IRevitCommandData commandData) 
            : base(item, commandData)
        {
        }

        public override string Label
        {
            get
            {
				var param = RevitElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
				// A missing or blank Mark gives just the name; otherwise the name and Mark are
				// joined, for example "Chair: A12".
				return param == null || string.IsNullOrWhiteSpace(param.AsString()) 
					? RevitElement.Name 
					: "{0}: {1}".FormatWith(RevitElement.Name, param.AsString());
			}
		}
	}
}
