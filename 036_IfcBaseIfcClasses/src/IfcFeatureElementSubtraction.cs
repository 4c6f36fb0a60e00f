/*
 * Gives a feature subtraction read-only access to the voiding relation that points at it. The
 * aggregate id comes from the row in LoadValues, after the base class has loaded. The getter
 * resolves it through ObjectStore and returns one element.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFeatureElementSubtraction
	public abstract class IfcFeatureElementSubtraction : IfcFeatureElement
	{
		private Aggregate<IfcRelVoidsElement> invAggRefVoidsElements;

		// INVERSE IfcRelVoidsElement
		public IfcRelVoidsElement VoidsElements
		{
			get	
			{
				if(invAggRefVoidsElements == null)
				{
					return null;	
				}
				else
				{
					Aggregate<IfcRelVoidsElement> invAggRefVoidsElementsValue = ObjectStore.Get<Aggregate<IfcRelVoidsElement>>(invAggRefVoidsElements);
					// Any relations after the first are ignored; an empty aggregate returns null.
					if(invAggRefVoidsElementsValue.Count > 0) return invAggRefVoidsElementsValue[0]; else return null;
				}
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			long? rowValue_VoidsElements = row.Field<long?>("VoidsElements");
			if(rowValue_VoidsElements != null)
				invAggRefVoidsElements = ObjectStore.Get<Aggregate<IfcRelVoidsElement>>((long)(int)rowValue_VoidsElements);
		}
	}
}
