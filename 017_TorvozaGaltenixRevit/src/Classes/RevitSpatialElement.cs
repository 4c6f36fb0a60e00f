/*
 * Wraps a room or space, taking its name from the room name parameter and labelling it by number
 * and name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitSpatialElement : RevitExternalItem<SpatialElement>
    {
        public RevitSpatialElement(SpatialElement item, IRevitCommandData commandData)
            : base(item, commandData)
        {

        }

        public string Number { get { return RevitElement.Number; } }

		public override string Name 
		{
			get 
			{ 
				return RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
			} 
		}

        public override string Label
        {
            get 
			{
				try
				{
					// Number and name are separated by a space, for example "101 Office"; an
					// invalidated element is labelled "Invalid object" instead of throwing.
					return RevitElement.Number + " " + RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
				}
				catch (InvalidObjectException)
				{
					return "Invalid object";
				}
			}
		}
	}
}
