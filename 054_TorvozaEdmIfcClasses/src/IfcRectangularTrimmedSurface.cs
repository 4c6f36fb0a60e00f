/*
 * Loads a trimmed surface from a DataRow: four parameter values U1, V1, U2 and V2 from decimal
 * columns, two nullable sense flags, and the key of the basis surface. That key is wrapped in an
 * EdmUnknown and resolved as IfcSurface only when BasisSurface is read.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRectangularTrimmedSurface : IfcBoundedSurface
	{
		private EdmUnknown refBasisSurface;
		public IfcParameterValue U1
		{
			get;
			private set;
		}

		public IfcParameterValue V1
		{
			get;
			private set;
		}

		public IfcParameterValue U2
		{
			get;
			private set;
		}

		public IfcParameterValue V2
		{
			get;
			private set;
		}

		public bool? Usense
		{
			get;
			private set;
		}

		public bool? Vsense
		{
			get;
			private set;
		}

		public IfcSurface BasisSurface
		{
			get
			{
				if (this.refBasisSurface != null)
				{
					return ObjectStore.Get<IfcSurface>(this.refBasisSurface);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.U1 = (IfcParameterValue)row.Field<decimal?>("U1");
			this.V1 = (IfcParameterValue)row.Field<decimal?>("V1");
			this.U2 = (IfcParameterValue)row.Field<decimal?>("U2");
			this.V2 = (IfcParameterValue)row.Field<decimal?>("V2");
			// Field<bool?> keeps DBNull as null, so Usense and Vsense can tell an unset flag apart
			// from false.
			this.Usense = row.Field<bool?>("Usense");
			this.Vsense = row.Field<bool?>("Vsense");
			int? num = row.Field<int?>("BasisSurface");
			if (num.HasValue)
			{
				this.refBasisSurface = new EdmUnknown(num.Value);
			}
		}
	}
}
