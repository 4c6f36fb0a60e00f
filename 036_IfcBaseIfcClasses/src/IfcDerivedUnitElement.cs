using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// One factor of a derived unit: a named unit raised to an integer power, for example metre
	/// with Exponent -2.
	/// </summary>
	public class IfcDerivedUnitElement : Instance
	{
		/// <summary>
		/// Instance attribute: Exponent
		/// Exponent to which the referenced unit shall be raised in the derived unit.
		/// </summary>
		public int? Exponent
		{
			get
			{
				// Exponent is nullable; an unset value reads as null rather than zero.
				return ((int?)(Attributes["Exponent"]));
			}
			set
			{
				SetAttribute<int?>("Exponent",(int?)value);
			}
		}
		
		private Unknown refUnit = null;
		/// <summary>
		/// Instance attribute: Unit
		/// Reference to a base unit or a named unit which is to be used as the component within the derived unit.
		/// </summary>
		public IfcNamedUnit Unit
		{
			get
			{
				if (refUnit == null) return null; else
				return ObjectStore.Get<IfcNamedUnit>(refUnit);
			}
			set
			{
				long ent = ObjectStore.SetInstanceAttribute<IfcNamedUnit>(this,"Unit",value);
				refUnit = new Unknown((int)ent);
			}
		}
		
		/// <summary>
		/// Only the Unit reference is read from the row; Exponent comes through Attributes.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			long? refUnitValue = row.Field<long?>("Unit");
			if (refUnitValue != null)
				refUnit = new Unknown((int)refUnitValue);
		}
	}
}
