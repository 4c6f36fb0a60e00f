/*
 * Holds a nullable decimal as IfcCurvatureMeasure, an IfcDerivedMeasureValue and ISelectBoth;
 * decimal? converts into the struct and back implicitly, giving back the stored number.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcCurvatureMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;
        [BuildGeneratorIgnore]
        public IfcCurvatureMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal? (IfcCurvatureMeasure ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcCurvatureMeasure(decimal? netValue)
        {
            return new IfcCurvatureMeasure(netValue);
        }
        /// <summary>
        /// Null, also the default struct's state, comes out as an empty string; numbers use the
        /// current culture.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
