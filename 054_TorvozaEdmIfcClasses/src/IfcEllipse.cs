/*
 * Reads the two semi-axis lengths of an ellipse as nullable decimals after the IfcConic columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEllipse : IfcConic
    {
        public IfcPositiveLengthMeasure SemiAxis1 { get; private set; }
        public IfcPositiveLengthMeasure SemiAxis2 { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // DBNull gives null, which converts to the measure type through its implicit
            // conversion from Decimal?.
            this.SemiAxis1 = row.Field<Decimal?>("SemiAxis1");
            this.SemiAxis2 = row.Field<Decimal?>("SemiAxis2");
        }
        
    }
}
