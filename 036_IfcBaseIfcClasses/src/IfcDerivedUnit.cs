using System;
using System.Reflection;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype Select: IfcUnit
	/// </summary>
	public class IfcDerivedUnit : Instance, IfcUnit
	{
		/// <summary>
		/// Instance attribute: UnitType
		/// A mnemonic denoting the type of unit for which the derived unit can be used.
		/// </summary>
		public IfcDerivedUnitEnum UnitType
		{
			get
			{
				object val = Attributes["UnitType"];
				// A string is accepted only if it names a defined member; anything else that is
				// not already the enum falls back to ANGULARVELOCITYUNIT, so an unset UnitType
				// cannot be told apart from that value.
				if ((val is string)&&!string.IsNullOrEmpty((string)val)&&Enum.IsDefined(typeof(IfcDerivedUnitEnum),val))
				    return ((IfcDerivedUnitEnum)Enum.Parse(typeof(IfcDerivedUnitEnum),(string)val));
				else if (val is IfcDerivedUnitEnum) return (IfcDerivedUnitEnum)val;
				else return IfcDerivedUnitEnum.ANGULARVELOCITYUNIT;
			}
			set
			{
				SetAttribute<IfcDerivedUnitEnum>("UnitType",value);
			}
		}
		
		/// <summary>
		/// Instance attribute: UserDefinedType
		/// User defined unit name provided when the value of the attribute UnitType is USERDEFINED.
		/// </summary>
		public IfcLabel UserDefinedType
		{
			get
			{
				return ((IfcLabel)(System.String)(Attributes["UserDefinedType"]));
			}
			set
			{
				SetAttribute<System.String>("UserDefinedType",(System.String)value);
			}
		}
		
		private Aggregate<IfcDerivedUnitElement> aggElements = null;
		/// <summary>
		/// Instance attribute: Elements
		/// Individual pairs of component unit and associated dimensional exponent, which are combined in a proper product to form the required derived unit. The exponents are used to indicate the SI base units which compose the derived unit.
		/// </summary>
		public Aggregate<IfcDerivedUnitElement> Elements
		{
			get
			{
				if (aggElements == null) return null; else
				return ObjectStore.Get<Aggregate<IfcDerivedUnitElement>>(aggElements);
			}
			set
			{
				// The store is updated before the field, so a throwing store call leaves the
				// cached aggregate unchanged.
				ObjectStore.SetAggregateAttribute<IfcDerivedUnitElement>(this,"Elements",value);
				aggElements = value;
			}
		}
		/// <summary>
		/// Unlike most subclasses here this does not call the base loader, so only Elements is read
		/// from the row. The id is narrowed to int before lookup.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			Int64? ElementsValue = row.Field<Int64?>("Elements");
			if (ElementsValue != null)
				aggElements = ObjectStore.Get<Aggregate<IfcDerivedUnitElement>>((long)(int)ElementsValue,false,null);
		}
	}
}
