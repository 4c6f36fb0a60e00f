/*
 * Gives a feature addition read-only access to the projection relation that targets it. LoadValues
 * first lets the base class load its columns, then fetches the relation aggregate by the id in the
 * row. The getter resolves that aggregate again through ObjectStore on each read.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFeatureElementAddition
	public abstract class IfcFeatureElementAddition : IfcFeatureElement
	{
		/// <summary>
		/// Set only by LoadValues, since the property has no setter; stays null when the row's
		/// column is null.
		/// </summary>
		private Aggregate<IfcRelProjectsElement> invAggRefProjectsElements;

		// INVERSE IfcRelProjectsElement
		public IfcRelProjectsElement ProjectsElements
		{
			get	
			{
				if(invAggRefProjectsElements == null)
				{
					return null;	
				}
				else
				{
					Aggregate<IfcRelProjectsElement> invAggRefProjectsElementsValue = ObjectStore.Get<Aggregate<IfcRelProjectsElement>>(invAggRefProjectsElements);
					// Only the first relation is returned, so an empty aggregate yields null just
					// as an unloaded one does.
					if(invAggRefProjectsElementsValue.Count > 0) return invAggRefProjectsElementsValue[0]; else return null;
				}
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			long? rowValue_ProjectsElements = row.Field<long?>("ProjectsElements");
			if(rowValue_ProjectsElements != null)
				invAggRefProjectsElements = ObjectStore.Get<Aggregate<IfcRelProjectsElement>>((long)(int)rowValue_ProjectsElements);
		}
	}
}
