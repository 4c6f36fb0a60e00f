/*
 * Actor that adds a PredefinedType enum for the occupant, parsed by name after the actor columns
 * load.
 */
using System;
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOccupant : IfcActor
	{
		public IfcOccupantTypeEnum PredefinedType { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			string stringPredefinedType = row.Field<string>("PredefinedType");
			// Null or empty text leaves the default; a name not in the enum throws from
			// Enum.Parse.
			if (!string.IsNullOrEmpty(stringPredefinedType)) this.PredefinedType = (IfcOccupantTypeEnum) Enum.Parse(typeof(IfcOccupantTypeEnum), stringPredefinedType);
		}
	}
}
