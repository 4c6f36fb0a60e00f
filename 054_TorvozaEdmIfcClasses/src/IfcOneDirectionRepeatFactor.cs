/*
 * Hatch line spacing item holding one vector reference. LoadValues fetches it from ObjectStore by
 * key after the base columns, and RepeatFactor passes it back to ObjectStore on read, or returns
 * null when the key was null.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOneDirectionRepeatFactor : IfcGeometricRepresentationItem, IfcHatchLineDistanceSelect
	{
		private IfcVector refRepeatFactor = null;
		public IfcVector RepeatFactor
		{
			get
			{
				if (refRepeatFactor == null) return null;
				else return ObjectStore.Get<IfcVector>(refRepeatFactor);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			int? keyRepeatFactor = row.Field<int?>("RepeatFactor");
			if (keyRepeatFactor.HasValue) this.refRepeatFactor = ObjectStore.Get<IfcVector>(keyRepeatFactor.Value, false);
		}
	}
}
