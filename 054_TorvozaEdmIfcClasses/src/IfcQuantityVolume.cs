/*
 * Converts the nullable decimal VolumeValue column to IfcVolumeMeasure once the base class has
 * loaded its columns.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcQuantityVolume : IfcPhysicalSimpleQuantity
	{
		public IfcVolumeMeasure VolumeValue
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.VolumeValue = (IfcVolumeMeasure)row.Field<decimal?>("VolumeValue");
		}
	}
}
