/*
 * Loads an eccentric connection point. The base chain reads no columns. The EccentricityInX,
 * EccentricityInY and EccentricityInZ columns are read as nullable decimals and cast to
 * IfcLengthMeasure.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConnectionPointEccentricity : IfcConnectionPointGeometry
	{
		public IfcLengthMeasure EccentricityInX { get; private set; }
		public IfcLengthMeasure EccentricityInY { get; private set; }
		public IfcLengthMeasure EccentricityInZ { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.EccentricityInX = (IfcLengthMeasure)row.Field<decimal?>("EccentricityInX");
			this.EccentricityInY = (IfcLengthMeasure)row.Field<decimal?>("EccentricityInY");
			this.EccentricityInZ = (IfcLengthMeasure)row.Field<decimal?>("EccentricityInZ");
		}
	}
}
