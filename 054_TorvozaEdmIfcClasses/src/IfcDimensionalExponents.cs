/*
 * Holds seven nullable integer exponents, read directly from the data row's columns of the same
 * names.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDimensionalExponents : EdmInstance
    {
        public Int32? LengthExponent { get; private set; }
        public Int32? MassExponent { get; private set; }
        public Int32? TimeExponent { get; private set; }
        public Int32? ElectricCurrentExponent { get; private set; }
        public Int32? ThermodynamicTemperatureExponent { get; private set; }
        public Int32? AmountOfSubstanceExponent { get; private set; }
        public Int32? LuminousIntensityExponent { get; private set; }


        /// <summary>
        /// No base LoadValues is called here. Each column becomes the matching property and is null
        /// where the cell is DBNull, so a missing exponent stays distinct from 0. Example: a row
        /// with LengthExponent 1, TimeExponent -2 and all others DBNull leaves five properties
        /// null. A column holding a non-integer type makes Field throw.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            LengthExponent = row.Field<Int32?>("LengthExponent");
            MassExponent = row.Field<Int32?>("MassExponent");
            TimeExponent = row.Field<Int32?>("TimeExponent");
            ElectricCurrentExponent = row.Field<Int32?>("ElectricCurrentExponent");
            ThermodynamicTemperatureExponent = row.Field<Int32?>("ThermodynamicTemperatureExponent");
            AmountOfSubstanceExponent = row.Field<Int32?>("AmountOfSubstanceExponent");
            LuminousIntensityExponent = row.Field<Int32?>("LuminousIntensityExponent");
        }
    }
}
