using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// IfcDimensionalExponents defines the exponents to which the base units of an SI unit system are raised when forming a particular derived unit. It must be assigned to a derived unit. The exponent attributes must be of value zero if the unit is not related to the dimension they represent.
	/// </summary>
	public class IfcDimensionalExponents : Instance
	{
		/// <summary>
		/// Instance attribute: LengthExponent
		/// Length exponent (TERM: x powered).<br />&nbsp;
		/// </summary>
		public int? LengthExponent
		{
			// Each exponent is a nullable int read straight from Attributes; unset reads as null,
			// not zero. A unit of velocity would carry LengthExponent 1 and TimeExponent -1 with
			// all the others 0.
			get
			{
				// The cast is an unboxing, so a stored value of any type other than int or null
				// would throw here.
				return ((int?)(Attributes["LengthExponent"]));
			}
			set
			{
				SetAttribute<int?>("LengthExponent",(int?)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: MassExponent
		/// Mass exponent (TERM: x powered).<br />&nbsp;
		/// </summary>
		public int? MassExponent
		{
			// Same pattern as LengthExponent; every exponent is independent and no check ties them
			// together.
			get
			{
				return ((int?)(Attributes["MassExponent"]));
			}
			set
			{
				SetAttribute<int?>("MassExponent",(int?)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: TimeExponent
		/// Time exponent (TERM: x powered).<br />&nbsp;
		/// </summary>
		public int? TimeExponent
		{
			get
			{
				return ((int?)(Attributes["TimeExponent"]));
			}
			set
			{
				SetAttribute<int?>("TimeExponent",(int?)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: ElectricCurrentExponent
		/// Electric current exponent (TERM: x powered).
		/// </summary>
		public int? ElectricCurrentExponent
		{
			get
			{
				return ((int?)(Attributes["ElectricCurrentExponent"]));
			}
			set
			{
				SetAttribute<int?>("ElectricCurrentExponent",(int?)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: ThermodynamicTemperatureExponent
		/// Thermodynamic temperature exponent (TERM: x powered).
		/// </summary>
		public int? ThermodynamicTemperatureExponent
		{
			get
			{
				return ((int?)(Attributes["ThermodynamicTemperatureExponent"]));
			}
			set
			{
				SetAttribute<int?>("ThermodynamicTemperatureExponent",(int?)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: AmountOfSubstanceExponent
		/// Amount of substance exponent (TERM: x powered).
		/// </summary>
		public int? AmountOfSubstanceExponent
		{
			get
			{
				return ((int?)(Attributes["AmountOfSubstanceExponent"]));
			}
			set
			{
				SetAttribute<int?>("AmountOfSubstanceExponent",(int?)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: LuminousIntensityExponent
		/// Luminous intensity exponent (TERM: x powered).
		/// </summary>
		public int? LuminousIntensityExponent
		{
			get
			{
				return ((int?)(Attributes["LuminousIntensityExponent"]));
			}
			set
			{
				SetAttribute<int?>("LuminousIntensityExponent",(int?)value);
			}
		}
	}
}
